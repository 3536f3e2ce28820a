using UnityEngine;

public class ScrollerBeha : MonoBehaviour
{
    public string nomePannelloCentrale; //NOME DEL PANNELLO DELL'UTENTE AL CENTRO
}
