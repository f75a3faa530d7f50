/*
 * Relive screen opened after every loss. While HasRelive is true it offers a rewarded-video
 * revive, and its restart button returns to the start screen.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class UIRelive : UI_ReliveBase {
	private void Start() {
		UILevelInfo levelInfo = UISystem.GetSingleton().getWidgetByKey<UILevelInfo>("UI_LevelInfo");
		// Moves the level HUD to the end of its sibling list, which draws it over the other UI
		// under the same parent.
		levelInfo.transform.SetAsLastSibling();
		this.SetText(UI_ReliveBase.Txt_Score, GameUser.GetSingleton().UserInfo.HighestScore.ToString());
		this.Show(UI_ReliveBase.Btn_video, GameUser.GetSingleton().UserInfo.HasRelive);
		// When the revive is offered, the restart button stays hidden for RELIVE_DELAY seconds.
		if (GameUser.GetSingleton().UserInfo.HasRelive) {
			base.StartCoroutine(this.DelayShowBtn(this.Child[UI_ReliveBase.Btn_restart]));
		}
		this.AddButtonOnClick(UI_ReliveBase.Btn_restart, new UnityEngine.Events.UnityAction(this.OnClickRestart));
		this.AddButtonOnClick(UI_ReliveBase.Btn_video, new UnityEngine.Events.UnityAction(this.OnClickVideo));
	}

	private IEnumerator DelayShowBtn(GameObject go) {
		go.SetActive(false);
		yield return new WaitForSeconds(GameConfig.GetSingleton().ConfigAll.constants.RELIVE_DELAY);
		go.SetActive(true);
		yield break;
	}

	private void OnClickVideo() {
		EventUtil.CheckEvent("Gameover_Relive", null);
		EventUtil.CheckEvent("Relive_Check", null);
		// The screen closes and sends -46000, which UILevelInfo.GoRevive handles, only after the
		// reward ad callback runs.
		UPSDKMgr.GetSingleton().showRewardAd("Relive", "Relive_Click", delegate {
			this.CloseSelf();
			GameEngine.GetSingleton().SendEvent(new IEvent(-46000, null));
		});
	}

	private void OnClickRestart() {
		// The interstitial is requested with an empty callback, so the restart below does not wait
		// for it.
		UPSDKMgr.GetSingleton().ShowInterstitialAd("Continue", "RestartInt_Click", string.Empty, delegate {
		});
		// HasRelive still true means the revive went unused and OnGameResult did not report the
		// final loss, so it is reported here.
		if (GameUser.GetSingleton().UserInfo.HasRelive) {
			EventUtil.CheckEvent("Gameover_Restart", null);
			EventUtil.CheckEvent("Game_Finish", null);
			GameEngine.GetSingleton().SendEvent(new IEvent(-60000, new CmdEvent.LevelInfoUpdateArgs {
				Result = false
			}));
		}
		// Resets the revive for the next run before signaling GameReady and reopening UI_Start.
		GameUser.GetSingleton().UserInfo.HasRelive = true;
		this.CloseSelf();
		GameSceneMgr.GetSingleton().PlayCamOverlookCrtMapAnim(false, null);
		GameEngine.GetSingleton().SendEvent(new IEvent(-59002, new CmdEvent.GameSignalArgs {
			Signal = GameConst.GameState.GameReady
		}));
		UISystem.GetSingleton().LoadWidget<UIStart>("UI_Start", string.Empty);
	}
}
