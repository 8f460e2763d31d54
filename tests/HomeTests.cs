/*
 * Exercises the home screen: picking maps and missions that unlock by user level, starting a
 * mission, buying and equipping shop items with coins, buying coin packs from the store, and the
 * settings banner. Each test first clears PlayerPrefs, then writes the encrypted values it needs,
 * and only then calls Play.Start, so the home screen reads a known state. Taps go through Tap,
 * which waits briefly after each click. Results are checked on the text from Play.Screen and on
 * GameMaster's static fields.
 */
using System;
using System.Reflection;
using GoogleMobileAds.Api;
using Soomla.Store;
using UnityEngine;
using Xunit;

public class HomeTests {

	[Fact]
	public void ChooseAMapLockedBelowItsLevel () {
		PlayerPrefs.DeleteAll();
		EncryptedPlayerPrefs.SetInt("user_level", 101);
		Play.Start();
		Tap("Map1");
		// With user_level 101, Map3 and Map4 are shown locked and Map1 selects as map id 0.
		Assert.EndsWith("shown: Map1Selected Map1Panel Map3Lock Map4Lock", Play.Screen());
		Assert.Equal(0, GameMaster.CurrMapId);
		Assert.Contains("is locked", Assert.Throws<ArgumentException>(() => Play.Click("Map3")).Message);
	}

	[Fact]
	public void ChooseAMissionLockedAboveTheUserLevelWithItsSavedStars () {
		PlayerPrefs.DeleteAll();
		EncryptedPlayerPrefs.SetInt("user_level", 101);
		// These values are star counts: mission 101 shows two stars and mission 002 shows three.
		EncryptedPlayerPrefs.SetInt("level_cleared_101", 2);
		EncryptedPlayerPrefs.SetInt("level_cleared_002", 3);
		Play.Start();
		// Mission102 lies above user_level 101, so clicking it throws instead of selecting it.
		Assert.Contains("is locked", Assert.Throws<ArgumentException>(() => Play.Click("Mission102")).Message);
		Tap("Mission101");
		Assert.Equal(101, GameMaster.MissionLevel);
		Assert.Contains("Mission101Selected Mission101Star1 Mission101Star2 Mission102Lock", Play.Screen());
		Tap("Map1");
		Tap("Mission001");
		Tap("Mission002");
		Assert.Equal(2, GameMaster.MissionLevel);
		Assert.Contains("Map1Panel Mission002Selected Mission002Star1 Mission002Star2 Mission002Star3 Map3Lock", Play.Screen());
	}

	[Fact]
	public void PlayStartsTheChosenMissionOnTheMapItsLevelNames () {
		PlayerPrefs.DeleteAll();
		EncryptedPlayerPrefs.SetInt("user_level", 101);
		Play.Start();
		Tap("BtnPlay");
		// A mission chosen on another map is dropped when the map changes.
		Tap("Mission101");
		Tap("Map1");
		Tap("BtnPlay");
		Assert.Equal("Home", Application.loadedLevelName);
		Tap("Map2");
		Tap("Mission101");
		Tap("BtnPlay");
		// A valid choice goes through the Loading scene, which after 3 s opens Map2, the map of
		// mission 101.
		Assert.Equal("Loading", Application.loadedLevelName);
		Play.Wait(3);
		Assert.Equal("Map2", Application.loadedLevelName);
	}

	[Fact]
	public void ShopBuysWithCoinsAndUsesOneRifleAtATime () {
		PlayerPrefs.DeleteAll();
		EncryptedPlayerPrefs.SetInt("user_coin", 1450);
		Play.Start();
		Tap("BtnShop");
		Assert.True(SoomlaStore.IabServiceStarted);
		Assert.Contains("LbBuy201: EQUIPED\n", Play.Screen());
		Tap("BtnBuy202");
		// 1450 coins less the heavy rifle's 600 leaves 850.
		Assert.Contains("TxtShopCoin: 850\n", Play.Screen());
		Assert.Contains("TxtName202: Heavy rifle\nTxtPrice202: 600\nLbBuy202: USE\n", Play.Screen());
		// The second tap on a bought rifle equips it, and once it is equipped its button can't be
		// clicked.
		Tap("BtnBuy202");
		Assert.Throws<ArgumentException>(() => Play.Click("BtnBuy202"));
		Tap("BtnBuy301");
		Tap("BtnBuy301");
		Tap("BtnBuy401");
		Tap("BtnBuy402");
		Tap("BtnBuy402");
		string screen = Play.Screen();
		Assert.Contains("LbBuy201: USE\n", screen);
		Assert.Contains("LbBuy202: EQUIPED\n", screen);
		Assert.Contains("LbBuy301: EQUIPED\n", screen);
		Assert.Contains("TxtNum401: 3\n", screen);
		// Each buy of 401 or 402 adds 3, so two buys of 402 give 6.
		Assert.Contains("TxtNum402: 6\n", screen);
		Assert.Equal(202, GameMaster.RifileIdInUse);
		Assert.Equal(301, GameMaster.HelmetIdInUse);
		// 50 coins left, too few for any item.
		Tap("BtnBuy401");
		Assert.Contains("TxtShopCoin: 50\n", Play.Screen());
		Assert.Equal(3, GameMaster.GetItemInUseNum(401));
		Tap("BtnCloseShop");
		// The store service runs only while the shop is open.
		Assert.False(SoomlaStore.IabServiceStarted);
		Assert.Contains("UserCoin: 50\n", Play.Screen());
	}

	[Fact]
	public void CoinPackUnpaidLeavesTheCoinsAndPaidAddsThem () {
		PlayerPrefs.DeleteAll();
		Play.Start();
		Tap("BtnShop");
		Assert.Contains("TxtValueCoin502: 1500 Coins\nTxtCoinPrice502: 1.99$\n", Play.Screen());
		Tap("BtnBuyCoin502");
		// An unpaid store answer leaves the coins at 0 and leaves no loading panel up.
		Assert.Contains("TxtShopCoin: 0\n", Play.Screen());
		Assert.DoesNotContain("LoadingPanel", Play.Screen());
		SoomlaStore.SetMarketAnswersPaid(true);
		Tap("BtnBuyCoin502");
		Assert.Contains("TxtShopCoin: 1500\n", Play.Screen());
		Assert.DoesNotContain("LoadingPanel", Play.Screen());
		Tap("BtnCloseShop");
		Assert.Contains("UserCoin: 1500\n", Play.Screen());
	}

	[Fact]
	public void SettingsShowTheBannerAndMoreGamesOpensItsAddress () {
		PlayerPrefs.DeleteAll();
		Play.Start();
		// GameMaster keeps its banner private; the ads stand-in tells whether it shows.
		BannerView banner = (BannerView)typeof(GameMaster).GetField("bannerView", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
		Assert.False(banner.isShown);
		Tap("BtnSetting");
		Assert.True(banner.isShown);
		Assert.Contains("SettingMenu", Play.Screen());
		Tap("BtnCloseSetting");
		Assert.DoesNotContain("SettingMenu", Play.Screen());
		Tap("BtnMoreGame");
		// More games opens exactly one address, an https one.
		Assert.StartsWith("https://", Assert.Single(Host.OpenedURLs));
	}

	// A tap, then the moment before the next one.
	static void Tap (string button) {
		Play.Click(button);
		Play.Wait(0.1f);
	}
}
