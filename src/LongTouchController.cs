/*
 * While the left button is held, the options panel is returned to its starting position and reset
 * when the press lands on empty space, or on UI with no selected object. Pressing a selected UI
 * element leaves the panel alone.
 */
using UnityEngine;
using UnityEngine.EventSystems;
public class LongTouchController : MonoBehaviour
{
    public PannelloOpzioni PO;

    // Update is called once per frame
    void Update()
    {


        if (Input.GetMouseButton(0) && EventSystem.current.IsPointerOverGameObject())
        {
            GameObject currentFocus = EventSystem.current.currentSelectedGameObject;

            if (currentFocus != null) { Debug.Log(currentFocus.name + currentFocus.tag); }
            if (currentFocus == null)
            {
                // The reset runs only when the panel has moved, not on every frame the button is
                // held.
                if (PO.transform.position != PO.posIniziale)
                {
                    PO.transform.position = PO.posIniziale;
                    PO.ResetPanOpzioni();
                }
            }
            else
            {
                return;
            }
        }else if (Input.GetMouseButton(0) && !EventSystem.current.IsPointerOverGameObject())
        {
            if (PO.transform.position != PO.posIniziale)
            {
                PO.transform.position = PO.posIniziale;
                PO.ResetPanOpzioni();
            }

        }

    }
}
