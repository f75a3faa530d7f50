/*
 * Drives ads through the ironSource agent (rewarded, interstitial, banner) and Mintegral native
 * ads. Init settles consent, then InitUPSDK subscribes handlers, starts both SDKs, registers the
 * native unit and preloads an interstitial. Callers pass logical ids mapped by PfAdIds and a
 * callback stored until the matching close or failure event. Load failures retry up to
 * MAX_RETRY_CNT per format, and counters reset on success.
 */
using System;
using System.Collections.Generic;

using UnityEngine;


public class UPSDKMgr : MonoBehaviourSingleton<UPSDKMgr>{
	
	public static string appKey = "YOUR_IRONSOURCE_APP_KEY";
	
	/// <summary>
	/// Maps the logical ids callers pass to placement names. An id missing here makes showRewardAd
	/// and ShowInterstitialAd log an error and return without running the callback.
	/// </summary>
	public static Dictionary<string, string> PfAdIds = new Dictionary<string, string>
	{
		{"Relive", "bump_rv_relive_And"},
		{"Continue", "bump_int_continue_And"},
		{"Banner", "bump_banner_And"}
	};
	
	
	/// <summary>
	/// Set by showRewardAd and run on close only when IsRewarded was set during that showing.
	/// </summary>
	private Action RewardEndCb = null;
	
	/// <summary>
	/// Realtime of the last interstitial shown. It starts at 0, so the first interval check counts
	/// from startup.
	/// </summary>
	private float ShowInterstitialTime;

	// For Native
	public MTGCampaign campaignForCurrentAdView;
	
	const string Native = "Native";


	public const string MTGSDKAppIDForiOS = "YOUR_MTG_IOS_APP_ID";
	public const string MTGSDKApiKeyForiOS = "YOUR_MTG_API_KEY";
	public const string MTGSDKAppIDForAndroid = "YOUR_MTG_ANDROID_APP_ID";
	public const string MTGSDKApiKeyForAndroid = "YOUR_MTG_API_KEY";

	// If you don't need to show some type of AD, just delete the relevant code.
	private string[] _adTypeList = new string[] { Native };
	/// <summary>
	/// Element 0 is the native ad unit id and element 1 the secondary placement id that initAllAds
	/// reads.
	/// </summary>
	private Dictionary<string, string[]> _adUnitDict = new Dictionary<string, string[]>
	{
		{Native, new string[] { "YOUR_NATIVE_AD_UNIT_ID", string.Empty }}
	};
	/// <summary>
	/// Uses unitId set by initAllAds, so it needs InitUPSDK to have run. Resets the retry counter
	/// so a fresh request gets all retries.
	/// </summary>
	public void LoadNativeAd(){
		UnityEngine.Debug.Log("UPSDKMgr.LoadNativeAd: "+unitId+" | "+fbPlacementId);
		NativeRetryCnt = 0;
		Mintegral.requestNativeAd(unitId);
	}
	

	// 设置广告位置
	public void RegisterUIView(Rect rect){
		UnityEngine.Debug.Log("UPSDKMgr.RegisterUIView: "+unitId+" | "+rect);
		// Coordinates are cut to whole pixels. A zero width or height, or no current campaign,
		// leaves the view unregistered.
		int x = (int)rect.x;
		int y = (int)rect.y;
		int width = (int)rect.width;
		int height = (int)rect.height;
		Debug.Log("UPSDKMgr.RegisterUIView2: "+x+" | "+y+" | "+width+" | "+height);
		if(width==0 || height==0){
			Debug.Log("UPSDKMgr.RegisterUIView3: wh is 0");
			return;
		}
		if(campaignForCurrentAdView != null){
			Debug.Log("UPSDKMgr.RegisterUIView3: "+campaignForCurrentAdView.index);
			Mintegral.registerViewNativeAd(unitId, x,y,width,height, campaignForCurrentAdView.index);
		}
	}

