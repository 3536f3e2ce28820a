/*
 * At startup, logs a header, then every microphone device name with its index in
 * Microphone.devices.
 */
using UnityEngine;


namespace Evereal.VideoCapture
{
    public class MicDevices : MonoBehaviour
    {
        void Start()
        {
            Debug.Log("Microphone Devices Info:");
            for (int i = 0; i < Microphone.devices.Length; ++i)
            {
                Debug.LogFormat("Device Index {0}: {1}", i, Microphone.devices[i]);
            }
        }
    }
}
