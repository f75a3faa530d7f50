/*
 * Declares name constants for the settings widget, including paired on and off images for sound
 * and vibe, and passes them to Install on Awake with the widget name first.
 */
using UnityEngine;
using UnityEngine.UI;

// ------------------------------------------------
// Auto generated file : DO NOT MODIFY THIS FILE!!!
// ------------------------------------------------

public class UI_SettingBase : IUIWidget
{
    public const string UI_Setting = "UI_Setting";
    public const string Img_bg = "Img_bg";
    public const string Btn_Close = "Btn_Close";
    public const string Btn_Iap = "Btn_Iap";
    public const string Btn_Soubd = "Btn_Soubd";
    public const string Img_sound_off = "Img_sound_off";
    public const string Img_sound_on = "Img_sound_on";
    public const string Btn_vibe = "Btn_vibe";
    public const string Img_vibe_off = "Img_vibe_off";
    public const string Img_vibe_on = "Img_vibe_on";


/// <summary>
/// Virtual, so a subclass that overrides it must call base.Awake or Install never runs for this
/// widget.
/// </summary>
protected virtual void Awake() {
	Install(UI_Setting, Img_bg, Btn_Close, Btn_Iap, Btn_Soubd, Img_sound_off, Img_sound_on, Btn_vibe, Img_vibe_off, Img_vibe_on);

}
}
