/*
 * Copies the first scrollbar's value onto the second, in one direction only; sw needs at least two
 * entries.
 */
using UnityEngine;
using UnityEngine.UI;

public class FollowScroll : MonoBehaviour
{
    public void SyncScrollbars()
    {
        sw[1].value = sw[0].value;
    }
    public Scrollbar[] sw;
}
