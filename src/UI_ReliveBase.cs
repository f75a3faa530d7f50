/*
 * Declares name constants for the relive widget's buttons and texts and passes them to Install on
 * Awake in declaration order, widget name first; an override must call base.Awake to keep that
 * call.
 */
using UnityEngine;
using UnityEngine.UI;

// ------------------------------------------------
// Auto generated file : DO NOT MODIFY THIS FILE!!!
// ------------------------------------------------

public class UI_ReliveBase : IUIWidget
{
    public const string UI_Relive = "UI_Relive";
    public const string Btn_video = "Btn_video";
    public const string Btn_restart = "Btn_restart";
    public const string Txt_video = "Txt_video";
    public const string Txt_restart = "Txt_restart";
    public const string Txt_Gameover = "Txt_Gameover";
    public const string Txt_Score = "Txt_Score";


protected virtual void Awake() {
	Install(UI_Relive, Btn_video, Btn_restart, Txt_video, Txt_restart, Txt_Gameover, Txt_Score);

}
}
