// Stand-in for the social sign-in and share plug-in: raises its events only when the example or a test says so.
using System;
using UnityEngine;

namespace Prime31
{
	public class P31Error
	{
		public string message;

		public P31Error(string message) { this.message = message; }

		public override string ToString() { return message; }
	}

	public static class FacebookManager
	{
		public static event Action sessionOpenedEvent;
		public static event Action<P31Error> loginFailedEvent;
		public static event Action<string> shareDialogSucceededEvent;
		public static event Action<P31Error> shareDialogFailedEvent;

		public static void LoginSucceeded()
		{
			Debug.Log("facebook: login succeeded");
			if (sessionOpenedEvent != null) sessionOpenedEvent();
		}

		public static void LoginFailed(string message)
		{
			Debug.Log("facebook: login failed: " + message);
			if (loginFailedEvent != null) loginFailedEvent(new P31Error(message));
		}

		public static void ShareSucceeded(string url)
		{
			Debug.Log("facebook: share succeeded: " + url);
			if (shareDialogSucceededEvent != null) shareDialogSucceededEvent(url);
		}

		public static void ShareFailed(string message)
		{
			Debug.Log("facebook: share failed: " + message);
			if (shareDialogFailedEvent != null) shareDialogFailedEvent(new P31Error(message));
		}
	}
}
