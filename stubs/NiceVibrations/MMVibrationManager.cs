// Stand-in for Nice Vibrations (not the real Nice Vibrations): no device; each call is logged.
using UnityEngine;

namespace MoreMountains.NiceVibrations
{
    public enum HapticTypes
    {
        LightImpact,
        MediumImpact,
        HeavyImpact
    }

    public static class MMVibrationManager
    {
        public static void iOSInitializeHaptics()
        {
            Debug.Log("MMVibrationManager.iOSInitializeHaptics");
        }

        public static void iOSReleaseHaptics()
        {
            Debug.Log("MMVibrationManager.iOSReleaseHaptics");
        }

        public static void Haptic(HapticTypes type)
        {
            Debug.Log("Haptic: " + type);
        }
    }
}
