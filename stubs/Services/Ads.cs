// Stand-ins for the ad and store services that the scripts call: GMHZ_Show (interstitial ads),
// MIBEVO_Show (rewarded ads) and AppAdvisory.VSRATE.RateUsManager (the rate-us prompt). No ad or
// store is reached; each prints what it would show. A rewarded ad is always available and is
// completed at once.
using System;
using UnityEngine;

public class GMHZ_Show
{
    public static readonly GMHZ_Show Instance = new GMHZ_Show();

    public void ShowNow() => Debug.Log("[ad] interstitial shown");
}

public class MIBEVO_Show
{
    public static readonly MIBEVO_Show Instance = new MIBEVO_Show();

    public static bool IncentivizedAvailable = true;

    /// <summary>Raised when a rewarded ad has been watched to the end.</summary>
    public static event Action IncentivizedComplited;

    public void ShowIncentivized()
    {
        Debug.Log("[ad] rewarded ad shown");
        IncentivizedComplited?.Invoke();
    }
}

namespace AppAdvisory.VSRATE
{
    public class RateUsManager
    {
        public static void ShowRateUsMessage() => Debug.Log("[store] rate-us prompt shown");
    }
}
