/*
 * Declares name constants for the level-info widget and passes them to Install on Awake, widget
 * name first. The PREFIX and COUNT pairs let callers build the numbered names in a loop instead of
 * naming each constant.
 */
using UnityEngine;
using UnityEngine.UI;

// ------------------------------------------------
// Auto generated file : DO NOT MODIFY THIS FILE!!!
// ------------------------------------------------

public class UI_LevelInfoBase : IUIWidget
{
    public const string UI_LevelInfo = "UI_LevelInfo";
    public const string Ctn_Level_0 = "Ctn_Level_0";
    public const string Ctn_Level_1 = "Ctn_Level_1";
    public const string Ctn_Level_2 = "Ctn_Level_2";
    public const string Ctn_Level_3 = "Ctn_Level_3";
    public const string Txt_EndLvl = "Txt_EndLvl";
    public const string Txt_MaxScore = "Txt_MaxScore";
    public const string Ctn_AddScore = "Ctn_AddScore";
    public const string Txt_AddScore = "Txt_AddScore";
    public const string Ctn_StartLevel = "Ctn_StartLevel";
    public const string Txt_StartLvl = "Txt_StartLvl";
    public const string Ctn_Level_Anim = "Ctn_Level_Anim";
    public const string Txt_AnimLvl = "Txt_AnimLvl";
    public const string Txt_Continue = "Txt_Continue";
    public const string Txt_Buff = "Txt_Buff";
    public const string Ctn_WinEffect = "Ctn_WinEffect";
    public const string Ctn_buff = "Ctn_buff";
    public const string Ctn_Buff_0 = "Ctn_Buff_0";
    public const string Ctn_Buff_1 = "Ctn_Buff_1";
    public const string Ctn_Buff_2 = "Ctn_Buff_2";
    public const string Txt_Tutorial = "Txt_Tutorial";
    public const string Img_Modal = "Img_Modal";
    public const string Txt_Finish = "Txt_Finish";

    /// <summary>
    /// Ctn_Level_PREFIX plus an index from 0 to Ctn_Level_COUNT - 1 yields Ctn_Level_0 to
    /// Ctn_Level_3; for example, index 2 gives Ctn_Level_2. Ctn_Level_Anim shares the prefix, so
    /// matching by prefix alone would catch it too, while the count keeps to the numbered ones.
    /// </summary>
    public const string Ctn_Level_PREFIX = "Ctn_Level_";
    public const int Ctn_Level_COUNT = 4;
    /// <summary>
    /// The same holds for buffs: indices 0 to 2 give Ctn_Buff_0 to Ctn_Buff_2, and Ctn_buff differs
    /// in case, so it does not match.
    /// </summary>
    public const string Ctn_Buff_PREFIX = "Ctn_Buff_";
    public const int Ctn_Buff_COUNT = 3;

protected virtual void Awake() {
	Install(UI_LevelInfo, Ctn_Level_0, Ctn_Level_1, Ctn_Level_2, Ctn_Level_3, Txt_EndLvl, Txt_MaxScore, Ctn_AddScore, Txt_AddScore, Ctn_StartLevel, Txt_StartLvl, Ctn_Level_Anim, Txt_AnimLvl, Txt_Continue, Txt_Buff, Ctn_WinEffect, Ctn_buff, Ctn_Buff_0, Ctn_Buff_1, Ctn_Buff_2, Txt_Tutorial, Img_Modal, Txt_Finish);

}
}
