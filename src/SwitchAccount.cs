/*
 * Exposes the fixed mount name "MySave" and the mount path built by appending ":/" to it, giving
 * "MySave:/".
 */
using UnityEngine;

public static class SwitchAccount
{
	private static string mountName = "MySave";

	public static string MountName
	{
		get
		{
			return SwitchAccount.mountName;
		}
	}

	public static string MountPath
	{
		get
		{
			return SwitchAccount.mountName + ":/";
		}
	}

	public static void Mount()
	{
	}

	public static void Unmount()
	{
	}

	public static bool IsExists(string filePath)
	{
		return false;
	}

	public static void SaveJson(string saveSlot, string json)
	{
	}

	public static string GetJson(string loadSlot)
	{
		return string.Empty;
	}

	public static void SaveVolume(string saveName, float volume)
	{
	}

	public static float LoadVolume(string loadName)
	{
		return 0;
	}

}