	// 取消设置广告位置
	public void UnRegisterUIView(){
		UnityEngine.Debug.Log("UPSDKMgr.UnRegisterUIView: "+unitId);
		if(campaignForCurrentAdView != null){
			Debug.Log("UPSDKMgr.UnRegisterUIView2: "+campaignForCurrentAdView.index);
			Mintegral.unRegisterViewNativeAd(unitId, campaignForCurrentAdView.index);
		}
	}

	// 加载广告成功后回调，广告素材信息保存在json（json格式请看MTGCampaign）
	public void onNativeLoadedEvent(string json){
		Log("NativeAd loaded OK");
		NativeRetryCnt = 0;
		// The raw campaign JSON goes to game listeners as an MtgNativeLoaded event. This class
		// does not parse it.
		GameEngine.GetSingleton().SendEvent(new IEvent(EventId.MtgNativeLoaded, new CmdEvent.MtgNativeLoadedArgs
		{
			Content = json
		}));
	}

	// 加载失败回调
	public void onNativeFailedEvent(string errorMessage){
		Log("AdLoadError :" + errorMessage);
		// Retries up to MAX_RETRY_CNT times: with 3, the fourth failure in a row stops requesting
		// until LoadNativeAd or a successful load resets the count.
		if (NativeRetryCnt < MAX_RETRY_CNT)
		{
			NativeRetryCnt++;
			Mintegral.requestNativeAd (unitId);
		}
	}

	// impression回调，广告素材被展示回调
	public void onNativeLoggingImpressionEvent(string adSource){
		Log("onLoggingImpression adSource:" + adSource);
	}

	// click回调，message为json格式，adSource=0表示mintegral广告，1表示facebook广告，campaign:广告素材信息（json格式请看MTGCampaign）
	public void onNativeDidClickEvent(string message){
		// Clicks are reported only when the message parses into a campaign.
		MTGCampaign campaign = JsonUtility.FromJson<MTGCampaign>(message);
		if(campaign != null)
		{
			Log("AdClick:"+ campaign.appName);
			
			EventUtil.CheckEvent("Native_Click");
		}
	}

	/*** 自定义转化 ***/
	// 开始跳转，message为json格式{"adSource":2,"data":{}}
	public void onNativeRedirectionStartEvent(string message){
		Log ("StartRedirection:" + message);
	}
	// 结束跳转，message为json格式{"adSource":2,"data":false}
	public void onNativeRedirectionFinishedEvent(string message){
		Log ("FinishRedirection:" + message);
	}
	
	private void Log(string s)
	{
		s = "Log:  " + s;
		Debug.Log(s);
	}
	private void OutPut(string str){
		UnityEngine.Debug.Log(str);
	}
	private void initMTGSDK(){
		// SDK初始化
		Mintegral.initMTGSDK(MTGSDKAppIDForAndroid, MTGSDKApiKeyForAndroid);
	}
	// 初始化SDK
	private void initAllAds(){

		// Builds the one native unit: big-image template, 3 ads, images not cached by the SDK.
		string[] native1Info = (_adUnitDict.ContainsKey(Native)) ? _adUnitDict[Native] : null;
		MTGNativeInfo[] mobInfos = new MTGNativeInfo[1];
		for (int i = 0; i < 1; i++){
			string adUnitid1 = native1Info[0];
			string fb_placement_id1 = native1Info[1];
			MTGNativeInfo nativeInfo;
			nativeInfo.adUnitId = adUnitid1;
			nativeInfo.fb_placement_id = fb_placement_id1;
			nativeInfo.autoCacheImage = false;
			nativeInfo.adCategory = MTGAdCategory.MTGAD_CATEGORY_ALL;
			MTGTemplate[] supportList = new MTGTemplate[1];
			supportList [0] = new MTGTemplate();
			supportList[0].templateType = MTGAdTemplateType.MTGAD_TEMPLATE_BIG_IMAGE;
			supportList [0].adsNum = 3;
			nativeInfo.supportedTemplate = supportList;
			mobInfos [0] = nativeInfo;
		}
		
		Mintegral.loadNativePluginsForAdUnits(mobInfos);
		// Read back from the SDK after registration; the native methods above pass these values.
		unitId = Mintegral.nativeMobInfo.adUnitId;
		fbPlacementId = Mintegral.nativeMobInfo.fb_placement_id;
	}
	
