/*
 * Shared pointer: while toggled on, LateUpdate puts pointerInScene where the mouse ray meets a
 * plane facing the main camera, and every 25 frames sends "Pointer:<position>:<size>" through GM.
 * Turning it off returns the pointer to posIdle, captured in Start, and sends that position.
 * Riposiziona is the receiving side, parsing the same format with StringToVector3.
 */
using System.Security.Policy;
using System.Runtime.Remoting.Messaging;
using System;
using System.Globalization;
using System.Net.Sockets;
using Color = UnityEngine.Color;
using UnityEngine;
using UnityEngine.UI;

public class Pointer : MonoBehaviour
{
    public GameObject pointerInScene;
    public Button bottonePointer;
    bool b;
    /// <summary>
    /// Counts up to 25 then resets; Off and OnOff reset it, so each session waits a full 25 frames
    /// before its first send.
    /// </summary>
    int frames; //per inviare messaggio solo ogni x frame
    Vector3 posIdle;
    public GameManager GM;
    UnityEngine.Camera cam;
    public Plane objPlane;
    public Slider dimSl;
    float valueSL;
    float valueRic;
    // Start is called before the first frame update
    void Start()
    {
        cam = GetComponent<UnityEngine.Camera>();
        // Normal is opposite the camera's forward, so the plane faces the camera.
        objPlane = new Plane(cam.transform.forward * -1, transform.position);
        posIdle = pointerInScene.transform.position;
    }

    public void OnOff()
    {
        b = !b;
        if(b)
        {
            bottonePointer.gameObject.GetComponent<Image>().color = Color.white;
        }
        else
        {
            frames = 0;
            pointerInScene.transform.position = posIdle;
            
            // Sends the idle position so receivers park their pointer too.
            GM.InviaMessaggioLibero("Pointer:"+posIdle+":"+valueSL);
            bottonePointer.gameObject.GetComponent<Image>().color = new Color(0.5188679f, 0.5188679f, 0.5188679f, 1);
        }
    }
    public void Off()
    {
        b = false;
        frames = 0;
        pointerInScene.transform.position = posIdle;
        bottonePointer.gameObject.GetComponent<Image>().color = new Color(0.5188679f, 0.5188679f, 0.5188679f, 1);
        GM.InviaMessaggioLibero("Pointer:" + posIdle + ":" + valueSL);
    }
    public void Riposiziona(string pos)
    {
        // "(1.0, 2.0, 3.0):0.5" splits on ':' into the position part and the size part.
        string[] spos = pos.Split(':');
        // A float's string form follows the current culture and may use a comma, so "0,5" is
        // turned into "0.5" before the invariant parse.
        float dimensione = float.Parse(spos[1].Replace(',', '.'), CultureInfo.InvariantCulture);
        // Scale is rewritten only when the received size differs from the last one.
        if (valueRic != dimensione)
        {
            valueRic = dimensione;
            pointerInScene.transform.localScale = new Vector3(dimensione, dimensione, dimensione);
        }
        pointerInScene.transform.position = StringToVector3(spos[0]);
    }
    public static Vector3 StringToVector3(string sVector)
    {
        // Remove the parentheses
        if (sVector == null || sVector == "")
        {
            // Null or empty input yields Vector3.zero.
            return Vector3.zero;
        }
        if (sVector.StartsWith("(") && sVector.EndsWith(")"))
        {
            // "(1.0, 2.0, 3.0)" becomes "1.0, 2.0, 3.0" before splitting on commas.
            sVector = sVector.Substring(1, sVector.Length - 2);
        }
        // split the items
        string[] sArray = sVector.Split(',');

        // store as a Vector3
        Vector3 result = new Vector3(
            float.Parse(sArray[0], CultureInfo.InvariantCulture),
            float.Parse(sArray[1], CultureInfo.InvariantCulture),
            float.Parse(sArray[2], CultureInfo.InvariantCulture));
        // On Android the parsed vector is scaled to a tenth: (10, 20, 30) becomes (1, 2, 3).
        if (Application.platform == RuntimePlatform.Android)
        {
            result.Scale(new Vector3(0.1f, 0.1f, 0.1f));
        }
        return result;
    }
    /// <summary>
    /// Applies locally only; the size sent in messages comes from dimSl.value, read in LateUpdate.
    /// </summary>
    public void ChangePointerSize(float s)
    {
        Vector3 newScale = new Vector3(s,s,s);
        pointerInScene.transform.localScale = newScale;
    }
    private void LateUpdate()
    {
        if(b)
        {
            // The plane runs through the pointer's current position, so it follows the mouse at a
            // fixed depth; the ray comes from this object's camera, the plane normal from
            // Camera.main.
            objPlane = new Plane(Camera.main.transform.forward * -1, pointerInScene.transform.position);
            Ray mRay = cam.ScreenPointToRay(Input.mousePosition);
            float rayDistance;
            // If the ray misses the plane (parallel, or plane behind), the pointer stays where it
            // was.
            if (objPlane.Raycast(mRay, out rayDistance))
            {
                pointerInScene.transform.position = mRay.GetPoint(rayDistance);
            }
            frames++;
            if(frames==25)
            {
                frames = 0;
                // The slider value is picked up only at send time, on every 25th frame.
                if(valueSL!=dimSl.value)
                {
                    valueSL =dimSl.value;
                }
                GM.InviaMessaggioLibero("Pointer:" +pointerInScene.transform.position+":"+valueSL);
            }
        }
    }
}
