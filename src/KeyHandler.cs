/*
 * Polls the keyboard every frame and sends a named message to this object's components for each
 * key press. Arrows, WASD and the numeric keypad give the four directions, several keys share the
 * action message, and Escape sends its own.
 */
using UnityEngine;

[System.Serializable]
public class KeyHandler : MonoBehaviour
{
	public virtual void Update()
	{
		if (Input.GetKeyDown(KeyCode.LeftArrow) || Input.GetKeyDown(KeyCode.A) || Input.GetKeyDown(KeyCode.Keypad4))
		{
			SendMessage("onKeyLeft");
		}
		if (Input.GetKeyDown(KeyCode.RightArrow) || Input.GetKeyDown(KeyCode.D) || Input.GetKeyDown(KeyCode.Keypad6))
		{
			SendMessage("onKeyRight");
		}
		if (Input.GetKeyDown(KeyCode.UpArrow) || Input.GetKeyDown(KeyCode.W) || Input.GetKeyDown(KeyCode.Keypad8))
		{
			SendMessage("onKeyUp");
		}
		if (Input.GetKeyDown(KeyCode.DownArrow) || Input.GetKeyDown(KeyCode.S) || Input.GetKeyDown(KeyCode.Keypad5))
		{
			SendMessage("onKeyDown");
		}
		if (Input.GetKeyDown(KeyCode.Space) || Input.GetKeyDown(KeyCode.Period) || Input.GetKeyDown(KeyCode.Keypad0) || Input.GetKeyDown(KeyCode.KeypadEnter))
		{
			SendMessage("onKeyAct");
		}
		if (Input.GetKeyDown(KeyCode.Escape))
		{
			SendMessage("onKeyEsc");
		}
	}
}
