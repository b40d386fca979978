using UnityEngine;

// Keeps a flat sprite facing the camera.
public class Billboard : MonoBehaviour
{
    private void LateUpdate()
    {
        var cam = Camera.main;
        if (cam != null)
            transform.rotation = cam.transform.rotation;
    }
}
