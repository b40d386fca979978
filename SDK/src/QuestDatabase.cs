/// <summary>
/// The premade quests. Data file Resources/QuestDatabase.json: "entries" (QuestData objects).
/// </summary>
public class QuestDatabase : Database
{
    public new QuestData this[int id]
    {
        get { return base[id] as QuestData; }
    }

    public static QuestDatabase instance
    {
        get { return DataManager.quests; }
    }

    public override string GetCategory(byte _index)
    {
        return "Main";
    }
}
