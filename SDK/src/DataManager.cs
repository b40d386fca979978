/*
 * Scene component that copies its serialized databases and level data into static properties in
 * Awake, so other code can reach them without a reference to this object.
 */
using UnityEngine;

using Mimenia.SDK;


[ExecuteInEditMode]
public class DataManager : MonoBehaviour
{

    public static UnitDatabase units { get; private set; }
    public static ItemDatabase items { get; private set; }
    public static EntityDatabase entities { get; private set; }
    public static TaskDatabase tasks { get; private set; }
    public static QuestDatabase quests { get; private set; }
    public static PlayerExperience levelData { get; private set; }


    [SerializeField]
    private UnitDatabase _units;
    [SerializeField]
    private ItemDatabase _items;
    [SerializeField]
    private EntityDatabase _entities;
    [SerializeField]
    private TaskDatabase _tasks;
    [SerializeField]
    private QuestDatabase _quests;
    [SerializeField]
    private PlayerExperience _levelData;


    /// <summary>
    /// With ExecuteInEditMode this also runs in the editor. The statics stay null until an instance
    /// wakes, and a second instance overwrites them.
    /// </summary>
    void Awake () {
        units = _units;
        items = _items;
        entities = _entities;
        quests = _quests;
        levelData = _levelData;
        tasks = _tasks;
    }
}
