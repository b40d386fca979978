/*
 * References that UIDialog sets for each button: click target, background image and label.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIDialogButton : MonoBehaviour
{
    public Button Button;
    public Image Image;
    public Text Text;
}
