/// <summary>
/// Popup widget with one "Text" element installed in Awake; SetText fills it and dismissPopup
/// unloads the widget by its name.
/// </summary>
public class UIPopup : IUIWidget
{
	public const string US_TEXT = "Text";

	private void Awake()
	{
		base.Install(new string[]
		{
			"Text"
		});
	}

	public void Start()
	{
		base.RemoveFullScreenBg(false);
	}

	public void SetText(string text)
	{
		base.SetText("Text", text);
	}

	public void dismissPopup()
	{
		UISystem.GetSingleton().UnloadWidget(base.name, null, true, false);
	}
}
