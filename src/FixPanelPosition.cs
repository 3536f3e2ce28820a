/*
 * Keeps this object at a fixed viewport position. The check repeats every second after a 2 s
 * delay, and the object moves only when the screen size changes.
 */
using UnityEngine;

public class FixPanelPosition : MonoBehaviour
{
    /// <summary>
    /// Viewport coordinates: x and y are fractions measured from the bottom-left, and z is the
    /// distance from the camera in world units.
    /// </summary>
    [SerializeField]
    Vector3 v = new Vector3(0.19f, 0.45f, 0.4f);

    /// <summary>
    /// Starts at 0×0, so the first check always repositions the object.
    /// </summary>
    private int[] screenDim = new int[2];

    void Start()
    {
        InvokeRepeating("FixPos", 2.0f, 1f);
    }

    void FixPos()
    {
        if (Screen.width != screenDim[0] || Screen.height != screenDim[1])
        {   
            transform.position = Camera.main.ViewportToWorldPoint(v);

            screenDim[0] = Screen.width;
            screenDim[1] = Screen.height;
        }
    }
}
