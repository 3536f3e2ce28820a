using Ookii.Dialogs;
using System;
using System.Net.Sockets;
using UnityEngine.UI;
using UnityEngine;

public class OptionsBeha : MonoBehaviour
{
    public GameObject BottonePref;
    public RectTransform[] posBott;
    string path = "";
    // Start is called before the first frame update
    void Start()
    {
        Debug.Log(Application.dataPath);
        path = Application.dataPath.Replace("/Assets", "");
        Debug.Log(path);
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
