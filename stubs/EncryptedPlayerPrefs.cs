// Stand-in for the EncryptedPlayerPrefs community utility: keeps values plainly in PlayerPrefs under the same
// key (no encryption here); not the utility.
using UnityEngine;

public static class EncryptedPlayerPrefs
{
	public static int GetInt(string key, int defaultValue = 0) => PlayerPrefs.GetInt(key, defaultValue);
	public static void SetInt(string key, int value) => PlayerPrefs.SetInt(key, value);
	public static float GetFloat(string key, float defaultValue = 0) => PlayerPrefs.GetFloat(key, defaultValue);
	public static string GetString(string key, string defaultValue = "") => PlayerPrefs.GetString(key, defaultValue);
	public static void SetString(string key, string value) => PlayerPrefs.SetString(key, value);
}
