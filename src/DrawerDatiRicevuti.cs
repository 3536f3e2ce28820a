/*
 * Renders a stroke received from elsewhere as a smoothed line, coloured by who sent it. GetData
 * stores the points and the sender and draws at once. DisegnaLinea smooths the points with Courver
 * and writes them into the LineRenderer in this object's local space. It also attaches the line to
 * a panel when the camera is looking at one.
 */
using System.Collections.Generic;
using UnityEngine;

public class DrawerDatiRicevuti : MonoBehaviour
{
    int moltiplicatore = 1;
    Camera cam;
    List<Vector3> posizioniRicevute = new List<Vector3>();
    Transform[] posizioniMiaLinea;
    int mittente; //0 = OPERATORE, 1 = UTENTE REMOTO
    public void GetData(int chi, List<Vector3> data,int parametroMoltiplicatore)
    {
        // Integer division: a value of 3 stores 1.
        moltiplicatore = parametroMoltiplicatore/2;
        // Looks up the object named Camera rather than Camera.main, so an active object with
        // exactly that name must exist.
        cam = GameObject.Find("Camera").GetComponent<Camera>();
        posizioniRicevute = data;
        mittente = chi;
        DisegnaLinea();
    }
    void DisegnaLinea()
    {
        // Smoothness 2 yields twice as many points as were received.
        Vector3[] curvedPoints = Courver.MakeSmoothCurve(posizioniRicevute.ToArray(), 2.0f);

        List<Vector3> total = new List<Vector3>();
        foreach (Vector3 v3 in curvedPoints)
        {
            // The received points are in world space and are converted to this object's local
            // space before they are set on the renderer.
            total.Add(transform.InverseTransformPoint(v3));
        }

        LineRenderer LR = GetComponent<LineRenderer>();
        LR.positionCount = total.Count;
        LR.SetPositions(total.ToArray());
        // If the camera faces a Pannello, the line's AutoDestruct is switched off and removed so
        // the line persists, and the line is reparented to the panel so that it follows it.
        // Setting the parent keeps the current world position. In every branch sender 0 draws
        // green and any other value draws orange (1, 0.531, 0).
        if (Physics.SphereCast(cam.transform.position, 0.1f, cam.transform.forward * 10, out RaycastHit hit, 20))
        {
            if (hit.transform.tag == "Pannello")
            {
                GetComponent<AutoDestruct>().d = false;
                Destroy(GetComponent<AutoDestruct>());
                transform.parent = hit.transform;
                if (mittente == 0)
                {
                    LR.startColor = Color.green;
                    LR.endColor = Color.green;
                }
                else
                {
                    LR.startColor = new Color(1f, 0.531f, 0f, 1f);
                    LR.endColor = new Color(1f, 0.531f, 0f, 1f);
                }
            }
            else
            {
                if (mittente == 0)
                {
                    LR.startColor = Color.green;
                    LR.endColor = Color.green;
                }
                else
                {
                    LR.startColor = new Color(1f, 0.531f, 0f, 1f);
                    LR.endColor = new Color(1f, 0.531f, 0f, 1f);
                }
            }
        }
        else
        {
            if (mittente == 0)
            {
                LR.startColor = Color.green;
                LR.endColor = Color.green;
            }
            else
            {
                LR.startColor = new Color(1f, 0.531f, 0f, 1f);
                LR.endColor = new Color(1f, 0.531f, 0f, 1f);
            }
        }
    }
}
