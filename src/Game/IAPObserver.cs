// Takes the no-ads purchase (-52000) and restore (-52001) events to the store and records ownership.
using System;
using UnityEngine;

public class IAPObserver : MonoBehaviour
{
    // The no-ads product id, also the PlayerPrefs key that marks it owned.
    public const string kProductIDNonConsumable = "noads";

    void Awake()
    {
        var engine = GameEngine.GetSingleton();
        engine.Subscribe(-52000, OnBuy);
        engine.Subscribe(-52001, OnRestore);
    }

    private bool OnBuy(IEvent evt)
    {
        Store.StoreService.Purchase(kProductIDNonConsumable, (productId, paid) =>
        {
            if (paid && productId == kProductIDNonConsumable)
            {
                Grant();
            }
        });
        return true;
    }

    private bool OnRestore(IEvent evt)
    {
        Store.StoreService.Restore(ids =>
        {
            if (ids != null && Array.IndexOf(ids, kProductIDNonConsumable) >= 0)
            {
                Grant();
            }
        });
        return true;
    }

    private void Grant()
    {
        PlayerPrefs.SetInt(kProductIDNonConsumable, 1);
        PlayerPrefs.Save();
        UPSDKMgr.GetSingleton().HideBannerAd();
    }
}
