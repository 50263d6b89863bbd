// Stand-in for 2D Toolkit (tk2d, camera plug-in, plain stand-in): tk2dCamera keeps its settings and applies their
// normalized viewport rect to the Camera on its object, which is also its ScreenCamera.
using UnityEngine;

public class tk2dCameraSettings
{
    public Rect rect = new Rect(0f, 0f, 1f, 1f);
}

public class tk2dCamera : MonoBehaviour
{
    readonly tk2dCameraSettings cameraSettings = new tk2dCameraSettings();

    public tk2dCameraSettings CameraSettings { get { return cameraSettings; } }

    public Camera ScreenCamera { get { ApplySettings(); return GetComponent<Camera>(); } }

    void Start() { ApplySettings(); }
    void LateUpdate() { ApplySettings(); }

    void ApplySettings()
    {
        Camera cam = GetComponent<Camera>();
        if (cam != null) cam.rect = cameraSettings.rect;
    }
}
