/*
 * Declares name constants for the yes/no widget and passes them to Install on Awake. Unlike the
 * sibling classes, this Awake is private and not virtual, so a subclass cannot call or override
 * it.
 */
using UnityEngine;
using UnityEngine.UI;

// ------------------------------------------------
// Auto generated file : DO NOT MODIFY THIS FILE!!!
// ------------------------------------------------

public class UI_YesnoBase : IUIWidget
{
    public const string UI_Yesno = "UI_Yesno";
    public const string Txt_content = "Txt_content";
    public const string Btn_OFF = "Btn_OFF";
    public const string Btn_On = "Btn_On";


	private void Awake() {
		Install(UI_Yesno, Txt_content, Btn_OFF, Btn_On);

	}
}
