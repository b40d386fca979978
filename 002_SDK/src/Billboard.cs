using UnityEngine;

/// <summary>
/// Keeps a flat sprite facing the camera: takes the main camera's rotation every frame.
/// </summary>
public class Billboard : MonoBehaviour
{
    private void LateUpdate()
    {
        var cam = Camera.main;
        if (cam != null)
            transform.rotation = cam.transform.rotation;
    }
}
