/*
 * Lets the user draw a stroke with the mouse or a touch drag by moving this object, whose trail
 * renderer records the path, then sends the sampled points to the GameManager and removes itself.
 * Start picks the anchor for the drawing plane: a panel or model in front of the camera, or else
 * this object's own position. Update moves the object while the pointer is held down and, on
 * release, encodes the trail positions (about thirty for long strokes) into the string passed to
 * InviaDisegno. After release puoDisegnare stays false, so each instance draws one stroke.
 */
using System.Collections.Generic;
using UnityEngine;

public class Drawer : MonoBehaviour
{
    bool puoDisegnare;
    public GameManager GM;
    public GameObject za;
    public int posStorate;
    bool pannello;
    Transform pannelloTR;
    Plane objPlane;
    public TrailRenderer TR;
    void Start()
    {
        GM = FindObjectOfType<GameManager>();
        // The sphere cast looks up to 20 units ahead of the camera, and only hits tagged Pannello
        // or MODEL become the anchor.
        if (Physics.SphereCast(Camera.main.transform.position, 0.1f, Camera.main.transform.forward * 10, out RaycastHit hit, 20))
        {
            if (hit.transform.tag == "Pannello" || hit.transform.tag == "MODEL")
            {
                Debug.Log("Pannello");
                pannelloTR = hit.transform;
                pannello = true;
            }
        }
        puoDisegnare = true;
    }

    // Update is called once per frame
    void Update()
    {
        bool accettaTutti = true;
        bool toccoAttivo = false;
        if(Input.touchCount>0)
        {
            Touch touch = Input.GetTouch(0);
            if (touch.phase == TouchPhase.Moved && puoDisegnare)
            {
                toccoAttivo = true;
            }
        }
        if (toccoAttivo || (Input.GetMouseButton(0) && puoDisegnare))
        {
            TR.enabled = true;
            if (pannello)
            {
                // The plane faces the camera and passes through the anchor, so the pointer ray
                // lands at the anchor's depth and the stroke lies flat at that depth.
                objPlane = new Plane(Camera.main.transform.forward * -1, pannelloTR.position);
            }
            else
            {
                objPlane = new Plane(Camera.main.transform.forward * -1, transform.position);
            }
            // Input.mousePosition is also used for touch, which relies on Unity simulating the
            // mouse from touches.
            Ray rc = Camera.main.ScreenPointToRay(Input.mousePosition);
            if (objPlane.Raycast(rc, out float entry) && puoDisegnare)
            {
                transform.position = rc.GetPoint(entry);
            }
        }
        if(Input.GetMouseButtonUp(0))
        {
            TR.emitting = false;
            puoDisegnare = false;
            bool primo = true;
            List<string> pos = new List<string>();
            if (TR.positionCount > 30)
            {
                // Long trails are thinned by keeping every passo-th point: 95 positions give passo
                // 3 and indices 0, 3 … 93, which is 32 points. The message is passo, a colon, then
                // each Vector3.ToString followed by '&', as in "3:(…)&(…)&". Short trails are sent
                // whole with the prefix 1.
                int passo = TR.positionCount / 30;
                for (int i = 0; i < TR.GetPositions(new Vector3[TR.positionCount]); i += passo)
                {
                    if (accettaTutti && primo)
                    {
                        pos.Add(TR.GetPosition(i).ToString());
                    }
                    else
                    {
                        primo = false;
                    }
                }
                string s = "";
                foreach (string punto in pos)
                {
                    s = s + punto + "&";
                }
                GM.InviaDisegno(passo + ":" + s);
            }
            else
            {
                for (int i = 0; i < TR.GetPositions(new Vector3[TR.positionCount]); i++)
                {
                    if (accettaTutti && primo)
                    {
                        pos.Add(TR.GetPosition(i).ToString());
                    }
                    else
                    {
                        primo = false;
                    }
                }
                string s = "";
                foreach (string punto in pos)
                {
                    s = s + punto + "&";
                }
                GM.InviaDisegno("1:" + s);
            }
            // Destruction is delayed by 0.4 s, so the trail stays visible that long after release.
            Destroy(gameObject, 0.4f);
        }
    }
}
