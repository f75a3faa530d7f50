/*
 * Static helpers shared across the game: destroying child objects, opening the store page,
 * abbreviating large scores, rotating a list right, inflating zlib data into UTF-8 text or a
 * protobuf object, debug-only assertions, random picks and parsing comma-separated integers.
 * CopyStream does the byte pumping for both inflate paths, and the shared Random backs RandomOne.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using ProtoBuf;
using UnityEngine;
using zlib;

public static class GameUtil
{
	public static readonly System.Random Random = new System.Random();

	/**
	 * 销毁一个节点下所有的子节点
	 */
	public static void DestoryAllChildren(Transform parent)
	{
		// Object.Destroy defers removal to the end of the frame, so childCount stays the same
		// during the loop and every child is reached.
		for (int i = 0; i < parent.childCount; i++)
		{
			UnityEngine.Object.Destroy(parent.GetChild(i).gameObject);
		}
	}

	/**
	 * 打开应用市场上的应用界面
	 */
	public static void OpenStore()
	{
		Application.OpenURL("market://details?id=" + Application.identifier);
	}

	/// <summary>
	/// Keeps two decimals by cutting digits and then inserting a point, without rounding; e.g.
	/// 1234567 has 7 digits, takes the M branch, s becomes "123", and the result is "1.23M", while
	/// 12345 gives "12.34K".
	/// </summary>
	public static string GetScoreString(long score)
	{
		string ret = string.Empty;
		string s = score.ToString();
		if (s.Length > 12)
		{
			ret = "T";
			s = s.Substring(0, s.Length - 10);
		}
		else if (s.Length > 9)
		{
			ret = "G";
			s = s.Substring(0, s.Length - 7);
		}
		else if (s.Length > 6)
		{
			ret = "M";
			s = s.Substring(0, s.Length - 4);
		}
		else if (s.Length > 4)
		{
			ret = "K";
			s = s.Substring(0, s.Length - 1);
		}
		else    //4位及以下，直接显示原数字
		{
			return s;
		}

		return s.Substring(0, s.Length - 2) + "." + s.Substring(s.Length - 2) + ret;
	}

	//右移list
	public static void ShiftList<T>(List<T> list)
	{
		// Lists with 0 or 1 items are left as they are; otherwise [a, b, c] becomes [c, a, b].
		if (list.Count <= 1)
		{
			return;
		}

		T tmp = list[list.Count - 1];
		for (int i = list.Count - 1; i > 0; i--)
		{
			list[i] = list[i - 1];
		}

		list[0] = tmp;
	}

	public static string Decompress(byte[] bytes)
	{
		using (MemoryStream mins = new MemoryStream(bytes))
		{
			using (MemoryStream mout = new MemoryStream())
			{
				// A ZOutputStream created without a compression level inflates, so writing the
				// compressed bytes into it leaves the plain bytes in mout.
				using (ZOutputStream outZStream = new ZOutputStream(mout))
				{
					CopyStream(mins, outZStream);
					mout.Position = 0;
					byte[] re = mout.ToArray();
					return Encoding.UTF8.GetString(re);
				}
			}
		}
	}

	/// <summary>
	/// With a positive totalLength, no more than that many bytes are read; e.g. 4500 reads 2000,
	/// 2000, then 500 and stops. Otherwise it copies until Read returns 0.
	/// </summary>
	public static void CopyStream(Stream input, Stream output, int totalLength = -1)
	{
		byte[] buffer = new byte[2000];

		int len;
		int bufferLength = 2000;
		if (totalLength > 0)
		{
			bufferLength = totalLength > bufferLength ? bufferLength : totalLength;
		}
		else
		{
			totalLength = -1;
		}

		while ((len = input.Read(buffer, 0, bufferLength)) > 0)
		{
			output.Write(buffer, 0, len);
			if (totalLength > 0)
			{
				totalLength -= len;
			}

			bufferLength = 2000;
			if (totalLength > 0)
			{
				bufferLength = totalLength > bufferLength ? bufferLength : totalLength;
			}
			else if (totalLength == 0)
			{
				break;
			}
		}

		// Flushing makes sure output held by a wrapping stream, such as the zlib one, reaches its
		// target before callers read it.
		output.Flush();
	}

	//只有在debug模式才检查断言
	public static void Assert(bool condition, string msg)
	{
		// Release builds never throw, whatever the condition.
		if (Debug.isDebugBuild && !condition)
		{
			throw new Exception(msg);
		}
	}

	/// <summary>
	/// Deserialization errors are only logged, and the caller gets default(T), which is null for
	/// class types.
	/// </summary>
	public static T DeserializeFromZip<T>(byte[] bytes) where T : IExtensible
	{
		T ret = default(T);
		MemoryStream mins = new MemoryStream(bytes);
		MemoryStream mout = new MemoryStream();

		ZOutputStream outZStream = new ZOutputStream(mout);
		CopyStream(mins, outZStream);

		try
		{
			mout.Position = 0;
			ret = Serializer.Deserialize<T>(mout);
		}
		catch (Exception e)
		{
			Debug.Log(e.StackTrace);
		}
		finally
		{
			mins.Close();
			outZStream.Close();
			mout.Close();
		}

		return ret;
	}

    public static T RandomOne<T>(List<T> list)
    {
        // An empty list makes Next(0) return 0, and list[0] then throws.
        return list[Random.Next(list.Count)];
    }

    public static List<int> SplitToInts(string str)
    {
        List<int> ret = new List<int>();
        // Each segment goes to int.Parse, so an empty string or a segment left empty by "1,,2"
        // throws a FormatException.
        string[] seg = str.Split(new char[] {','});
        foreach (string s in seg)
        {
            ret.Add(int.Parse(s));
        }
        
        return ret;
    }
}
