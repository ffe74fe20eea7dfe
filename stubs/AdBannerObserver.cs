// Stand-in for the AdMob plug-in's banner (AdBannerObserver): it shows the settings it is handed
// and serves no ads.
public class AdBannerObserver {
	public static void Initialize(string publisherId, string testDevice, float refreshRate) {
		UnityEngine.Engine.Log("Ad banner (stand-in, no ads served): publisher " + publisherId + ", test device " + testDevice + ", refresh every " + refreshRate + " s");
	}
}