	// 原生视频广告unitid
	public string unitId { get; private set; }
	
	// SDK无法获取的FB Native视频广告的ID，请参考文档集成Facebook SDK并且在这里设置您的Placement id
	public string fbPlacementId { get; private set; }

	void Start()
	{
		string id = IronSource.Agent.getAdvertiserId();
		OutPut("unity-script: IronSource.Agent.getAdvertiserId : " + id);
        
		OutPut("unity-script: IronSource.Agent.validateIntegration");
		IronSource.Agent.validateIntegration();
        
		OutPut("unity-script: unity version" + IronSource.unityVersion());
	}
	public void HideBannerAd(){
		IronSource.Agent.hideBanner();
	}

	public int NativeRetryCnt { get; private set; }

	private const int MAX_RETRY_CNT = 3;
	
	public bool IsRewarded { get; private set; }
	
	public bool IsRewardReady => IronSource.Agent.isRewardedVideoAvailable();

	/// <summary>
	/// Init passes true when no consent answer is stored. True opens a yes/no dialog whose answer
	/// goes to ResultCallback, and false starts the SDKs at once. Either path ends in one InitUPSDK
	/// call.
	/// </summary>
	private void isEuropeanUserCallback(bool result, String msg)
	{
		if (result)
		{
			UISystem.GetSingleton().BoxYesNo("Gdpr_Text", "Gdpr_Button1", "Gdpr_Button2", ResultCallback);
		}
		else
		{
			InitUPSDK();
		}
	}

	private void ResultCallback(bool bFlag, System.Object args)
	{
		// Storing the answer lets later launches skip the dialog. Consent reaches both SDKs before
		// InitUPSDK starts them.
		PlayerPrefs.SetInt("GDPR_SET", bFlag ? 1 : 0);
		IronSource.Agent.setConsent(bFlag);
		Mintegral.setUserPrivateInfoType("authority_all_info", bFlag ? "ON" : "OFF");
		
		InitUPSDK();
	}

	public void Init()
	{
		// Asks only when no answer is stored yet; a stored Yes or No skips the dialog.
		isEuropeanUserCallback(!PlayerPrefs.HasKey("GDPR_SET"), string.Empty);
	}

