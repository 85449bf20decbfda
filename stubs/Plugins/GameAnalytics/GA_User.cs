// Stand-in for GameAnalytics (the analytics SDK): user events, logged and sent nowhere.
using UnityEngine;

namespace GA
{
	public class GA_User
	{
		public enum Gender
		{
			Unknown
		}

		public void NewUser(Gender a_gender)
		{
			Debug.Log("GA user: " + a_gender);
		}
	}
}
