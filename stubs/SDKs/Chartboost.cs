// Stand-in for the Chartboost ads SDK (ChartboostSDK): no ad is ever cached or ready, so no event is raised.
#pragma warning disable CS0067
using System;
using UnityEngine;

namespace ChartboostSDK
{
	public class Chartboost : MonoBehaviour
	{
		public static event Func<CBLocation, bool> shouldDisplayInterstitial;
		public static event Action<CBLocation> didDisplayInterstitial;
		public static event Action<CBLocation, CBImpressionError> didFailToLoadInterstitial;
		public static event Action<CBLocation, int> didCompleteRewardedVideo;
		public static event Action<CBLocation, CBImpressionError> didFailToLoadRewardedVideo;
		public static event Action<CBLocation> didCacheRewardedVideo;
		public static event Action<CBLocation> didDisplayRewardedVideo;

		public static void cacheInterstitial(CBLocation location) { }
		public static void showInterstitial(CBLocation location) { }
		public static bool hasRewardedVideo(CBLocation location) { return false; }
		public static void cacheRewardedVideo(CBLocation location) { }
		public static void showRewardedVideo(CBLocation location) { }
	}

	public class CBLocation
	{
		/// <summary>
		/// Only Default is defined here; Chartboost also offers named locations such as Startup and
		/// HomeScreen.
		/// </summary>
		public static readonly CBLocation Default = new CBLocation("Default");

		readonly string name;

		CBLocation(string name) { this.name = name; }

		public static CBLocation locationFromName(string name) { return new CBLocation(name); }

		public override string ToString() { return name; }
	}

	/// <summary>
	/// Empty here, unlike Chartboost's enum of impression error kinds.
	/// </summary>
	public enum CBImpressionError { }
}
