/*
 * Declares string constants for the debug widget and its buttons and containers, each holding its
 * own name as its value, and passes them all to Install on Awake.
 */
using UnityEngine;
using UnityEngine.UI;

// ------------------------------------------------
// Auto generated file : DO NOT MODIFY THIS FILE!!!
// ------------------------------------------------

public class UI_DebugBase : IUIWidget
{
    public const string UI_Debug = "UI_Debug";
    public const string Btn_Close = "Btn_Close";
    public const string Btn_Console = "Btn_Console";
    public const string Btn_ResetAccount = "Btn_ResetAccount";
    public const string Btn_Share = "Btn_Share";
    public const string Btn_Save = "Btn_Save";
    public const string Btn_Load = "Btn_Load";
    public const string Ctn_AngleSpeed = "Ctn_AngleSpeed";
    public const string Ctn_NormalLength = "Ctn_NormalLength";
    public const string Ctn_FeverLength = "Ctn_FeverLength";
    public const string Ctn_DynamicFriction = "Ctn_DynamicFriction";
    public const string Ctn_StaticFriction = "Ctn_StaticFriction";
    public const string Btn_Vibe = "Btn_Vibe";
    public const string Btn_LoadLevel = "Btn_LoadLevel";
    public const string Ctn_Level = "Ctn_Level";


/// <summary>
/// The widget name goes first, then each element in declaration order; a subclass that overrides
/// Awake must call base.Awake or Install is skipped.
/// </summary>
protected virtual void Awake() {
	Install(UI_Debug, Btn_Close, Btn_Console, Btn_ResetAccount, Btn_Share, Btn_Save, Btn_Load, Ctn_AngleSpeed, Ctn_NormalLength, Ctn_FeverLength, Ctn_DynamicFriction, Ctn_StaticFriction, Btn_Vibe, Btn_LoadLevel, Ctn_Level);

}
}