	/// <summary>
	/// Handlers are attached before IronSource.Agent.init so early events reach them. Each call
	/// adds another subscription, so a second call would run each handler twice.
	/// </summary>
	private void InitUPSDK()
	{
		//Add Banner Events
		IronSourceEvents.onBannerAdLoadedEvent += BannerAdLoadedEvent;
		IronSourceEvents.onBannerAdLoadFailedEvent += BannerAdLoadFailedEvent;
		IronSourceEvents.onBannerAdClickedEvent += BannerAdClickedEvent;
		IronSourceEvents.onBannerAdScreenPresentedEvent += BannerAdScreenPresentedEvent;
		IronSourceEvents.onBannerAdScreenDismissedEvent += BannerAdScreenDismissedEvent;
		IronSourceEvents.onBannerAdLeftApplicationEvent += BannerAdLeftApplicationEvent;

		//Add Rewarded Video Events
		IronSourceEvents.onRewardedVideoAdOpenedEvent += RewardedVideoAdOpenedEvent;
		IronSourceEvents.onRewardedVideoAdClosedEvent += RewardedVideoAdClosedEvent;
		IronSourceEvents.onRewardedVideoAvailabilityChangedEvent += RewardedVideoAvailabilityChangedEvent;
		IronSourceEvents.onRewardedVideoAdStartedEvent += RewardedVideoAdStartedEvent;
		IronSourceEvents.onRewardedVideoAdEndedEvent += RewardedVideoAdEndedEvent;
		IronSourceEvents.onRewardedVideoAdRewardedEvent += RewardedVideoAdRewardedEvent;
		IronSourceEvents.onRewardedVideoAdShowFailedEvent += RewardedVideoAdShowFailedEvent;
		IronSourceEvents.onRewardedVideoAdClickedEvent += RewardedVideoAdClickedEvent;

		//Add Interstitial Events
		IronSourceEvents.onInterstitialAdReadyEvent += InterstitialAdReadyEvent;
		IronSourceEvents.onInterstitialAdLoadFailedEvent += InterstitialAdLoadFailedEvent;
		IronSourceEvents.onInterstitialAdShowSucceededEvent += InterstitialAdShowSucceededEvent;
		IronSourceEvents.onInterstitialAdShowFailedEvent += InterstitialAdShowFailedEvent;
		IronSourceEvents.onInterstitialAdClickedEvent += InterstitialAdClickedEvent;
		IronSourceEvents.onInterstitialAdOpenedEvent += InterstitialAdOpenedEvent;
		IronSourceEvents.onInterstitialAdClosedEvent += InterstitialAdClosedEvent;
		IronSourceEvents.onInterstitialAdRewardedEvent += InterstitialAdRewardedEvent;

		OutPut("unity-script: IronSource.Agent.init");
		IronSource.Agent.init (appKey, IronSourceAdUnits.REWARDED_VIDEO, IronSourceAdUnits.INTERSTITIAL, IronSourceAdUnits.BANNER);
		initMTGSDK();
		initAllAds();
		
		LoadInterstitial();
	}

	public void ShowBannerAd()
	{
		// A stored non-consumable purchase key suppresses banners. ShowInterstitialAd checks the
		// same key.
		if (!PlayerPrefs.HasKey(IAPObserver.kProductIDNonConsumable))
		{
			OutPut("unity-script: IronSource.Agent.loadBanner");
			IronSource.Agent.loadBanner(IronSourceBannerSize.BANNER, IronSourceBannerPosition.BOTTOM);
		}
	}
	

	void Update ()
	{
		
	}

	void OnApplicationPause(bool isPaused) 
	{
		OutPut("unity-script: OnApplicationPause = " + isPaused);
		IronSource.Agent.onApplicationPause(isPaused);
	}


	//Banner callback list
	void BannerAdLoadedEvent ()
	{ 
		OutPut("unity-script: I got BannerAdLoadedEvent");
		// A successful load gives the next failure chain its full set of retries.
		BannerRetryCnt = 0;
	}

	void BannerAdLoadFailedEvent (IronSourceError error)
	{
		OutPut("unity-script: I got BannerAdLoadFailedEvent, code: " + error.getCode() + ", description : " + error.getDescription());
		// Reloads at most MAX_RETRY_CNT times in a row with the same size and position.
		if (BannerRetryCnt < MAX_RETRY_CNT)
		{
			BannerRetryCnt++;
			IronSource.Agent.loadBanner(IronSourceBannerSize.BANNER, IronSourceBannerPosition.BOTTOM);
		}
	}
	
	void BannerAdClickedEvent ()
	{
		OutPut("unity-script: I got BannerAdClickedEvent");
	}
	void BannerAdScreenPresentedEvent ()
	{
		OutPut("unity-script: I got BannerAdScreenPresentedEvent");
	}
	void BannerAdScreenDismissedEvent ()
	{
		OutPut("unity-script: I got BannerAdScreenDismissedEvent");
	}
	void BannerAdLeftApplicationEvent ()
	{
		OutPut("unity-script: I got BannerAdLeftApplicationEvent");
	}

