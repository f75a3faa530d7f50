/*
 * Start screen: shows the highest score, sets the map to idle, and routes its buttons to starting
 * a run, the settings panel, the no-ads event -52000 and the leaderboard.
 */
using UnityEngine;
using UnityEngine.SocialPlatforms;

public class UIStart : UI_StartBase {
	private bool CanGetReward;

	private void Start() {
		this.SetText(UI_StartBase.Txt_Score, GameUser.GetSingleton().UserInfo.HighestScore.ToString());
		this.AddButtonOnClick(UI_StartBase.Btn_Start, new UnityEngine.Events.UnityAction(this.OnClickStart));
		this.AddButtonOnClick(UI_StartBase.Btn_System, new UnityEngine.Events.UnityAction(this.OnClickSetting));
		this.AddButtonOnClick(UI_StartBase.Btn_Noads, new UnityEngine.Events.UnityAction(this.OnClickNoads));
		this.AddButtonOnClick(UI_StartBase.Btn_Rank, new UnityEngine.Events.UnityAction(this.OnClickRank));
		GameSceneMgr.GetSingleton().SetMapState(GameConst.GameState.GameIdle);
	}

	private void OnClickRank() {
		EventUtil.CheckEvent("Rank_Click", null);
		Debug.Log("UIStart.OnClickRank");
		// If the player is not signed in, it authenticates first and opens the leaderboard only on
		// success; a failed sign-in does nothing.
		if (Social.localUser.authenticated) {
			Social.Active.ShowLeaderboardUI();
		} else {
			Social.localUser.Authenticate(delegate(bool result) {
				if (result) {
					Social.Active.ShowLeaderboardUI();
				}
			});
		}
	}

	private void OnClickNoads() {
		GameEngine.GetSingleton().SendEvent(new IEvent(-52000, null));
	}

	private void OnClickSetting() {
		UISystem.GetSingleton().LoadWidget<UISetting>(ResourceDef.UI_SETTING, string.Empty);
	}

	private void Update() {
	}

	private void OnClickStart() {
		EventUtil.CheckEvent("Game_Start", null);
		this.CloseSelf();
		// Each run starts with score 0 and one revive available. The GameStart signal lets
		// UILevelInfo show the score and the tutorial.
		GameUser.GetSingleton().UserInfo.Score = 0L;
		GameUser.GetSingleton().UserInfo.HasRelive = true;
		GameEngine.GetSingleton().SendEvent(new IEvent(-59002, new CmdEvent.GameSignalArgs {
			Signal = GameConst.GameState.GameStart
		}));
		// The map enters GameStart only after the camera fall animation calls back.
		GameSceneMgr.GetSingleton().PlayCamFallAnim(true, delegate {
			GameSceneMgr.GetSingleton().SetMapState(GameConst.GameState.GameStart);
		});
	}

	/// <summary>
	/// The banner ad is hidden when this screen is made visible and shown again from
	/// OnShowingBehind.
	/// </summary>
	public override void SetVisible() {
		base.SetVisible();
		UPSDKMgr.GetSingleton().HideBannerAd();
	}

	public override void OnShowingBehind() {
		base.OnShowingBehind();
		UPSDKMgr.GetSingleton().ShowBannerAd();
	}
}
