// Stand-in for the Mintegral SDK (not the real Mintegral): no ad network; keeps the native info and logs each call.
using System;
using UnityEngine;

public static class Mintegral
{
    public static MTGNativeInfo nativeMobInfo;

    static Mintegral()
    {
        EngineLoop.Resetting += () => nativeMobInfo = default;
    }

    public static void initMTGSDK(string appId, string apiKey)
    {
        Debug.Log("Mintegral.initMTGSDK: " + appId + ", " + apiKey);
    }

    public static void loadNativePluginsForAdUnits(MTGNativeInfo[] infos)
    {
        Debug.Log("Mintegral.loadNativePluginsForAdUnits: " + infos.Length);
        // Only the first info is kept, and an empty array throws IndexOutOfRangeException here;
        // nothing is loaded, whereas the real SDK sets up each ad unit it is given.
        nativeMobInfo = infos[0];
    }

    public static void requestNativeAd(string unitId)
    {
        Debug.Log("Mintegral.requestNativeAd: " + unitId);
    }

    public static void registerViewNativeAd(string unitId, int x, int y, int width, int height, int index)
    {
        Debug.Log("Mintegral.registerViewNativeAd: " + unitId + ", " + x + ", " + y + ", " + width + ", " + height + ", " + index);
    }

    public static void unRegisterViewNativeAd(string unitId, int index)
    {
        Debug.Log("Mintegral.unRegisterViewNativeAd: " + unitId + ", " + index);
    }

    public static void setUserPrivateInfoType(string key, string value)
    {
        Debug.Log("Mintegral.setUserPrivateInfoType: " + key + ", " + value);
    }
}

[Serializable]
public class MTGCampaign
{
    public int index;
    public string appName;
}

public struct MTGNativeInfo
{
    public string adUnitId;
    public string fb_placement_id;
    public bool autoCacheImage;
    public MTGAdCategory adCategory;
    public MTGTemplate[] supportedTemplate;
}

public class MTGTemplate
{
    public MTGAdTemplateType templateType;
    public int adsNum;
}

public enum MTGAdCategory
{
    MTGAD_CATEGORY_ALL
}

public enum MTGAdTemplateType
{
    MTGAD_TEMPLATE_BIG_IMAGE
}
