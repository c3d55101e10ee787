// Stand-in for the engine's standard-asset touch stick: a GUITexture on screen whose position, in
// [-1, 1] on each axis, follows the touch's place relative to the texture's centre. Not the asset's code.
using UnityEngine;

public class Joystick : MonoBehaviour
{
	public Vector2 position;

	void Update ()
	{
		position = Vector2.zero;
		Rect r = guiTexture.GetScreenRect ();
		foreach (Touch t in Input.touches)
			if (r.Contains (t.position)) {
				position = new Vector2 (Mathf.Clamp ((t.position.x - r.center.x) / (r.width / 2), -1, 1), Mathf.Clamp ((t.position.y - r.center.y) / (r.height / 2), -1, 1));
				break;
			}
	}
}
