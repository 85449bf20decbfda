// Stand-in for GameAnalytics (the analytics SDK): its entry points; nothing is sent anywhere.
namespace GA
{
	public static class API
	{
		public static readonly GA_User User = new GA_User();
		public static readonly GA_Design Design = new GA_Design();
	}
}
