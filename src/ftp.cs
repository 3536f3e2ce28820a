/*
 * FTP client for one host and one set of credentials. upload runs the blocking transfer on a
 * thread-pool task while the coroutine yields each frame, whereas download blocks the calling
 * thread. Both build their request through Richiesta. upload only ever sets working to false, so
 * callers must set it true before they start.
 */
using System;
using System.Collections;
using System.IO;
using System.Net;
using System.Threading.Tasks;
using UnityEngine;

public class ftp
{
    string host;
    string user;
    string pass;
    public bool working; //VERO FINCHE' L'UPLOAD E' IN CORSO

    public ftp(string hostIP, string userName, string password)
    {
        host = hostIP;
        user = userName;
        pass = password;
    }

    public IEnumerator upload(string remoteFile, string localFile) //COROUTINE: IL TRASFERIMENTO GIRA IN UN TASK
    {
        // Carica uses no Unity API, so it can run off the main thread while the coroutine waits.
        Task invio = Task.Run(() => Carica(remoteFile, localFile));
        while (!invio.IsCompleted)
        {
            yield return null;
        }
        // An exception in Carica faults the task instead of stopping the coroutine. It is logged,
        // and working is still cleared.
        if (invio.IsFaulted)
        {
            Debug.LogWarning("Upload FTP non riuscito: " + invio.Exception.GetBaseException().Message);
        }
        working = false;
    }

    public void download(string remoteFile, string localFile)
    {
        try
        {
            // Every failure is caught and logged. File.Create truncates an existing file, so a
            // transfer that fails after it starts can leave a partial local file.
            FtpWebRequest richiesta = Richiesta(remoteFile, WebRequestMethods.Ftp.DownloadFile);
            using (WebResponse risposta = richiesta.GetResponse())
            using (Stream remoto = risposta.GetResponseStream())
            using (FileStream locale = File.Create(localFile))
            {
                remoto.CopyTo(locale);
            }
        }
        catch (Exception e)
        {
            Debug.LogWarning("Download FTP non riuscito: " + e.Message);
        }
    }

    void Carica(string remoteFile, string localFile)
    {
        FtpWebRequest richiesta = Richiesta(remoteFile, WebRequestMethods.Ftp.UploadFile);
        using (FileStream locale = File.OpenRead(localFile))
        using (Stream remoto = richiesta.GetRequestStream())
        {
            locale.CopyTo(remoto);
        }
        // The upload completes only once the server's reply is read, after the request stream is
        // closed. Errors here fault the task.
        richiesta.GetResponse().Close();
    }

    FtpWebRequest Richiesta(string remoteFile, string metodo)
    {
        //UN SOLO '/' TRA HOST E FILE ("a.png" COME "/opt/...")
        string url = host + (remoteFile.StartsWith("/") ? "" : "/") + remoteFile;
#pragma warning disable SYSLIB0014 //FtpWebRequest E' OBSOLETO MA FA ANCORA FTP VERO
        FtpWebRequest richiesta = (FtpWebRequest)WebRequest.Create(url);
#pragma warning restore SYSLIB0014
        richiesta.Credentials = new NetworkCredential(user, pass);
        richiesta.Method = metodo;
        // Binary mode keeps file bytes unchanged, passive mode lets the client open the data
        // connection, and KeepAlive false closes the control connection after each request.
        richiesta.UseBinary = true;
        richiesta.UsePassive = true;
        richiesta.KeepAlive = false;
        return richiesta;
    }
}
