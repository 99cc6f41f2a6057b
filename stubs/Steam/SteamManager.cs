// Stand-in for Steam (Steamworks achievements): SteamManager.
using System;
using System.Collections.Generic;
using UnityEngine;

public class SteamManager : MonoBehaviour
{
	public enum AchievementType { BonusHealth, BonusArmor, BonusAgile, BonusAmmo, BonusDrop }

	public static readonly HashSet<string> Unlocked = new HashSet<string>();
	static SteamManager mInstance;

	public static SteamManager Instance
	{
		get
		{
			if (mInstance == null)
			{
				GameObject go = new GameObject("SteamManager");
				DontDestroyOnLoad(go);
				mInstance = go.AddComponent<SteamManager>();
			}
			return mInstance;
		}
	}

	void Awake()
	{
		if (mInstance == null) mInstance = this;
	}

	public void GetAchievement(int id)
	{
		if (!Enum.IsDefined(typeof(Achievement), id)) return;
		string name = ((Achievement)id).ToString();
		// An unlock only records and prints the name; nothing reaches Steam's stats.
		if (Unlocked.Add(name)) EngineHost.Print("[achievement] " + name);
	}

	public void GetAchievement(AchievementType t)
	{
		GetAchievement((int)Achievement.MAXHP + (int)t);
	}
}
