/*
 * Drives the in-game HUD: level progress cells, score text, fever buff slots, floating score
 * popups and the win and continue prompt, all updated from events subscribed in Start. Game
 * results flow through OnGameResult, which raises the max-score and level-info events that this
 * class handles again. It then either levels up and waits for the Continue tap or opens the relive
 * screen. Level-up display depends on OldLevel, captured before experience is added, and on
 * AnimateEvent callbacks that are set again one frame after they fire.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class UILevelInfo : UI_LevelInfoBase {
	private System.Collections.ArrayList AddScoreAnimArr = new System.Collections.ArrayList();

	/// <summary>
	/// -1 means there is no level-up baseline yet, so the first UpdatePanel call from Start plays
	/// no level-up effect.
	/// </summary>
	public int OldLevel = -1;

	public bool InitedComp { get; private set; }

	public int NowLvl { get; private set; }

	public bool InitedFever { get; private set; }

	public int FeverCnt { get; private set; }

	public float VibTs { get; private set; }

	public Animator BuffAnimator { get; private set; }

	private void Start() {
		this.FeverCnt = 0;
		this.InitFever();
		this.BuffAnimator = this.Child[UI_LevelInfoBase.Ctn_buff].GetComponent<Animator>();
		this.Show(UI_LevelInfoBase.Txt_Finish, false);
		this.Show(UI_LevelInfoBase.Ctn_WinEffect, false);
		this.Show(UI_LevelInfoBase.Txt_Continue, false);
		this.Show(UI_LevelInfoBase.Img_Modal, false);
		this.Show(UI_LevelInfoBase.Ctn_buff, false);
		this.Show(UI_LevelInfoBase.Txt_Buff, false);
		this.Show(UI_LevelInfoBase.Txt_MaxScore, false);
		this.Show(UI_LevelInfoBase.Txt_AddScore, false);
		this.Show(UI_LevelInfoBase.Ctn_Level_Anim, false);
		this.UpdatePanel(GameUser.GetSingleton().UserInfo.Exp);
		this.Show(UI_LevelInfoBase.Txt_Tutorial, false);
		this.AddButtonOnClick(UI_LevelInfoBase.Img_Modal, new UnityEngine.Events.UnityAction(this.OnClick));
		// OnGameResult raises -61000 and -60000 itself, and those come back to UpdateMaxScore and
		// UpdateLevelInfo in this class.
		this.SubscribeEvent(-60000, new EventCallback(this.UpdateLevelInfo));
		this.SubscribeEvent(-61000, new EventCallback(this.UpdateMaxScore));
		this.SubscribeEvent(-59001, new EventCallback(this.OnGameScore));
		this.SubscribeEvent(-59000, new EventCallback(this.OnGameResult));
		this.SubscribeEvent(-46000, new EventCallback(this.GoRevive));
		this.SubscribeEvent(-70000, new EventCallback(this.OnGenFlower));
		this.SubscribeEvent(-72000, new EventCallback(this.OnStartFever));
		this.SubscribeEvent(-73000, new EventCallback(this.OnEndFever));
		this.SubscribeEvent(-71000, new EventCallback(this.OnGetFlower));
		this.SubscribeEvent(-75000, new EventCallback(this.OnFlowerFade));
		this.SubscribeEvent(-59002, new EventCallback(this.OnGetGameSignal));
		this.SubscribeEvent(-74000, new EventCallback(this.OnFlowerBlink));
		this.SubscribeEvent(-76000, new EventCallback(this.OnFeverTimeout));
		this.SubscribeEvent(-59003, new EventCallback(this.OnReady));
	}

	private bool OnReady(IEvent evt) {
		this.ReadyToGoOn();
		return true;
	}

	/// <summary>
	/// Blinks the buff icon, then hides the buff container five seconds later.
	/// </summary>
	private bool OnFeverTimeout(IEvent evt) {
		this.BuffAnimator.SetTrigger("Blink");
		base.StartCoroutine(this.DelayBuff());
		return true;
	}

	private bool OnFlowerBlink(IEvent evt) {
		this.BuffAnimator.SetTrigger("Blink");
		return true;
	}

	private IEnumerator DelayBuff() {
		yield return new WaitForSeconds(5f);
		this.Show(UI_LevelInfoBase.Ctn_buff, false);
	}

	/// <summary>
	/// GameStart shows the running score and shows the tutorial until a first win stores
	/// KeyFirstPlay. GameReady hides both and clears the fever count.
	/// </summary>
	private bool OnGetGameSignal(IEvent evt) {
		CmdEvent.GameSignalArgs gameSignalArgs = (CmdEvent.GameSignalArgs)evt.Args;
		switch (gameSignalArgs.Signal) {
		case GameConst.GameState.GameStart:
			this.Show(UI_LevelInfoBase.Txt_MaxScore, true);
			this.SetText(UI_LevelInfoBase.Txt_MaxScore, GameUser.GetSingleton().UserInfo.Score.ToString());
			this.Show(UI_LevelInfoBase.Txt_Tutorial, !PlayerPrefs.HasKey(GameConst.KeyFirstPlay));
			break;
		case GameConst.GameState.GameReady:
			this.Show(UI_LevelInfoBase.Txt_MaxScore, false);
			this.Show(UI_LevelInfoBase.Txt_Tutorial, false);
			this.FeverCnt = 0;
			break;
		}
		return false;
	}

	private bool OnFlowerFade(IEvent evt) {
		this.Show(UI_LevelInfoBase.Ctn_buff, false);
		return true;
	}

	/// <summary>
	/// Guarded so the IUIWidget components and the finish callback are added only once per
	/// instance.
	/// </summary>
	private void InitFever() {
		if (this.InitedFever) {
			return;
		}
		this.InitedFever = true;
		for (int i = 0; i < UI_LevelInfoBase.Ctn_Buff_COUNT; i++) {
			IUIWidget slot = this.Child[UI_LevelInfoBase.Ctn_Buff_PREFIX + i].AddComponent<IUIWidget>();
			slot.Install(new string[]
			{
				"Buff_Bg",
				"Buff_On"
			});
		}
		// Reuses an AnimateEvent already on the buff text instead of adding a second one.
		AnimateEvent animateEvent = (!this.Child[UI_LevelInfoBase.Txt_Buff].GetComponent<AnimateEvent>()) ? this.Child[UI_LevelInfoBase.Txt_Buff].gameObject.AddComponent<AnimateEvent>() : this.Child[UI_LevelInfoBase.Txt_Buff].GetComponent<AnimateEvent>();
		animateEvent.onAnimateFinish = new AnimateEvent.VoidDelegate(this.OnFeverAnimEnd);
	}

	/// <summary>
	/// AnimateEvent clears onAnimateFinish right after calling it, so setting it here directly
	/// would be wiped at once. DelayAddEvent sets it again after the frame ends.
	/// </summary>
	private void OnFeverAnimEnd() {
		this.Show(UI_LevelInfoBase.Txt_Buff, false);
		base.StartCoroutine(this.DelayAddEvent(this.Child[UI_LevelInfoBase.Txt_Buff].GetComponent<AnimateEvent>(), new AnimateEvent.VoidDelegate(this.OnFeverAnimEnd)));
	}

	private IEnumerator DelayAddEvent(AnimateEvent ae, AnimateEvent.VoidDelegate cb) {
		yield return new WaitForEndOfFrame();
		ae.onAnimateFinish = cb;
		yield break;
	}

	private bool OnEndFever(IEvent evt) {
		this.FeverCnt = 0;
		this.Show(UI_LevelInfoBase.Ctn_buff, false);
		this.Show(UI_LevelInfoBase.Txt_Buff, false);
		GameSceneMgr.GetSingleton().PlayCamFeverStopAnim();
		return true;
	}

	private bool OnStartFever(IEvent evt) {
		this.Show(UI_LevelInfoBase.Ctn_buff, true);
		this.Show(UI_LevelInfoBase.Txt_Buff, true);
		GameSceneMgr.GetSingleton().PlayCamFeverStartAnim();
		return true;
	}

	/// <summary>
	/// A new flower restarts the count, so every slot goes dark and the container appears.
	/// </summary>
	private bool OnGenFlower(IEvent evt) {
		this.FeverCnt = 0;
		this.UpdateFever(this.FeverCnt);
		this.Show(UI_LevelInfoBase.Ctn_buff, true);
		return true;
	}

	/// <summary>
	/// Each collected flower lights one more slot and gives a heavy vibration, which bypasses the
	/// vibration throttle.
	/// </summary>
	private bool OnGetFlower(IEvent evt) {
		EventUtil.CheckEvent("Buffer_Use", null);
		this.FeverCnt++;
		this.UpdateFever(this.FeverCnt);
		this.Vibrate(2);
		return true;
	}

	/// <summary>
	/// Lights the first feverCnt slots: with feverCnt 2, slots 0 and 1 show Buff_On and the rest do
	/// not. A count above the slot count lights every slot.
	/// </summary>
	private void UpdateFever(int feverCnt) {
		for (int i = 0; i < UI_LevelInfoBase.Ctn_Buff_COUNT; i++) {
			IUIWidget slot = this.Child[UI_LevelInfoBase.Ctn_Buff_PREFIX + i].GetComponent<IUIWidget>();
			slot.Show("Buff_On", i < feverCnt);
		}
	}

	/// <summary>
	/// Reached when UIRelive's reward ad completes. Clearing HasRelive makes the next loss take the
	/// final path in OnGameResult, and the buff container comes back only if fever progress was
	/// kept.
	/// </summary>
	private bool GoRevive(IEvent evt) {
		GameUser.GetSingleton().UserInfo.HasRelive = false;
		GameSceneMgr.GetSingleton().SetMapState(GameConst.GameState.GameRevive);
		this.Show(UI_LevelInfoBase.Txt_Tutorial, !PlayerPrefs.HasKey(GameConst.KeyFirstPlay));
		if (this.FeverCnt > 0) {
			this.Show(UI_LevelInfoBase.Ctn_buff, true);
		}
		return true;
	}

	/// <summary>
	/// Ignores taps until ReadyToGoOn has shown the Continue text. The next level loads and the
	/// prompts hide only inside the interstitial ad callback.
	/// </summary>
	private void OnClick() {
		if (!this.Child[UI_LevelInfoBase.Txt_Continue].activeSelf) {
			return;
		}
		UPSDKMgr.GetSingleton().ShowInterstitialAd("Continue", "Level_Int_Click", "IntAds_Check", delegate {
			GameSceneMgr.GetSingleton().AfterChgNextLevel(true, null);
			this.Show(UI_LevelInfoBase.Txt_Continue, false);
			this.Show(UI_LevelInfoBase.Img_Modal, false);
			this.Show(UI_LevelInfoBase.Txt_Finish, false);
		});
	}

	private bool OnGameResult(IEvent evt) {
		CmdEvent.GameResultArgs gameResultArgs = (CmdEvent.GameResultArgs)evt.Args;
		UnityEngine.Debug.Log("UIMain.OnGameResult: " + gameResultArgs.Result);
		this.Show(UI_LevelInfoBase.Txt_Buff, false);
		this.Show(UI_LevelInfoBase.Ctn_buff, false);
		this.Show(UI_LevelInfoBase.Txt_Tutorial, false);
		// Fever and tutorial UI are hidden and -61000 is raised first, so the highest score is
		// updated before either branch runs.
		GameEngine.GetSingleton().SendEvent(new IEvent(-61000, null));
		// A win stores KeyFirstPlay so the tutorial stays hidden, grants experience through -60000
		// with Result true, and moves to the next level. PreChgNextLevel calls ReadyToGoOn, which
		// shows the Continue prompt.
		if (gameResultArgs.Result) {
			EventUtil.CheckEvent("Level_Victory", null);
			this.FeverCnt = 0;
			PlayerPrefs.SetInt(GameConst.KeyFirstPlay, 1);
			this.Show(UI_LevelInfoBase.Txt_Finish, true);
			GameEngine.GetSingleton().SendEvent(new IEvent(-60000, new CmdEvent.LevelInfoUpdateArgs {
				Result = true
			}));
			GameSceneMgr.GetSingleton().GameWin();
			GameSceneMgr.GetSingleton().SetMapState(GameConst.GameState.GameIdle);
			GameSceneMgr.GetSingleton().PreChgNextLevel(true, new GameSceneMgr.CallBack(this.ReadyToGoOn));
		} else {
			EventUtil.CheckEvent("Death_Id", new Dictionary<string, string> {
				{
					"mapId",
					GameSceneMgr.GetSingleton().CrtLevel.ToString()
				}
			});
			// HasRelive false means the revive was already used, so the loss is final and is
			// reported now. Otherwise UIRelive's restart button reports it if the player declines
			// to revive.
			if (!GameUser.GetSingleton().UserInfo.HasRelive) {
				this.FeverCnt = 0;
				EventUtil.CheckEvent("Game_Finish", null);
				GameEngine.GetSingleton().SendEvent(new IEvent(-60000, new CmdEvent.LevelInfoUpdateArgs {
					Result = false
				}));
			}
			UISystem.GetSingleton().LoadWidget<UIRelive>("UI_Relive", string.Empty);
		}
		return true;
	}

	private void ReadyToGoOn() {
		this.Show(UI_LevelInfoBase.Txt_Continue, true);
		this.Show(UI_LevelInfoBase.Img_Modal, true);
	}

	/// <summary>
	/// Adds the points to the running score, then spawns a floating popup cloned from the
	/// Txt_AddScore template.
	/// </summary>
	private bool OnGameScore(IEvent evt) {
		this.Show(UI_LevelInfoBase.Txt_MaxScore, true);
		CmdEvent.GameScoreArgs gameScoreArgs = (CmdEvent.GameScoreArgs)evt.Args;
		GameUser.GetSingleton().UserInfo.Score += gameScoreArgs.Score;
		this.SetText(UI_LevelInfoBase.Txt_MaxScore, GameUser.GetSingleton().UserInfo.Score.ToString());
		GameObject template = this.Child[UI_LevelInfoBase.Txt_AddScore];
		// The template is switched on only while cloning, so the copy starts active; it is
		// switched off again afterwards.
		template.SetActive(true);
		AnimateEvent animateEvent = UnityEngine.Object.Instantiate<GameObject>(template, this.Child[UI_LevelInfoBase.Ctn_AddScore].transform).AddComponent<AnimateEvent>();
		// Offsets are shifted down by half and by the full width: Next(180) returning 30 gives an
		// x offset of -60, and Next(70) returning 10 gives a y offset of -60.
		int offsetX = GameUtil.Random.Next(180) - 90;
		int offsetY = GameUtil.Random.Next(70) - 70;
		RectTransform rectTransform = animateEvent.transform as RectTransform;
		Vector2 anchoredPosition = rectTransform.anchoredPosition;
		rectTransform.anchoredPosition = new Vector2(anchoredPosition.x + offsetX, anchoredPosition.y + offsetY);
		this.AddScoreAnimArr.Add(animateEvent);
		animateEvent.onAnimateFinish = new AnimateEvent.VoidDelegate(this.OnAddScoreAnimEnd);
		template.SetActive(false);
		this.Vibrate(1);
		return true;
	}

	/// <summary>
	/// Does nothing when vibration is off. Type 1 fires at most once every 0.1 s: with the last one
	/// at 1.00 s, a call at 1.05 s is dropped and one at 1.12 s vibrates. Any other type always
	/// gives a heavy impact and leaves VibTs unchanged.
	/// </summary>
	private void Vibrate(int type = 1) {
		if (!GameUser.GetSingleton().GetVibeState()) {
			return;
		}
		if (type == 1) {
			float time = Time.time;
			if (time - this.VibTs >= 0.1f) {
				this.VibTs = Time.time;
				VibrationUtils.GetSingleton().Impact();
			}
		} else {
			VibrationUtils.GetSingleton().HeavyImpact();
		}
	}

	/// <summary>
	/// Removes and destroys the first popup in the list, which is the earliest one still present.
	/// </summary>
	private void OnAddScoreAnimEnd() {
		object obj = this.AddScoreAnimArr[0];
		this.AddScoreAnimArr.Remove(obj);
		UnityEngine.Object.Destroy((obj as AnimateEvent).gameObject);
	}

	/// <summary>
	/// On a win, the level before the gain is saved in OldLevel, experience rises by one and is
	/// saved. On a loss, GameUser.UpdateExp handles the experience. Either way, UpdatePanel redraws
	/// and may play the level-up effect.
	/// </summary>
	private bool UpdateLevelInfo(IEvent evt) {
		CmdEvent.LevelInfoUpdateArgs levelInfoUpdateArgs = (CmdEvent.LevelInfoUpdateArgs)evt.Args;
		if (levelInfoUpdateArgs.Result) {
			this.OldLevel = GameUser.GetSingleton().GetLevelByExp(GameUser.GetSingleton().UserInfo.Exp);
			GameUser.GetSingleton().UserInfo.Exp += 1u;
			GameUser.GetSingleton().SaveData();
		} else {
			GameUser.GetSingleton().UpdateExp();
		}
		this.UpdatePanel(GameUser.GetSingleton().UserInfo.Exp);
		return true;
	}

	private void InitComp() {
		if (this.InitedComp) {
			return;
		}
		this.InitedComp = true;
		for (int i = 0; i < UI_LevelInfoBase.Ctn_Level_COUNT; i++) {
			IUIWidget cell = this.Child[UI_LevelInfoBase.Ctn_Level_PREFIX + i].AddComponent<IUIWidget>();
			cell.Install(new string[]
			{
				"NoPass",
				"Pass",
				"Now"
			});
		}
	}

	private void UpdatePanel(uint exp) {
		this.InitComp();
		this.NowLvl = GameUser.GetSingleton().GetLevelByExp(exp);
		int lastExp = GameUser.GetSingleton().GetLastExp(exp);
		this.SetText(UI_LevelInfoBase.Txt_StartLvl, this.NowLvl.ToString());
		this.SetText(UI_LevelInfoBase.Txt_EndLvl, (this.NowLvl + 1).ToString());
		// With lastExp 2 and five cells, cells 0 and 1 show Pass, cell 2 shows Now, and cells 3
		// and 4 show neither.
		for (int i = 0; i < UI_LevelInfoBase.Ctn_Level_COUNT; i++) {
			IUIWidget cell = this.Child[UI_LevelInfoBase.Ctn_Level_PREFIX + i].GetComponent<IUIWidget>();
			if (i < lastExp) {
				cell.Show("Pass", true);
				cell.Show("Now", false);
			} else if (i == lastExp) {
				cell.Show("Pass", false);
				cell.Show("Now", true);
			} else {
				cell.Show("Pass", false);
				cell.Show("Now", false);
			}
		}
		// On a level-up from 3 to 4, the labels first show the old 3 and 4. OldLevel moves to 4 so
		// the same rise is not replayed, and PlayWinEft finishes the change.
		if (this.OldLevel != -1 && this.NowLvl > this.OldLevel) {
			EventUtil.CheckEvent("Level_Finish", null);
			this.SetText(UI_LevelInfoBase.Txt_StartLvl, this.OldLevel.ToString());
			this.SetText(UI_LevelInfoBase.Txt_EndLvl, (this.OldLevel + 1).ToString());
			this.OldLevel = this.NowLvl;
			UISoundHandler.GetSingleton().playSound("uiaudios/LevelUp", null, false);
			base.StartCoroutine(this.PlayWinEft());
			int levelByExp = GameUser.GetSingleton().GetLevelByExp(GameUser.GetSingleton().UserInfo.Exp);
			// The review prompt appears only when the new level equals Comment_Level and Mark_Text
			// was never stored. Only accepting stores the key and opens the store.
			if (levelByExp == GameConfig.GetSingleton().ConfigAll.constants.Comment_Level && !PlayerPrefs.HasKey("Mark_Text")) {
				UISystem.GetSingleton().BoxYesNo("Mark_Text", "Comment_Cancel_Button", "Comment_OK_Button", delegate(bool bFlag, object args) {
					if (bFlag) {
						PlayerPrefs.SetInt("Mark_Text", 1);
						GameUtil.OpenStore();
					}
				}, string.Empty, delegate(IUIWidget widget) {
					UIUtil.setImagesGray(widget.Child["Btn_On"].transform, false, 0.2f);
				});
			}
		}
	}

	/// <summary>
	/// After 1.5 s of win effect, a new level 4 shows 3 in the start label, 4 in the animated text
	/// and 5 in the end label. OnLevelUpAnimEnd then sets the start label to 4.
	/// </summary>
	private IEnumerator PlayWinEft() {
		this.Show(UI_LevelInfoBase.Ctn_WinEffect, true);
		yield return new WaitForSeconds(1.5f);
		this.Show(UI_LevelInfoBase.Ctn_WinEffect, false);
		this.SetText(UI_LevelInfoBase.Txt_StartLvl, (this.NowLvl - 1).ToString());
		this.SetText(UI_LevelInfoBase.Txt_AnimLvl, this.NowLvl.ToString());
		this.SetText(UI_LevelInfoBase.Txt_EndLvl, (this.NowLvl + 1).ToString());
		GameObject anim = this.Child[UI_LevelInfoBase.Ctn_Level_Anim];
		AnimateEvent av = (anim.GetComponent<AnimateEvent>() == null) ? anim.gameObject.AddComponent<AnimateEvent>() : anim.GetComponent<AnimateEvent>();
		av.onAnimateFinish = new AnimateEvent.VoidDelegate(OnLevelUpAnimEnd);
		this.Show(UI_LevelInfoBase.Ctn_Level_Anim, true);
		yield break;
	}

	/// <summary>
	/// Set again one frame later for the same reason as in OnFeverAnimEnd: AnimateEvent clears the
	/// callback after calling it.
	/// </summary>
	private void OnLevelUpAnimEnd() {
		this.SetText(UI_LevelInfoBase.Txt_StartLvl, this.NowLvl.ToString());
		this.Show(UI_LevelInfoBase.Ctn_Level_Anim, false);
		base.StartCoroutine(this.DelayAddEvent(this.Child[UI_LevelInfoBase.Ctn_Level_Anim].GetComponent<AnimateEvent>(), new AnimateEvent.VoidDelegate(this.OnLevelUpAnimEnd)));
	}

	private void Update() {
	}

	/// <summary>
	/// Reports to the leaderboard only when the run's score beats the stored highest score; an
	/// equal score sends nothing.
	/// </summary>
	private bool UpdateMaxScore(IEvent evt) {
		if (GameUser.GetSingleton().UserInfo.HighestScore < GameUser.GetSingleton().UserInfo.Score) {
			GameUser.GetSingleton().UserInfo.HighestScore = GameUser.GetSingleton().UserInfo.Score;
			GameEngine.GetSingleton().SendEvent(new IEvent(-50100, new CmdEvent.ReportScoreArgs {
				Board = "YOUR_LEADERBOARD_ID",
				Score = GameUser.GetSingleton().UserInfo.HighestScore
			}));
		}
		return true;
	}
}
