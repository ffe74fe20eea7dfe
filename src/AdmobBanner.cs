/*
 * On Start, hands the Inspector-set publisher ID, test device code and refresh rate to
 * AdBannerObserver.Initialize.
 */
using System;
using UnityEngine;

[System.Serializable]
public class AdmobBanner : MonoBehaviour {
	
	public string publisherId = "YOUR_PUBLISHER_ID";
	public float refreshRate = 60f;
	
	public string testDevice = "test_device_code_here";

	public void Start () {

		AdBannerObserver.Initialize(publisherId, testDevice, refreshRate);
		
	}


	public void Main () {
		
	}
	
}
