// Stand-in for the interstitial (full-screen) ad service: there is no network and no ad, so a load
// marks it loaded at once, and Show only writes "ad: interstitial shown" to the host's log, uses
// the ad up and raises its opened and then its closed event.
using System;
using EngineStandIn;

public class InterstitialAd
{
	bool loaded;

	public event EventHandler OnAdOpened;
	public event EventHandler OnAdClosed;

	public InterstitialAd(string adUnitId) { }

	public void LoadAd() => loaded = true;

	public bool IsLoaded() => loaded;

	public void Show()
	{
		if (!loaded)
			return;
		loaded = false;
		Host.Log("ad: interstitial shown");
		OnAdOpened?.Invoke(this, EventArgs.Empty);
		OnAdClosed?.Invoke(this, EventArgs.Empty);
	}
}
