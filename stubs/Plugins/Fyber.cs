// Stand-in for the rewarded-video plug-in: a request is answered on the next frame as the static setting says.
using System;
using UnityEngine;

namespace FyberPlugin
{
	public enum AdFormat { REWARDED_VIDEO, INTERSTITIAL, BANNER }
	public enum AdStatus { OK, Error }
	public enum VideoOutcome { Finished, Aborted, Unavailable }

	public class Ad { public AdFormat AdFormat; }
	public class RequestError { }
	public class VirtualCurrencyErrorResponse { }

	public class AdResult
	{
		public AdStatus Status;
		public string Message;
		public AdFormat AdFormat;
	}

	public static class FyberCallback
	{
		public static event Action<AdResult> AdFinished;
		public static event Action<Ad> AdNotAvailable;
		// Never raised by the stand-in.
		public static event Action<string> NativeError { add { } remove { } }
		public static event Action<RequestError> RequestFail { add { } remove { } }
		public static event Action<VirtualCurrencyErrorResponse> VirtualCurrencyError { add { } remove { } }

		internal static void Finished(string message)
		{
			if (AdFinished != null) AdFinished(new AdResult { Status = AdStatus.OK, Message = message, AdFormat = AdFormat.REWARDED_VIDEO });
		}

		internal static void NotAvailable()
		{
			if (AdNotAvailable != null) AdNotAvailable(new Ad { AdFormat = AdFormat.REWARDED_VIDEO });
		}
	}

	public class FyberManager : MonoBehaviour
	{
		/// <summary>
		/// Sets how every later request in this stub ends: Finished or Aborted raises AdFinished
		/// with that close message, and Unavailable raises AdNotAvailable. In the real plug-in, the
		/// ad network and the viewer decide the outcome instead.
		/// </summary>
		public static VideoOutcome videoOutcome = VideoOutcome.Finished;
		static FyberManager instance;
		int requestFrame = -1;

		public static FyberManager Instance
		{
			get
			{
				if (instance == null)
				{
					GameObject driver = new GameObject("RewardedVideo");
					DontDestroyOnLoad(driver);
					instance = driver.AddComponent<FyberManager>();
				}
				return instance;
			}
		}

		public void RewardedVideoRequest() { requestFrame = Time.frameCount; }

		void Update()
		{
			if (requestFrame < 0 || Time.frameCount <= requestFrame)
				return;
			requestFrame = -1;
			if (videoOutcome == VideoOutcome.Unavailable)
			{
				Debug.Log("video: REWARDED_VIDEO not available");
				FyberCallback.NotAvailable();
				return;
			}
			string message = videoOutcome == VideoOutcome.Finished ? "CLOSE_FINISHED" : "CLOSE_ABORTED";
			Debug.Log("video: REWARDED_VIDEO " + message);
			FyberCallback.Finished(message);
		}
	}
}
