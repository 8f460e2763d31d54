/*
 * Holds one level's settings, read from a text resource of key=value lines. The file name is the
 * level number padded to three digits, so level 7 reads Data/Level/level_007. Any key missing from
 * the file keeps the zero or empty default.
 */
using UnityEngine;
using GoogleMobileAds.Api;

public struct LevelInfo
{
	public int Level;
	public int EnemyNumTotal ;
	public int EnemyNumOnMap;
	public int EnemyHp;

	public int BonusGold1Star;
	public int BonusGold2Star;
	public int BonusGold3Star;

	public int TargetTime;
	public int TargetHeadShot;
	public int TargetHP;

	public string MapId;
	public int EnemyDamage;
	public int LastLevel;

	public int HaveBoss;
    
	/// <summary>
	/// A C# struct constructor must assign every field, so each field gets a default before
	/// parsing.
	/// </summary>
	public LevelInfo(int level)
	{
		Level = level;
		EnemyNumTotal = 0;
		EnemyNumOnMap = 0;
		EnemyHp = 0;

		BonusGold1Star = 0;
		BonusGold2Star = 0;
		BonusGold3Star = 0;

		TargetTime = 0;
		TargetHeadShot = 0;
		TargetHP = 0;

		MapId = string.Empty;
		EnemyDamage = 0;
		LastLevel = 0;
		HaveBoss = 0;

		TextAsset dataText = (TextAsset)Resources.Load("Data/Level/level_"+ string.Format("{0:000}", level));
		System.IO.StringReader reader = new System.IO.StringReader(dataText.text);
		string dataLine;
		while((dataLine = reader.ReadLine()) != null)
		{
			// Blank lines and unknown keys are skipped. A repeated key overwrites its earlier
			// value. A known key on a line without '=' throws, because data[1] does not exist.
			string[] data = dataLine.Split('=');
			data[0] = data[0].Trim();
			if(data[0].Equals("enemy_num_total"))
			{
				// int.Parse accepts surrounding spaces but throws on text that is not a number.
				EnemyNumTotal = int.Parse(data[1]);
			}
			else if(data[0].Equals("enemy_num_on_map"))
			{
				EnemyNumOnMap = int.Parse(data[1]);
			}
			else if(data[0].Equals("enemy_hp" ))
			{
				EnemyHp = int.Parse(data[1]);
			}
			else if(data[0].Equals("enemy_damage"))
			{
				EnemyDamage = int.Parse(data[1]);
			}
			else if(data[0].Equals("bonus_gold_1_star"))
			{
				BonusGold1Star = int.Parse(data[1]);
			}
			else if(data[0].Equals("bonus_gold_2_star"))
			{
				BonusGold2Star = int.Parse(data[1]);
			}
			else if(data[0].Equals("bonus_gold_3_star"))
			{
				BonusGold3Star = int.Parse(data[1]);
			}
			else if(data[0].Equals("target_time"))
			{
				TargetTime = int.Parse(data[1]);
			}
			else if(data[0].Equals("target_head_shot"))
			{
				TargetHeadShot = int.Parse(data[1]);
			}
			else if(data[0].Equals("target_hp"))
			{
				TargetHP = int.Parse(data[1]);
			}
			else if(data[0].Equals("map_id"))
			{
				// The map id is not trimmed, so spaces around the value are kept.
				MapId =  data[1];
			}
			else if(data[0].Equals("last_level"))
			{
				LastLevel = int.Parse(data[1]);
			}
			else if(data[0].Equals("have_boss"))
			{
				HaveBoss = int.Parse(data[1]);
			}
		}
		reader.Close();
	}
}
