/*
 * Keeps the player's UserInfo in a protobuf file under persistentDataPath and saves it after each
 * change. Init loads or creates it, then GetTime reads network time once to place the next reward
 * on the local realtime clock. Experience maps to levels in steps of 4.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using jalvotia;
using UnityEngine;
using UnityEngine.Networking;

public class GameUser : MonoBehaviourSingleton<GameUser>
{
	public UserInfo UserInfo { get; set; }
	public float NextRewardTime { get; set; }
	private int NetTime;

	public const int REWARD_TIME = 43200;

	List<int> UnlockedSkin = new List<int>();
	public Dictionary<int, int> SkinRequires = new Dictionary<int, int>();
	public void Init()
	{
		if (File.Exists(Application.persistentDataPath + "/user.bin"))
		{
			UserInfo = ProtobufHelper.DeSerializeProto<UserInfo>(Application.persistentDataPath + "/user.bin");
		}
		if (UserInfo == null)
		{
			// Reached when no file exists or it deserialized to null. RegDate is whole seconds
			// since 1970.
			UserInfo = new UserInfo
			           {
				           RegDate = (int)(DateTime.Now - new DateTime(1970, 1, 1)).TotalSeconds,
				           DailyTask = 1
			           };
			SaveData();
		}
		SkinRequires.Clear();
		UnlockedSkin.Clear();
		StartCoroutine(GetTime());
	}

	public void SaveData()
	{
		ProtobufHelper.SerializeToFile(Application.persistentDataPath + "/user.bin", UserInfo);
	}

	public void SetDailyTask(int task)
	{
		UserInfo.DailyTask = task;
		UserInfo.IsFinishDailyTask = false;
		UserInfo.DailyTaskCount1 = 0;
		UserInfo.DailyTaskCount2 = 0;
		SaveData();
	}

	public void ResetGame()
	{
		SaveData();
	}

	private IEnumerator GetTime()
	{
		// Retries every 10 seconds until a request succeeds, then stops after one successful
		// reading.
		while (true)
		{
			using var www = UnityWebRequest.Get("https://www.google.cn");
			yield return www.SendWebRequest();
			if (www.isNetworkError)
				yield return new WaitForSeconds(10);
			else
			{
				var date = www.GetResponseHeader("Date");
				var dt = DateTime.Parse(date);
				var t = (int)(dt - new DateTime(1970, 1, 1)).TotalSeconds;
				// Offset between server seconds and seconds since startup, so later server time is
				// realtimeSinceStartup plus NetTime.
				NetTime = t - (int)Time.realtimeSinceStartup;
				// A zero stored time means none was set yet, so the first reward is due now.
				if (UserInfo.NextRewardTime == 0)
				{
					UserInfo.NextRewardTime = t;
					SaveData();
				}
				// Turns the stored server time into realtime. If 600 seconds remain, this is now
				// plus 600. A past time clamps to 0, so the reward is due at once.
				NextRewardTime = Time.realtimeSinceStartup + Math.Max(0, UserInfo.NextRewardTime - t);
				break;
			}
		}
	}

	public int GetLastExp(uint exp)
	{
		return (int)exp % 4;
	}

	public int GetLevelByExp(uint exp)
	{
		// Integer division of exp by 4, plus one: exp 0–3 is level 1 and exp 9 is level 3, with
		// GetLastExp giving 1.
		return (int) Mathf.Floor(exp / 4) + 1;
	}

	public void UpdateExp()
	{
		int level = GetLevelByExp(UserInfo.Exp);
		// Above level 1, drops one point when exp is not a multiple of 4. Exp 9 becomes 8, and exp
		// 2 at level 1 stays.
		if (level != 1 && GameUser.GetSingleton().UserInfo.Exp % 4 > 0)
		{
			GameUser.GetSingleton().UserInfo.Exp--;
		}
		SaveData();
	}

	internal void AddGroupLevelId(int crtLevel)
	{
		UserInfo.NowGroupLevelIds.Add(crtLevel);
		SaveData();
	}

	public bool GetVibeState()
	{
		return PlayerPrefs.GetInt("GameVibe", 1) == 1;
	}

	public bool GetSndState()
	{
		return PlayerPrefs.GetInt("GameSound", 1) == 1;
	}
}
