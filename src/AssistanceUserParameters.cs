using UnityEngine;
using UnityEngine.UI;

public class AssistanceUserParameters : MonoBehaviour
{
    bool b;
    // Start is called before the first frame update
    void Start()
    {
        
    }

    public void VR(bool on)
    {
        b = !b;
        if (b)
        {
            FindObjectOfType<GameManager>().InviaMessaggioLibero("VRON");
        }
        else
        {
            FindObjectOfType<GameManager>().InviaMessaggioLibero("VROFF");
        }
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
