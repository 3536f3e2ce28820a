/*
 * On each physics step, turns the object toward the camera's position mirrored through the world
 * origin. The up direction is chosen by cellRot, and values outside 0 to 3 leave the object
 * unchanged. The camera is found once, by the name "Camera".
 */
using UnityEngine;

public class LookAtPlayer : MonoBehaviour
{
	GameObject cam;

	public int cellRot;

	// Start is called before the first frame update
	void Start()
	{
		cam = GameObject.Find("Camera");
	}

	void FixedUpdate()
	{
		switch (cellRot) {
			case 0:
				transform.LookAt(-cam.transform.position);
				break;
			case 1:
				transform.LookAt(-cam.transform.position, Vector3.right);
				break;
			case 2:
				transform.LookAt(-cam.transform.position, Vector3.down);
				break;
			case 3:
				transform.LookAt(-cam.transform.position, Vector3.left);
				break;
		}
	}
}
