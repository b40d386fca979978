/*
 * An empty MonoBehaviour that, as shown, adds no behaviour to its GameObject.
 */
using UnityEngine;
using UnityEngine.UI;


public class DebugHotkeys : MonoBehaviour
{
}
