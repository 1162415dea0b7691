// Stand-in for the analytics plug-in: records and prints the events it is given.
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

namespace GameAnalyticsSDK
{
	public static class GA_Resource
	{
		public enum GAResourceFlowType { GAResourceFlowTypeSource = 1, GAResourceFlowTypeSink = 2 }
	}

	public static class GA_Progression
	{
		/// <summary>
		/// Only the Complete status is declared here; the real SDK's enum also has Start and Fail.
		/// </summary>
		public enum GAProgressionStatus { GAProgressionStatusComplete = 2 }
	}

	public static class GameAnalytics
	{
		public static readonly List<string> events = new List<string>();

		public static void NewDesignEvent(string eventName) { Record("design " + eventName); }

		public static void NewResourceEvent(GA_Resource.GAResourceFlowType flowType, string currency, float amount, string itemType, string itemId)
		{
			Record(string.Format(CultureInfo.InvariantCulture, "resource {0} {1} {2} {3} {4}", flowType.ToString().Replace("GAResourceFlowType", ""), currency, amount, itemType, itemId));
		}

		public static void NewProgressionEvent(GA_Progression.GAProgressionStatus status, string progression, int score)
		{
			Record(string.Format("progression {0} {1} {2}", status.ToString().Replace("GAProgressionStatus", ""), progression, score));
		}

		static void Record(string e)
		{
			events.Add(e);
			Debug.Log("analytics: " + e);
		}
	}
}
