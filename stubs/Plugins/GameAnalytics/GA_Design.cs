// Stand-in for GameAnalytics (the analytics SDK): design events, logged and sent nowhere.
using UnityEngine;

namespace GA
{
	public class GA_Design
	{
		public void NewEvent(string a_eventName)
		{
			Debug.Log("GA design event: " + a_eventName);
		}
	}
}
