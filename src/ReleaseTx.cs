using UnityEngine;
using UnityEngine.UI;
public class ReleaseTx : MonoBehaviour
{
	// Start is called before the first frame update
	void Start()
	{
		GetComponent<Text>().text = "Release: " + Application.version;
		enabled = false;
	}
}
