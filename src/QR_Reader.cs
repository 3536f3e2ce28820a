using System.IO;
using UnityEngine;
using ZXing;
using ZXing.Common;
using ZXing.QrCode;

public class QR_Reader : MonoBehaviour
{
    public string Cerca() //CERCA UN QR CODE SULLO SCHERMO, RITORNA IL SUO TESTO O NULL
    {
        Texture2D schermo = new Texture2D(Screen.width, Screen.height, TextureFormat.RGB24, false);
        schermo.ReadPixels(new Rect(0, 0, Screen.width, Screen.height), 0, 0);
        schermo.Apply();
        File.WriteAllBytes(Application.persistentDataPath + "/SC_QR.png", schermo.EncodeToPNG());

        //I BYTE RGB DELLA TEXTURE (LE RIGHE DAL BASSO: IL LETTORE PROVA ANCHE IL QR SPECCHIATO)
        LuminanceSource sorgente = new RGBLuminanceSource(schermo.GetRawTextureData(), schermo.width, schermo.height, RGBLuminanceSource.BitmapFormat.RGB24);
        Result risultato = new QRCodeReader().decode(new BinaryBitmap(new HybridBinarizer(sorgente)));
        if (risultato == null)
        {
            return null;
        }
        return risultato.Text;
    }
}
