/*
 * Restores the default cursor (a null texture) when the pointer enters, hovers over or clicks this
 * object, or when OnPointerEnterVoid is called.
 */
using UnityEngine;

public class ResetCursor : MonoBehaviour
{
	public void OnPointerEnterVoid()
	{
		Cursor.SetCursor(null, Vector2.zero, CursorMode.Auto);
	}
	private void OnMouseEnter()
	{
		Cursor.SetCursor(null, Vector2.zero, CursorMode.Auto);
	}
	private void OnMouseDown()
	{
		Cursor.SetCursor(null, Vector2.zero, CursorMode.Auto);
	}
	private void OnMouseOver()
	{
		Cursor.SetCursor(null, Vector2.zero, CursorMode.Auto);
	}
}
