/*
 * Forwards the logger interface to Unity's console. Both error overloads also pause the editor
 * through DebugBreak after logging.
 */
using INVITE;
using System;

public class UnityLogger : IDebugLogger
{
	public void Log (string msg)
	{
		UnityEngine.Debug.Log (msg);
	}

	public void LogWarning (string msg)
	{
		UnityEngine.Debug.LogWarning (msg);
	}

	public void LogError (string msg)
	{
		UnityEngine.Debug.LogError (msg);
		UnityEngine.Debug.DebugBreak ();
	}

	public void LogError (Exception exception)
	{
		UnityEngine.Debug.LogError (exception);
		UnityEngine.Debug.DebugBreak ();
	}
}
