/*
 * Destroys its GameObject after timer seconds, but only if d is still true then.
 */
using UnityEngine;

public class AutoDestruct : MonoBehaviour
{
    public float timer;
    public bool d;

    void Start()
    {
        Invoke("Dest", timer);
    }

    void Dest()
    {
        if (d)
        {
            Destroy(gameObject);
        }
    }
}