	// Rewarded callback list
	void RewardedVideoAvailabilityChangedEvent (bool canShowAd)
	{
		OutPut("unity-script: I got RewardedVideoAvailabilityChangedEvent, value = " + canShowAd);
		// Only a change to available is broadcast; losing availability sends nothing.
		if (canShowAd)
		{
			GameEngine.GetSingleton().SendEvent(new IEvent(EventId.RewardCanShow));
		}
	}
	
	void RewardedVideoAdOpenedEvent ()
	{
		OutPut("unity-script: I got RewardedVideoAdOpenedEvent");
	}
	void RewardedVideoAdRewardedEvent (IronSourcePlacement ssp)
	{
		OutPut("unity-script: I got RewardedVideoAdRewardedEvent, amount = " + ssp.getRewardAmount() + " name = " + ssp.getRewardName());
		// Set only by this event, so a video closed early leaves it false and the close handler
		// skips the callback.
		IsRewarded = true;
	}
	void RewardedVideoAdClosedEvent ()
	{
		OutPut("unity-script: I got RewardedVideoAdClosedEvent");
		
		// RewardEndCb is kept after use, and IsRewarded resets only at the next showRewardAd.
		if (RewardEndCb != null && IsRewarded)
			RewardEndCb();
	}
	void RewardedVideoAdStartedEvent ()
	{
		OutPut("unity-script: I got RewardedVideoAdStartedEvent");
	}
	void RewardedVideoAdEndedEvent ()
	{
		OutPut("unity-script: I got RewardedVideoAdEndedEvent");
	}
	void RewardedVideoAdShowFailedEvent (IronSourceError error)
	{
		OutPut("unity-script: I got RewardedVideoAdShowFailedEvent, code :  " + error.getCode() + ", description : " + error.getDescription());
	}
	void RewardedVideoAdClickedEvent (IronSourcePlacement ssp)
	{
		OutPut("unity-script: I got RewardedVideoAdClickedEvent, name = " + ssp.getRewardName());
		
		// Uses the event name saved by the latest showRewardAd.
		EventUtil.CheckEvent(RwdFbEvtName);
	}

	public void showRewardAd(string cpCustomId, string fbEventName, Action rewardCallback)
	{
		if (PfAdIds.ContainsKey(cpCustomId))
		{
			cpCustomId = PfAdIds[cpCustomId];
		}
		else
		{
			Debug.LogError("ADIDS not contain: " + cpCustomId);
			return;
		}
		// When no video is available, the callback runs at once, though no video was shown and
		// IsRewarded is untouched.
		if (IronSource.Agent.isRewardedVideoAvailable())
		{
			IsRewarded = false;
			RwdFbEvtName = fbEventName;
			RewardEndCb = rewardCallback;
			IronSource.Agent.showRewardedVideo(cpCustomId);
		}
		else
		{
			OutPut("unity-script: IronSource.Agent.isRewardedVideoAvailable - False");
			if (rewardCallback != null)
				rewardCallback();
		}
	}
	
	public string RwdFbEvtName { get; private set; }

	public void LoadInterstitial()
	{
		OutPut("unity-script: LoadInterstitial");
		IronSource.Agent.loadInterstitial();
	}

