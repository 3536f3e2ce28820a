/*
 * Plain data holder, built with new, that groups a button object with a parent transform and a
 * position.
 */
using UnityEngine;

public class ListaRicerca
{
    public GameObject bottone;
    public Transform padre;
    public Vector3 posizione;

    public ListaRicerca(GameObject button, Transform daddy, Vector3 pos)
    {
        bottone = button;
        padre = daddy;
        posizione = pos;
    }



}
