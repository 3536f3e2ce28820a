using UnityEngine;
using UnityEngine.EventSystems;

public class TestDrawner : MonoBehaviour
{
    public GameObject Drawer; //PREFAB CHE DISEGNA LA SCIA

    void Update()
    {
        //UN CLICK FUORI DALLA UI FA PARTIRE UN NUOVO DISEGNO
        if (Input.GetMouseButtonDown(0) && !EventSystem.current.IsPointerOverGameObject())
        {
            Ray rc = Camera.main.ScreenPointToRay(Input.mousePosition);
            Instantiate(Drawer, rc.GetPoint(10), Quaternion.identity);
        }
    }

    public void Disable()
    {
        enabled = false;
    }
}
