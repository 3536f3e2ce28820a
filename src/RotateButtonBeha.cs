/*
 * Cycles the button image through four sprites on each Rotazione call.
 */
using UnityEngine;
using UnityEngine.UI;

public class RotateButtonBeha : MonoBehaviour
{
	public Sprite[] immaginiBottone;
	public Image imm;
	int i;
	public void Rotazione()
	{
		// The index runs 1, 2, 3, 0, so the first call shows sprite 1.
		i++;
		if (i == 4)
		{
			i = 0;
		}
		imm.sprite = immaginiBottone[i];
	}
}
