/*
 * Each GUI pass, labels the current local time centred near the screen's bottom edge.
 */
using UnityEngine;


namespace Evereal.VideoCapture
{
    public class DisplayTime : MonoBehaviour
    {
        void OnGUI()
        {
            GUI.Label(new Rect(Screen.width / 2 - 70, Screen.height - 40, 140, 20), System.DateTime.Now.ToString());
        }
    }
}
