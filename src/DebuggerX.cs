/*
 * Forwards any message to Debug.Log unchanged, so its output lands wherever Debug.Log records it.
 */
using UnityEngine;

public class DebuggerX
{
	public static void Log (object message)
	{
		Debug.Log (message);
	}
}
