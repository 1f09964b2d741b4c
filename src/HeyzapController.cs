/*
 * Starts Heyzap ad mediation once when the object wakes, keeps that object across scene loads, and
 * can open the mediation test suite.
 */
using Heyzap;
using UnityEngine;

public class HeyzapController : MonoBehaviour
{
    public static HeyzapController instance;
    
    private void Awake()
    {
        instance = this;
        DontDestroyOnLoad(gameObject);
        
        StartMediation();
    }

    public void StartMediation()
    {
        // Reports GDPR consent as not given before the SDK is started.
        HeyzapAds.SetGdprConsent(false);
        
        HeyzapAds.Start("YOUR_HEYZAP_PUBLISHER_ID",HeyzapAds.FLAG_NO_OPTIONS); 
    }

    public void ShowDashboard()
    {
        HeyzapAds.ShowMediationTestSuite();
    }
}
