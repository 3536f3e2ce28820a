/*
 * On start, moves this UI element's local position to its parent's origin.
 */
using UnityEngine;

public class ContentBOBeha : MonoBehaviour
{
    RectTransform rt;
    public RectTransform[] a;
    void Start()
    {
        rt = GetComponent<RectTransform>();
        rt.localPosition = Vector3.zero;
    }
}
