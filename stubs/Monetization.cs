// Stand-in for the ad network's SDK, not the SDK itself: Show records and logs the ad asked for; no ad is shown.
using System.Collections.Generic;
using UnityEngine;

public enum AdType { INTERSTITIAL }

public static class Monetization
{
    public static readonly List<AdType> asked = new();

    public static void Show(AdType type)
    {
        asked.Add(type);
        Debug.Log("Ad asked for: " + type);
    }
}
