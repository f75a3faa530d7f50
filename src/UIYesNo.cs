/// <summary>
/// A two-button yes or no box. Start wires the left button, Btn_OFF, to OnLeftBtnClicked and the
/// right button, Btn_On, to OnRightBtnClicked. Either click passes false or true, with Args, to
/// MsgCallback if one is set, then unloads this widget by its name. setBtnLabel changes only the
/// labels given non-null text, and SetText writes the message into Txt_content.
/// </summary>
public class UIYesNo : IUIBox
{
	private void Start()
	{
		base.RegisterClickEvent(IUIBox.Btn_OFF, new IUIEventTriggerListener.VoidDelegate(this.OnLeftBtnClicked));
		base.RegisterClickEvent(IUIBox.Btn_On, new IUIEventTriggerListener.VoidDelegate(this.OnRightBtnClicked));
	}

	private void OnDestroy()
	{
	}

	public void setBtnLabel(string leftLabel = null, string rightLabel = null)
	{
		if (leftLabel != null)
		{
			this.SetText(IUIBox.Btn_OFF, leftLabel);
		}
		if (rightLabel != null)
		{
			this.SetText(IUIBox.Btn_On, rightLabel);
		}
	}

	public override void SetText(string text)
	{
		this.SetText(IUIBox.Txt_content, text);
	}

	public void OnLeftBtnClicked(UnityEngine.GameObject go, UnityEngine.EventSystems.BaseEventData eventData)
	{
		if (this.MsgCallback != null)
		{
			this.MsgCallback(false, this.Args);
		}
		UISystem.GetSingleton().UnloadWidget(base.name, null, true, false);
	}

	public void OnRightBtnClicked(UnityEngine.GameObject go, UnityEngine.EventSystems.BaseEventData eventData)
	{
		if (this.MsgCallback != null)
		{
			this.MsgCallback(true, this.Args);
		}
		UISystem.GetSingleton().UnloadWidget(base.name, null, true, false);
	}
}
