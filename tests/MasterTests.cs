/*
 * Tests the saved game data. Each test clears PlayerPrefs, writes the values it needs through
 * EncryptedPlayerPrefs, then calls Play.Start, which reads the saved data back as a new launch
 * would. They check three things: the home screen shows the saved coins and opens the map of the
 * user level, shop purchases survive a restart, and the equip and remove calls keep one rifle or
 * helmet in use with counts that never drop below zero.
 */
using UnityEngine;
using Xunit;

public class MasterTests {

	[Fact]
	public void FirstStartOpensHomeWithTheSavedCoinsAndTheMapOfTheUserLevel () {
		PlayerPrefs.DeleteAll();
		Play.Start();
		Assert.Equal(1, Application.loadedLevel);
		string screen = Play.Screen();
		Assert.Contains("UserCoin: 0\n", screen);
		// With nothing saved, only Map1 is open, and missions past the user level show a lock.
		Assert.EndsWith("shown: Map1Selected Map1Panel Mission002Lock Map2Lock Map3Lock Map4Lock", screen);
		// With no saved item lists, rifle 201 is both owned and in use.
		Assert.True(GameMaster.CheckItemHave(201) && GameMaster.CheckItemInUse(201));
		Assert.Equal(201, GameMaster.RifileIdInUse);

		EncryptedPlayerPrefs.SetInt("user_coin", 1234);
		EncryptedPlayerPrefs.SetInt("user_level", 101);
		Play.Start();
		screen = Play.Screen();
		Assert.Contains("UserCoin: 1234\n", screen);
		// The map comes from the level's hundreds digit: 101 / 100 + 1 = 2, the same formula
		// Mission.Choose uses to click a map.
		Assert.EndsWith("shown: Map2Selected Map2Panel Mission102Lock Map3Lock Map4Lock", screen);
		// Past the last map's levels the last map opens.
		EncryptedPlayerPrefs.SetInt("user_level", 401);
		Play.Start();
		Assert.Contains("Map4Selected Map4Panel", Play.Screen());
	}

	[Fact]
	public void NewStartReadsBackWhatTheLastOneSaved () {
		PlayerPrefs.DeleteAll();
		EncryptedPlayerPrefs.SetInt("user_coin", 750);
		Play.Start();
		Play.Click("BtnShop");
		Play.Wait(0.1f);
		Play.Click("BtnBuy202");
		Play.Click("BtnBuy402");
		Play.Start();
		Play.Click("BtnShop");
		Play.Wait(0.1f);
		string screen = Play.Screen();
		Assert.Contains("TxtShopCoin: 0\n", screen);
		Assert.Contains("LbBuy201: EQUIPED\n", screen);
		// Buying 202 does not equip it, so 201 stays EQUIPED.
		Assert.Contains("LbBuy202: USE\n", screen);
		// One purchase of 402 gives 3 of it.
		Assert.Contains("TxtNum402: 3\n", screen);
		Assert.True(GameMaster.CheckItemHave(202));
		Assert.Equal(3, GameMaster.GetItemInUseNum(402));
	}

	[Fact]
	public void OneRifleOrHelmetInUseAndItemNumbersNeverBelowZero () {
		PlayerPrefs.DeleteAll();
		Play.Start();
		// As the shop and the map's item buttons call them.
		GameMaster.Equip(301, 1);
		GameMaster.Equip(202, 1);
		// Equipping rifle 202 replaces 201, while helmet 301 stays in use.
		Assert.False(GameMaster.CheckItemInUse(201));
		Assert.True(GameMaster.CheckItemInUse(202) && GameMaster.CheckItemInUse(301));
		GameMaster.Equip(401, 3);
		GameMaster.Equip(401, 3);
		// Repeated equips add up: 3 + 3 = 6.
		Assert.Equal(6, GameMaster.GetItemInUseNum(401));
		GameMaster.RemoveItemFromListUserItemInUse(401, 7);
		GameMaster.RemoveItemFromListUserItem(201, 2);
		// Removing 7 from 6 leaves 0, not -1, and removing 2 of a single 201 leaves none.
		Assert.Equal(0, GameMaster.GetItemInUseNum(401));
		Assert.False(GameMaster.CheckItemHave(201));
		GameMaster.AddItemToListUserItem(201, 1);
		Assert.True(GameMaster.CheckItemHave(201));
		// Saved as they are.
		Play.Start();
		Assert.Equal(0, GameMaster.GetItemInUseNum(401));
		Assert.True(GameMaster.CheckItemInUse(202) && !GameMaster.CheckItemInUse(201));
	}
}
