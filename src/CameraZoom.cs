/*
 * Sets the camera's field of view to the negated slider value, so the slider must produce negative
 * numbers.
 */
using UnityEngine;
using UnityEngine.UI;

public class CameraZoom : MonoBehaviour
{
    public Slider sl;
    [Range(60f, 32f)]
    public float cameraField;
    public Camera cam;

    public void SetZoom()
    {
        cameraField = -sl.value;
        cam.fieldOfView = cameraField;
    }
}
