/*
 * Trims the people panel to five entries, a short delay after the last request.
 */
using UnityEngine;

public class ControlloNumeroMassimo : MonoBehaviour
{
    public Transform pannelloPersone;

        public void ControlloPersoneMassime()
        {
            // Cancelling first makes repeated calls debounce, so C runs only 2.5 s after the
            // latest request.
            CancelInvoke();
            Invoke("C", 2.5f);
        }

        void C()
        {
            int childs = pannelloPersone.childCount;
            if (childs > 5)
            {
                Debug.Log("TROPPI FIGLI");
                // Children from index 5 onward are asked to leave through OpzioniCPBO.Out; with 8
                // children that means indices 5, 6 and 7. Each child has its own try, so one
                // failure is logged and the rest still run.
                for (int i = 5; i < childs; i++)
                {
                    try
                    {
                        if (pannelloPersone.GetChild(i) != null)
                        {
                            pannelloPersone.transform.GetChild(i).GetComponent<OpzioniCPBO>().Out();
                        }
                    }
                    catch (System.Exception e)
                    {
                        Debug.Log(e);
                    }

                }
            }
        }
}
