/*
 * Records video through a VideoCapture recorder prefab. StartVid spawns the recorder at the
 * camera's starting position and starts capture half a second later. StopVid stops capture, and
 * LateUpdate waits for processing to end before FINEREC reports the folder and destroys the
 * recorder.
 */
using Evereal.VideoCapture;
using System.IO;
using UnityEngine;
using UnityEngine.UI;

public class RecController : MonoBehaviour
{
	public Button btRec;
	public TextMesh tx;
	bool b, t;
	public GameObject MainC;
	public GameObject PrefRecorder;
	VideoCapture VC;
	Vector3 pos;
	Quaternion q;
	private void Start()
	{
		// Only the position is stored here; the rotation is read fresh on each StartVid.
		pos = MainC.transform.position;
	}
	public void StartVid()
	{
		// Videos go into a per-day Desktop folder named dd-MM-yyyy, which is created when missing.
		if (!Directory.Exists(System.Environment.GetFolderPath(System.Environment.SpecialFolder.Desktop) + "/VideoRecordERA/" + System.DateTime.Now.ToString("dd-MM-yyyy"))) {
			Directory.CreateDirectory(System.Environment.GetFolderPath(System.Environment.SpecialFolder.Desktop) + "/VideoRecordERA/" + System.DateTime.Now.ToString("dd-MM-yyyy"));
		}
		Quaternion rot = MainC.transform.rotation;
		GameObject go = Instantiate(PrefRecorder, pos, rot);
		VC = go.GetComponent<VideoCapture>();
		VC.saveFolder = System.Environment.GetFolderPath(System.Environment.SpecialFolder.Desktop) + "/VideoRecordERA/" + System.DateTime.Now.ToString("dd-MM-yyyy") + "/";
		go.tag = "Recorder";
		btRec.interactable = false;
		Invoke("ST", 0.5f);
	}
	void ST()
	{
		FindObjectOfType<VideoCapture>().StartCapture();
		Debug.Log("INIIZIO");
	}
	public void StopVid()
	{		
		Debug.Log("STOP");
		FindObjectOfType<VideoCapture>().StopCapture();
		// b tracks ongoing processing; t marks that the end message is still pending.
		b = true;
		t = true;
	}
	private void LateUpdate()
	{
		if (b)
		{
			if (VC.status != VideoCapture.PROCESSING_STATUS.IDLE)
			{
				tx.text = "Processing...";
				tx.GetComponent<Animator>().Play("1");
				btRec.interactable = false;
			}
			else
			{
				b = false;
			}
		}
		// Runs in the same LateUpdate in which b clears, so FINEREC is scheduled exactly once, one
		// second later.
		if (t)
		{
			if (!b)
			{
				Debug.Log("FINITO");
				Invoke("FINEREC", 1f);
				b = false;
				t = false;
			}
		}
	}
	void FINEREC()
	{
		btRec.interactable = true;
		tx.text = "Video saved at " + VC.saveFolder; //LA CARTELLA DEL GIORNO DI INIZIO
		tx.GetComponent<Animator>().Play("1");
		Debug.Log("FineREC");
		Destroy(GameObject.FindGameObjectWithTag("Recorder"));
	}
}
