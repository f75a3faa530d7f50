/*
 * Holds the game's tuning data in ConfigAll and answers lookups on it. Init fills ConfigAll from
 * the bundled asset so it is usable at once, then starts DownloadConfig, which may later replace
 * it with a newer remote copy. GetRandomLevel draws levels from a random group and keeps the
 * group's progress in GameUser's UserInfo.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using renrivel;

public class GameConfig : MonoBehaviourSingleton<GameConfig>
{
	public GameConfigAll ConfigAll { get; set; }
	public void Init()
	{
		var ta=NBAssetBundleManager.GetSingleton().LoadAsset<TextAsset>("Data/GameConfig");
		ConfigAll = GameUtil.DeserializeFromZip<GameConfigAll>(ta.bytes);
		Resources.UnloadAsset(ta);
		if (!PlayerPrefs.HasKey("regNotification")) {
			PlayerPrefs.SetInt("regNotification", 0);
		}
		StartCoroutine(DownloadConfig());
	}

    public int GetRandomLevel(int levelId)
    {
	    var levelInfo = ConfigAll.levelInfos.Find(l => l.level == levelId);
	    // A level missing from levelInfos uses the last entry's group, so levels past the table
	    // keep drawing from the final group.
	    int randomGroup = levelInfo != null ? levelInfo.randomGroup : ConfigAll.levelInfos.Last().randomGroup;
	    List<int> levelIds = new List<int>();
	    ConfigAll.randomGroups.ForEach(g =>
	    {
		    if (g.typeId == randomGroup)
		    {
			    levelIds.Add(g.levelId);
		    }
	    });

	    List<int> nowLevelIds = GameUser.GetSingleton().UserInfo.NowGroupLevelIds;
	    List<int> levelIds2 = new List<int>();
	    levelIds.ForEach(i => { levelIds2.Add(i); });
	    // Same group as before: drop levels already played, which GameUser.AddGroupLevelId
	    // records. With group [3,5,7] and played [3,7], only 5 remains; with all three played the
	    // list empties, so the full group is used again.
	    if (randomGroup == GameUser.GetSingleton().UserInfo.NowRanGroupId)
	    {
		    foreach (var i in nowLevelIds)
		    {
			    levelIds2.Remove(i);
		    }
		    if (levelIds2.Count == 0)
		    {
			    levelIds2 = levelIds;
		    }
	    }
	    else
	    {
		    // A new group clears and saves the played list, so later calls for this group filter
		    // from empty.
		    GameUser.GetSingleton().UserInfo.NowRanGroupId = randomGroup;
		    GameUser.GetSingleton().UserInfo.NowGroupLevelIds.Clear();
		    GameUser.GetSingleton().SaveData();
	    }

	    int crtLevel = GameUtil.RandomOne(levelIds2);
	    
      return crtLevel;
    }

    /// <summary>
    /// Returns the weight of the last entry, in list order, whose count is strictly below the
    /// argument, else 0. With entries (5→2),(10→4): count 10 gives 2, 11 gives 4, 5 gives 0.
    /// </summary>
    public int GetFlowerWeight(int count)
    {
	    int r = 0;
	    foreach (var t in ConfigAll.flowerInfos)
	    {
		    if (count > t.count)
		    {
			    r = t.weight;
		    }
	    }

	    return r;
    }

    private IEnumerator DownloadConfig()
	{
		const string versionUrl = "https://config.example/bumpAll/lastVersion.txt";
		const string dataUrl = "https://config.example/bumpAll/data";
		const string dataUrl2 = dataUrl + "_an";
		var www = new WWW(versionUrl);
		yield return www;
		if (!string.IsNullOrEmpty(www.error))
			yield break;
		int version = 0;
		int.TryParse(www.text, out version);
		if (version <= 0)
			yield break;
		// The fetched version is the cache key. The same version reuses the cached bundle, and a
		// new one downloads again. A failed, unparsable or non-positive version keeps the current
		// config.
		www = WWW.LoadFromCacheOrDownload(dataUrl2, version);
		yield return www;
		if (!string.IsNullOrEmpty(www.error))
			yield break;
		// The loaded data bundle and its loaded objects are unloaded before the new bundle is
		// read.
		var ab = NBAssetBundleManager.GetSingleton().GetLoadedAssetBundle("data");
		if(ab != null && ab.m_AssetBundle != null)
			ab.m_AssetBundle.Unload(true);
		if (www.assetBundle == null)
			yield break;
		var asset = www.assetBundle.LoadAsset<TextAsset>("GameConfig");
		if (asset == null)
			yield break;
		ConfigAll = GameUtil.DeserializeFromZip<GameConfigAll>(asset.bytes);
		Resources.UnloadAsset(asset);
	}
}
