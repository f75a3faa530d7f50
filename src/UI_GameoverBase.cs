/*
 * Holds the name constants for the game-over widget and passes them to Install on Awake, widget
 * name first; an overriding subclass must call base.Awake.
 */
using UnityEngine;
using UnityEngine.UI;

// ------------------------------------------------
// Auto generated file : DO NOT MODIFY THIS FILE!!!
// ------------------------------------------------

public class UI_GameoverBase : IUIWidget
{
    public const string UI_Gameover = "UI_Gameover";
    public const string Btn_restart = "Btn_restart";
    public const string Txt_Gameover = "Txt_Gameover";
    public const string Txt_Currentscore = "Txt_Currentscore";
    public const string Txt_Score = "Txt_Score";


protected virtual void Awake() {
	Install(UI_Gameover, Btn_restart, Txt_Gameover, Txt_Currentscore, Txt_Score);

}
}