	// Interstitial callback list
	void InterstitialAdReadyEvent ()
	{
		OutPut("unity-script: I got InterstitialAdReadyEvent");
		InterRetryCnt = 0;
	}
	void InterstitialAdLoadFailedEvent (IronSourceError error)
	{
		OutPut("unity-script: I got InterstitialAdLoadFailedEvent, code: " + error.getCode() + ", description : " + error.getDescription());
		// Same bounded retry as banners, and InterstitialAdReadyEvent resets the counter.
		if (InterRetryCnt < MAX_RETRY_CNT)
		{
			InterRetryCnt++;
			LoadInterstitial();
		}
	}
	void InterstitialAdShowSucceededEvent ()
	{
		OutPut("unity-script: I got InterstitialAdShowSucceededEvent");
		if (!string.IsNullOrEmpty(InterShowEvtShown))
			EventUtil.CheckEvent(InterShowEvtShown);
		// Preloads the next interstitial right after one shows, so a later call can find one
		// ready.
		LoadInterstitial();
	}
	void InterstitialAdShowFailedEvent (IronSourceError error)
	{
		OutPut("unity-script: I got InterstitialAdShowFailedEvent, code :  " + error.getCode() + ", description : " + error.getDescription());
		// A failed showing still preloads and runs the stored callback, so the caller's flow
		// continues.
		LoadInterstitial();
		
		if (InterEndCb != null)
			InterEndCb();
	}
	void InterstitialAdClickedEvent ()
	{
		OutPut("unity-script: I got InterstitialAdClickedEvent");
		if (!string.IsNullOrEmpty(InterClickEvtShown))
			EventUtil.CheckEvent(InterClickEvtShown);
	}
	void InterstitialAdOpenedEvent ()
	{
		OutPut("unity-script: I got InterstitialAdOpenedEvent");
	}
	
	void InterstitialAdClosedEvent ()
	{
		OutPut("unity-script: I got InterstitialAdClosedEvent");
		
		if (InterEndCb != null)
			InterEndCb();
	}
	
	void InterstitialAdRewardedEvent ()
	{
		OutPut("unity-script: I got InterstitialAdRewardedEvent");
	}

	public void ShowInterstitialAd(string cpPlaceId, string fbClickEventName, string fbShowEventName, Action callback)
	{
		if (PfAdIds.ContainsKey(cpPlaceId))
		{
			cpPlaceId = PfAdIds[cpPlaceId];
		}
		else
		{
			Debug.LogError("ADIDS not contain: " + cpPlaceId);
			return;
		}
		OutPut("unity-script: UPSDKMgr.ShowInterstitialAd: " + cpPlaceId + " | " + fbClickEventName + " | " + fbShowEventName);
		// Skips when no ad is ready, too soon after startup, too soon after the last showing, or
		// ads were bought. With INTER_MIN_TIME 60 and INTER_INTERVALS 30, a call at 100 s after a
		// showing at 80 s is skipped (20 < 30). Skipping runs the callback at once.
		if (!IronSource.Agent.isInterstitialReady() || 
			Time.realtimeSinceStartup < GameConfig.GetSingleton().ConfigAll.constants.INTER_MIN_TIME ||
			Time.realtimeSinceStartup - ShowInterstitialTime < INTER_AD_INTERVAL || 
			PlayerPrefs.HasKey(IAPObserver.kProductIDNonConsumable))
		{
			OutPut("unity-script: ShowInterstitialAd: Not Time");
			callback();
			return;
		}
		
		// Stamped before showing, so the interval counts from the request rather than the close.
		ShowInterstitialTime = Time.realtimeSinceStartup;

		InterIDShown = cpPlaceId;
		InterClickEvtShown = fbClickEventName;
		InterShowEvtShown = fbShowEventName;
		InterEndCb = callback;
		OutPut("unity-script: UPSDKMgr.ShowInterstitialAd show");
		IronSource.Agent.showInterstitial(cpPlaceId);
	}

	public string InterIDShown { get; private set; }

	public string InterClickEvtShown { get; private set; }

	public string InterShowEvtShown { get; private set; }

	/// <summary>
	/// Read from ConfigAll on each access, so a config swapped in by GameConfig.DownloadConfig
	/// applies at once.
	/// </summary>
	public int INTER_AD_INTERVAL => GameConfig.GetSingleton().ConfigAll.constants.INTER_INTERVALS;

	public int InterRetryCnt { get; private set; }

	public int BannerRetryCnt { get; private set; }

	/// <summary>
	/// Runs on interstitial close or show failure and is kept until the next showing replaces it.
	/// </summary>
	public Action InterEndCb { get; private set; }
}
