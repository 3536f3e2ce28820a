/*
 * Eight seconds after start, leaves through TestHome unless abilitato has been set true by then.
 */
using UnityEngine;

public class ClientBeha : MonoBehaviour
{
    public bool abilitato;
    void Start()
    {
        Invoke("Exit", 8f);
    }

    void Exit()
    {
        if (!abilitato)
        {
            FindObjectOfType<TestHome>().onLeaveButtonClicked();
        }
    }

    void Check()
    {
        
    }
}
