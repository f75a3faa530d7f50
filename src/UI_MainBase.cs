/*
 * Declares name constants for the main widget and passes them to Install on Awake; several values,
 * such as Txt_Continue and the buff names, repeat those in UI_LevelInfoBase.
 */
using UnityEngine;
using UnityEngine.UI;

// ------------------------------------------------
// Auto generated file : DO NOT MODIFY THIS FILE!!!
// ------------------------------------------------

public class UI_MainBase : IUIWidget
{
    public const string UI_Main = "UI_Main";
    public const string Txt_Continue = "Txt_Continue";
    public const string Ctn_WinEffect = "Ctn_WinEffect";
    public const string Ctn_buff = "Ctn_buff";
    public const string Ctn_Buff_0 = "Ctn_Buff_0";
    public const string Ctn_Buff_1 = "Ctn_Buff_1";
    public const string Ctn_Buff_2 = "Ctn_Buff_2";
    public const string Txt_Buff = "Txt_Buff";

    /// <summary>
    /// Ctn_Buff_PREFIX with indices 0 to 2 rebuilds Ctn_Buff_0 to Ctn_Buff_2.
    /// </summary>
    public const string Ctn_Buff_PREFIX = "Ctn_Buff_";
    public const int Ctn_Buff_COUNT = 3;

protected virtual void Awake() {
	Install(UI_Main, Txt_Continue, Ctn_WinEffect, Ctn_buff, Ctn_Buff_0, Ctn_Buff_1, Ctn_Buff_2, Txt_Buff);

}
}
