/*
 * Singleton wrapper over MMVibrationManager: it sets up iOS haptics in Awake, releases them in
 * OnDestroy, and offers light, medium and heavy impact haptics.
 */
using MoreMountains.NiceVibrations;
using UnityEngine;

public class VibrationUtils : ScriptableSingleton<VibrationUtils>
{
    private void Awake()
    {
        MMVibrationManager.iOSInitializeHaptics();
    }

    private void OnDestroy()
    {
        MMVibrationManager.iOSReleaseHaptics();
    }
    
    public void Impact()
    {
        MMVibrationManager.Haptic(HapticTypes.LightImpact);
    }
    
    public void MediumImpact()
    {
        MMVibrationManager.Haptic(HapticTypes.MediumImpact);
    }
    
    public void HeavyImpact()
    {
        MMVibrationManager.Haptic(HapticTypes.HeavyImpact);
    }
}
