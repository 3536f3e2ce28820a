using UnityEngine;

public class MeetingT : MonoBehaviour
{
    public BackOfficeUI BOUI;

    // Start is called before the first frame update
    void Start()
    {
        Invoke("StartMeeting", 1.5f);
    }

    void StartMeeting() {
        BOUI.abilitatoCMS = true;
        BOUI.CambioFiltro(true);
    }


    public void Cambio() {
        BOUI.CambioFiltro(true);
    }


}
