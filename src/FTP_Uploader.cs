/*
 * Uploads a local file over FTP and then tells BackOfficeUI to share it under a name built from
 * the MAC_ID stored on this device. Upload works out the kind of content from the file extension
 * or from the caller's index. It runs the client's upload coroutine and polls its working flag
 * each frame, then calls the BackOfficeUI method for that kind. DownloadDataFTP fetches a fixed
 * remote file onto the desktop.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System.IO;
using System;

public class FTP_Uploader : MonoBehaviour
{
    // Specify your FTP Credentials  please                                                                                                             
    string url = "ftp://ftp.example";
    string user = "FTP_USER"; //nome utente FTP
    string password = "FTP_PASSWORD"; // password utente FTP  
    public BackOfficeUI BOUI;
    int imm;
    //Questa è la funzione principale
    //Il path è il path della foto scattata dall'utente
    public void UploadFileFTP(string path, int i)
    {
        StartCoroutine(Upload(path, i));
    }

    IEnumerator Upload(string path, int i)
    {
        ftp ftpClient = new ftp(url, user, password);
        string formato = Path.GetExtension(path);
        // .pdf and .mp4 override the caller's index with 2 and 3. Any other extension keeps i, so
        // 0 (screen) or 1 (image) must come from the caller; other values reach the default branch
        // and only log a warning.
        switch (formato.ToLower())
        {
            case ".pdf":
                i = 2;
                break;
            case ".mp4":
                i = 3;
                break;
        }
        // The remote name is the MAC_ID plus the lowercased extension, so each upload of the same
        // type from one device replaces the previous file.
        string nomeDelFile = PlayerPrefs.GetString("MAC_ID");
        yield return new WaitForEndOfFrame();

        //Abilito l'upload
        ftpClient.working = true;
        StartCoroutine(ftpClient.upload("/opt/bitnami/apps/wordpress/htdocs/modelli/assistance/" + nomeDelFile + formato.ToLower(), path)); //Path è il file da caricare
        // Waits frame by frame until the client clears working, and only then sends the
        // notification below.
        while (ftpClient.working)
        {
            yield return new WaitForEndOfFrame();
        }
        switch (i)
        {
            case 0: //SCREEN RT
                // The ?p= suffix is seconds + milliseconds + minutes: 30 + 250 + 12 gives ?p=292,
                // so consecutive links to the same file name usually differ.
                BOUI.InviaScreenRT(nomeDelFile + formato.ToLower() + "?p=" + (System.DateTime.Now.Second + System.DateTime.Now.Millisecond + System.DateTime.Now.Minute));
                break;
            case 1: //IMMAGINE NEL TAGLIERINO
                BOUI.SendImagefromFolder(nomeDelFile + formato.ToLower() + "?p=" + (System.DateTime.Now.Second + System.DateTime.Now.Millisecond + System.DateTime.Now.Minute));
                break;
            case 2: //PDF
                BOUI.SendFile(0, nomeDelFile + formato.ToLower() + "?p=" + (System.DateTime.Now.Second + System.DateTime.Now.Millisecond + System.DateTime.Now.Minute));
                break;
            case 3: //VIDEO
                BOUI.SendFile(1, nomeDelFile + formato.ToLower() + "?p=" + (System.DateTime.Now.Second + System.DateTime.Now.Millisecond + System.DateTime.Now.Minute));
                break;
            default:
                Debug.LogWarning("FORMATO NON RIC: " + i);
                break;
        }
    }

    //Funzione principale per la ricezione dei file
    public IEnumerator DownloadDataFTP()
    {
        ftp ftpClient = new ftp(url, user, password);
        // Saves the remote a.png as Back.png in the user's desktop folder.
        ftpClient.download("a.png", Environment.GetFolderPath(Environment.SpecialFolder.Desktop) + "/Back.png");
        yield return null;
    }

}
