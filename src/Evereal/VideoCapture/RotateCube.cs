/*
 * Spins the object at 100 degrees per second about its local X axis and about the world Y axis.
 */
using UnityEngine;


namespace Evereal.VideoCapture
{
    public class RotateCube : MonoBehaviour
    {
        void Start()
        {
        }

        void Update()
        {
            transform.Rotate(Vector3.right * Time.deltaTime * 100.0f);
            transform.Rotate(Vector3.up * Time.deltaTime * 100.0f, Space.World);
        }
    }
}
