/*
 * Holds the game-wide state: the object survives scene loads and is reached through staticScript,
 * while item definitions, owned and equipped item counts and saved player values sit behind static
 * members. Start fills ListItemInfo from the item resources, reads both item lists from
 * EncryptedPlayerPrefs and then loads scene 1, so the item methods work only after it has run.
 * Every list change is written back at once through SaveList. The sound helpers need Awake to have
 * set staticScript, and the banner and interstitial calls need their preload method to have
 * created the ad first.
 */
using UnityEngine;
using System.Collections.Generic;
using GoogleMobileAds.Api;
using Soomla.Store;

public class GameMaster : MonoBehaviour {
	public AudioSource musicSource;
	public AudioSource soundFXSource;
	public AudioClip[] soundFXClips;

	public static GameMaster staticScript;
	public static Dictionary<int, Item> ListItemInfo;
	public static int MissionLevel;
	public static int CurrMapId = -1;

	// item id -> number, saved as "id:num,id:num"
	static Dictionary<int, int> listUserItem;
	static Dictionary<int, int> listUserItemInUse;
	static BannerView bannerView;
	static InterstitialAd interstitial;

	void Awake () {
		DontDestroyOnLoad(gameObject);
		staticScript = this;
	}

	void Start () {
		ListItemInfo = new Dictionary<int, Item>();
		// The id is the number in the resource name, item_201 is item 201.
		foreach (Object data in Resources.LoadAll("Data/Item")){
			// A second resource with the same number makes Add throw.
			int id = int.Parse(data.name.Substring(5));
			ListItemInfo.Add(id, new Item(id));
		}
		MissionLevel = 0;
		CurrMapId = -1;
		// A first run owns the starting rifle 201 and has it in use.
		listUserItem = LoadList("list_user_item", "201:1");
		listUserItemInUse = LoadList("list_user_item_in_use", "201:1");
		SoomlaStore.Initialize(new CoinAssets());
		Application.LoadLevel(1);
	}

	public static int UserCoin {
		// Each read and write goes straight to EncryptedPlayerPrefs; nothing is cached, so every
		// reader sees a new value at once.
		get { return EncryptedPlayerPrefs.GetInt("user_coin", 0); }
		set { EncryptedPlayerPrefs.SetInt("user_coin", value); }
	}

	public static int UserLevel {
		get { return EncryptedPlayerPrefs.GetInt("user_level", 1); }
		set { EncryptedPlayerPrefs.SetInt("user_level", value); }
	}

	public static int RifileIdInUse {
		get { return EncryptedPlayerPrefs.GetInt("rifle_in_use", 201); }
		set { EncryptedPlayerPrefs.SetInt("rifle_in_use", value); }
	}

	// 0 when no helmet is in use.
	public static int HelmetIdInUse {
		get { return EncryptedPlayerPrefs.GetInt("helmet_in_use", 0); }
		set { EncryptedPlayerPrefs.SetInt("helmet_in_use", value); }
	}

	public static float GetSensitivityTouch () {
		return EncryptedPlayerPrefs.GetFloat("sensitivity_touch", 1f);
	}

	static Dictionary<int, int> LoadList (string key, string defaultValue) {
		Dictionary<int, int> list = new Dictionary<int, int>();
		// A later pair with the same id overwrites the earlier one, so "401:2,401:5" loads as 401
		// with 5.
		foreach (string pair in EncryptedPlayerPrefs.GetString(key, defaultValue).Split(',')){
			// An empty list is saved as "".
			if (pair.Length > 0){
				string[] p = pair.Split(':');
				list[int.Parse(p[0])] = int.Parse(p[1]);
			}
		}
		return list;
	}

	static void SaveList (string key, Dictionary<int, int> list) {
		List<string> pairs = new List<string>();
		foreach (KeyValuePair<int, int> p in list){
			pairs.Add(p.Key + ":" + p.Value);
		}
		EncryptedPlayerPrefs.SetString(key, string.Join(",", pairs));
	}

