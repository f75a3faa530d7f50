/*
 * Declares name constants for the start widget's buttons and score text and hands them to Install
 * on Awake, widget name first; an overriding subclass must call base.Awake.
 */
using UnityEngine;
using UnityEngine.UI;

// ------------------------------------------------
// Auto generated file : DO NOT MODIFY THIS FILE!!!
// ------------------------------------------------

public class UI_StartBase : IUIWidget
{
    public const string UI_Start = "UI_Start";
    public const string Btn_Start = "Btn_Start";
    public const string Btn_System = "Btn_System";
    public const string Btn_Noads = "Btn_Noads";
    public const string Txt_Score = "Txt_Score";
    public const string Btn_Rank = "Btn_Rank";


protected virtual void Awake() {
	Install(UI_Start, Btn_Start, Btn_System, Btn_Noads, Txt_Score, Btn_Rank);

}
}
