/*
 * Looks up localized strings from a decompressed PList keyed by text key, then by uppercased
 * system language name.
 */
using UnityEngine;
using renrivel;

public class Lang : MonoBehaviourSingleton<Lang>
{
	private PList texts;
	public string CurrentLang;
	public void Init()
	{
		Debug.Log("CurrentLang:" + Application.systemLanguage);
		CurrentLang = Application.systemLanguage.ToString().ToUpper();
		var text = NBAssetBundleManager.GetSingleton().LoadAsset<TextAsset>("Data/Lang");
		texts = new PList(GameUtil.Decompress(text.bytes));
	}

	/// <summary>
	/// Falls back from the current language to "ENGLISH", then to the key itself. Then {0}, {1}…
	/// become the replaces at that index, so "Score {0}" with "12" gives "Score 12".
	/// </summary>
	public string GetText(string key, params string[] replaces)
	{
		if (texts == null || !texts.ContainsKey(key))
		{
			return key;
		}
		var r = texts[key] as PList;
		string ret = key;
		if (r.ContainsKey(CurrentLang))
		{
			ret = r[CurrentLang] as string; 
		}
		else
		{	
			if (r.ContainsKey("ENGLISH"))
			{
				ret = r["ENGLISH"] as string;
			}
		}
		if (replaces == null)
		{
			return ret;
		}
		for (int i = 0; i < replaces.Length; i++)
		{
			ret = ret.Replace("{" + i + "}", replaces[i]); 
		}
		return ret;
	}
}
