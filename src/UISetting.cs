/*
 * Settings panel that toggles vibration and sound flags kept in PlayerPrefs under "GameVibe" and
 * "GameSound", shows the matching on or off icon for each, and forwards the restore button as
 * event -52001.
 */
using UnityEngine;
using UnityEngine.UI;

public class UISetting : UI_SettingBase {
	private void Start() {
		this.UpdatePanel();
		this.AddButtonOnClick(UI_SettingBase.Btn_Close, new UnityEngine.Events.UnityAction(this.CloseSelf));
		this.AddButtonOnClick(UI_SettingBase.Btn_Soubd, new UnityEngine.Events.UnityAction(this.OnClickSound));
		this.AddButtonOnClick(UI_SettingBase.Btn_Iap, new UnityEngine.Events.UnityAction(this.OnClickRestore));
		this.AddButtonOnClick(UI_SettingBase.Btn_vibe, new UnityEngine.Events.UnityAction(this.OnClickVibe));
	}

	private void UpdatePanel() {
		// A missing key reads as 1, so both settings start out on.
		bool flag = PlayerPrefs.GetInt("GameVibe", 1) == 1;
		this.Show(UI_SettingBase.Img_vibe_on, flag);
		this.Show(UI_SettingBase.Img_vibe_off, !flag);
		flag = (PlayerPrefs.GetInt("GameSound", 1) == 1);
		this.Show(UI_SettingBase.Img_sound_on, flag);
		this.Show(UI_SettingBase.Img_sound_off, !flag);
	}

	private void OnClickVibe() {
		// Any stored value other than 1 counts as off and becomes 1, while 1 becomes 0; the icons
		// follow the new value.
		bool flag = PlayerPrefs.GetInt("GameVibe", 1) != 1;
		PlayerPrefs.SetInt("GameVibe", flag ? 1 : 0);
		this.Show(UI_SettingBase.Img_vibe_on, flag);
		this.Show(UI_SettingBase.Img_vibe_off, !flag);
	}

	private void OnClickSound() {
		bool flag = PlayerPrefs.GetInt("GameSound", 1) != 1;
		PlayerPrefs.SetInt("GameSound", flag ? 1 : 0);
		this.Show(UI_SettingBase.Img_sound_on, flag);
		this.Show(UI_SettingBase.Img_sound_off, !flag);
	}

	private void OnClickRestore() {
		GameEngine.GetSingleton().SendEvent(new IEvent(-52001, null));
	}

	private void Update() {
	}
}
