using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

public class PannelloMenuWIN : MonoBehaviour
{
    public RectTransform[] posPan;
    bool menuAttivo;
    // Start is called before the first frame update
    void Start()
    {

    }
    public void ApriRitiraMenu(bool b)
    {
        StopCoroutine(spostaPannello(true));//coroutine
        if (b)
        {
            StartCoroutine(spostaPannello(true));
        }
        else
        {
            StartCoroutine(spostaPannello(false));
        }
    }
    IEnumerator spostaPannello(bool inOut) //coroutine
    {
        if (inOut == true)
        {
            menuAttivo = true;
            while (menuAttivo == true)
            {
                transform.position = Vector3.Lerp(transform.position, posPan[0].position, Time.deltaTime * 4);
                if (Vector3.Distance(transform.position, posPan[0].position) <= 0.01f) //distanza minima tra il pannello e la posizione di destinazione
                {
                    menuAttivo = false;
                    yield return true; //fermo la coroutine
                }
                yield return new WaitForEndOfFrame();
            }
        }
        else
        {
            menuAttivo = false;
            while (menuAttivo == false)
            {
                transform.position = Vector3.Lerp(transform.position, posPan[1].position, Time.deltaTime * 4);
                if (Vector3.Distance(transform.position, posPan[1].position) < 0.1f) //distanza minima tra il pannello e la posizione di destinazione
                {
                    menuAttivo = true;
                    yield return true; //fermo la coroutine
                }
                yield return new WaitForEndOfFrame();
            }
        }
    }
    UnityEngine.Ray ray;
    UnityEngine.RaycastHit rayHit;
    // Update is called once per frame
    void Update()
    {
        if (Input.GetMouseButton(0) && EventSystem.current.IsPointerOverGameObject() || Input.GetMouseButton(1) && EventSystem.current.IsPointerOverGameObject())
        {
            GameObject g = EventSystem.current.currentSelectedGameObject;
            if (g == null || g != null && g.tag != "PO")
            {
                ApriRitiraMenu(false);
            }
        }
    }
}