	static int GetNum (Dictionary<int, int> list, int id) {
		int num;
		// TryGetValue leaves num at 0 for an absent id, so an unknown item counts as none.
		list.TryGetValue(id, out num);
		return num;
	}

	public static bool CheckItemHave (int id) {
		return GetNum(listUserItem, id) > 0;
	}

	public static bool CheckItemInUse (int id) {
		return GetNum(listUserItemInUse, id) > 0;
	}

	public static int GetItemInUseNum (int id) {
		return GetNum(listUserItemInUse, id);
	}

	public static void AddItemToListUserItem (int id, int num) {
		listUserItem[id] = GetNum(listUserItem, id) + num;
		SaveList("list_user_item", listUserItem);
	}

	public static void RemoveItemFromListUserItem (int id, int num) {
		// The entry stays at 0 rather than being removed: owning 2 and removing 5 leaves 0, and
		// CheckItemHave then gives false.
		listUserItem[id] = Mathf.Max(0, GetNum(listUserItem, id) - num);
		SaveList("list_user_item", listUserItem);
	}

	public static void RemoveItemFromListUserItemInUse (int id, int num) {
		listUserItemInUse[id] = Mathf.Max(0, GetNum(listUserItemInUse, id) - num);
		SaveList("list_user_item_in_use", listUserItemInUse);
	}

	// Cat 4 adds num to the number in use; a rifle or helmet goes in use alone in its cat.
	public static void Equip (int id, int num) {
		int cat = ListItemInfo[id].cat;
		if (cat == 4){
			listUserItemInUse[id] = GetNum(listUserItemInUse, id) + num;
		} else {
			// The keys are copied first because removing from a dictionary while enumerating it
			// throws. With rifle 201 in use, Equip(202, 1) removes 201 and stores 202 as 1; an id
			// absent from ListItemInfo throws on the lookup.
			foreach (int other in new List<int>(listUserItemInUse.Keys)){
				if (ListItemInfo[other].cat == cat){
					listUserItemInUse.Remove(other);
				}
			}
			listUserItemInUse[id] = 1;
		}
		SaveList("list_user_item_in_use", listUserItemInUse);
	}

	public static void UnEquip (int id) {
		listUserItemInUse.Remove(id);
		SaveList("list_user_item_in_use", listUserItemInUse);
	}

	public static void PlaySoundFX (string name) {
		// Plays every clip with that name, and nothing when no clip matches.
		foreach (AudioClip clip in staticScript.soundFXClips){
			if (clip.name == name){
				staticScript.soundFXSource.PlayOneShot(clip);
			}
		}
	}

	public static void LoadSoundBackground (AudioClip clip) {
		// All music shares one looping source, so loading a clip replaces whatever was playing.
		staticScript.musicSource.clip = clip;
		staticScript.musicSource.loop = true;
		staticScript.musicSource.Play();
	}

	public static void StopBackgroundSound () {
		staticScript.musicSource.Stop();
	}

	public static void PauseBackgroundSound () {
		staticScript.musicSource.Pause();
	}

	public static void UnpauseBackgroundSound () {
		staticScript.musicSource.UnPause();
	}

	// Home calls this each time it opens, so the old banner goes first; a new one stays hidden.
	public static void PreloadBanner () {
		if (bannerView != null){
			bannerView.Destroy();
		}
		bannerView = new BannerView("banner_ad_unit_id", AdSize.Banner, AdPosition.Bottom);
		bannerView.LoadAd(new AdRequest.Builder().Build());
		bannerView.Hide();
	}

	public static void ShowBanner () {
		bannerView.Show();
	}

	public static void HideBanner () {
		bannerView.Hide();
	}

	public static void preloadInterstitial () {
		if (interstitial != null){
			interstitial.Destroy();
		}
		interstitial = new InterstitialAd("interstitial_ad_unit_id");
		interstitial.LoadAd(new AdRequest.Builder().Build());
	}

	public static void ShowFullBanner () {
		// Shows nothing if the ad has not finished loading; the next preloadInterstitial call
		// replaces it.
		if (interstitial.IsLoaded()){
			interstitial.Show();
		}
	}
}
