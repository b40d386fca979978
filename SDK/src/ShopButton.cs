/*
 * Awake publishes this component as the static Instance, and Reset picks up the Button on the same
 * GameObject.
 */
using UnityEngine;
using UnityEngine.UI;
using Mimenia.SDK.GUI;

public class ShopButton : MonoBehaviour
{
    public static ShopButton Instance;
    public Button Button;
    void Awake()
    {
        Instance = this;
    }
    void Reset()
    {
        Button = GetComponent<Button>();
    }
}
