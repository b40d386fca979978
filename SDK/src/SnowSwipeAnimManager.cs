/*
 * Writes fixed storage-count strings into a serialized Text: one initial value and one incremented
 * value.
 */
using UnityEngine;
using UnityEngine.UI;

public class SnowSwipeAnimManager : MonoBehaviour {

    [SerializeField] Text storageCount;

    public void InitCount()
    {
        storageCount.text = "44/80";
    }

    public void IncrementCount()
    {
        storageCount.text = "45/80";
    }
}
