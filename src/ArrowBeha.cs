/*
 * Turns a UI arrow toward where a world target falls on screen, but only while segui is set. Start
 * caches the RectTransform and the screen size once. ResetFreccia hides the arrow and stops
 * following. Each frame, Update projects the target onto the screen, hides the arrow when the
 * target is inside the middle band, and otherwise rotates the arrow to point at it.
 */
using UnityEngine;
using UnityEngine.UI;

public class ArrowBeha : MonoBehaviour
{
    public bool segui;
    public Transform Target;
    public Camera cam;
    public Image freccia;
    RectTransform rt;
    float dimX, dimY;
    void Start()
    {
        rt = GetComponent<RectTransform>();

        dimX = Screen.width;
        dimY = Screen.height;
    }

    public void ResetFreccia()
    {
        freccia.enabled = segui = false;
    }

    // Update is called once per frame
    void Update()
    {
        if(!segui)
        {
            return;
        }

        Vector3 screenPos = cam.WorldToScreenPoint(Target.transform.position);
        // Copies the arrow's own z so that the direction computed below lies flat in the screen
        // plane.
        screenPos.z = rt.position.z; //LA PROFONDITA' NON FA PARTE DELLA DIREZIONE SULLO SCHERMO

        // The band runs from one third to three quarters of the screen width and covers the full
        // height; for example, with a cached width of 1200 the arrow hides for x between 400 and
        // 900.
        if (screenPos.x >= (dimX/3) && screenPos.x <= (dimX - dimX/4) && screenPos.y >= 0 && screenPos.y <= dimY)
        {
            freccia.enabled = false;
            return;
        }
        else
        {
            freccia.enabled = true;
        }


        Vector3 dir = (screenPos - rt.position).normalized;
        float angle = Mathf.Rad2Deg * Mathf.Acos(Vector3.Dot(dir, Vector3.up));

        // The sign of the cross product's z gives the rotation direction. A target to the right
        // (dir 1,0,0) gives z = 1, so the angle becomes -90, a clockwise turn toward the right.
        angle = -Mathf.Sign(Vector3.Cross(dir, Vector3.up).z) * angle;

        rt.localEulerAngles = new Vector3(rt.localEulerAngles.x, rt.localEulerAngles.y, angle);
    }
}
