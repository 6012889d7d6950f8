/*
 * Holds the player's saved data and in-memory flags behind one lazily created instance. Each int
 * or bool property reads and writes PlayerPrefs directly under a key equal to the property's name,
 * so nothing is cached here. The public fields carry choices between scenes and are not saved.
 * Save flushes PlayerPrefs to storage.
 */
using UnityEngine;

/// <summary>
/// The player's data, kept in PlayerPrefs under each property's own name, and the flags that
/// carry a choice from one scene to the next.
/// </summary>
public class SingletonPlayerPref
{
	/// <summary>
	/// The instance is created on first access to Instance, and every later access shares it.
	/// </summary>
	private static SingletonPlayerPref instance;

	/// <summary>
	/// These fields live only in memory and start at their defaults in each new run.
	/// </summary>
	public string NextSceneToLoad;
	public string LastSceneLoaded = "MainMenu";
	public bool ShouldFadeIn;
	public bool ShouldShowLeaderboard;
	public bool PlayerBuying;
	public bool VideoRewardShown;

	public static SingletonPlayerPref Instance
	{
		get {
			if (instance == null) {
				instance = new SingletonPlayerPref();
			}
			return instance;
		}
	}

	public void Save()
	{
		PlayerPrefs.Save();
	}

	/// <summary>
	/// GetInt returns 0 for a missing key, so a new player has 0 coins, 0 high score and no badge.
	/// </summary>
	public int Coins { get { return PlayerPrefs.GetInt("Coins"); } set { PlayerPrefs.SetInt("Coins", value); } }
	public int HighScore { get { return PlayerPrefs.GetInt("HighScore"); } set { PlayerPrefs.SetInt("HighScore", value); } }
	public int Badge { get { return PlayerPrefs.GetInt("Badge"); } set { PlayerPrefs.SetInt("Badge", value); } }
	// Sound is on until the player turns it off.
	public int SoundOption { get { return PlayerPrefs.GetInt("SoundOption", 1); } set { PlayerPrefs.SetInt("SoundOption", value); } }
	public int PlayerConnected { get { return PlayerPrefs.GetInt("PlayerConnected"); } set { PlayerPrefs.SetInt("PlayerConnected", value); } }
	/// <summary>
	/// The key is the property name as written. Renaming the property without keeping the key would
	/// lose the saved value.
	/// </summary>
	public int PlayerConnectionAttemps { get { return PlayerPrefs.GetInt("PlayerConnectionAttemps"); } set { PlayerPrefs.SetInt("PlayerConnectionAttemps", value); } }
	/// <summary>
	/// Purchases are stored as ints, and 0 (the missing-key default) means not bought.
	/// </summary>
	public int ThirdPlanePurchased { get { return PlayerPrefs.GetInt("ThirdPlanePurchased"); } set { PlayerPrefs.SetInt("ThirdPlanePurchased", value); } }
	public int FourthPlanePurchased { get { return PlayerPrefs.GetInt("FourthPlanePurchased"); } set { PlayerPrefs.SetInt("FourthPlanePurchased", value); } }
	public int UnlockAllPurchased { get { return PlayerPrefs.GetInt("UnlockAllPurchased"); } set { PlayerPrefs.SetInt("UnlockAllPurchased", value); } }
	public int NoAdsPurchased { get { return PlayerPrefs.GetInt("NoAdsPurchased"); } set { PlayerPrefs.SetInt("NoAdsPurchased", value); } }
	public int PlayerAirplane { get { return PlayerPrefs.GetInt("PlayerAirplane"); } set { PlayerPrefs.SetInt("PlayerAirplane", value); } }

	/// <summary>
	/// Twelve upgrade levels, one per plane position (First to Forth) and power-up, each starting
	/// at 0.
	/// </summary>
	public int FirstNitroLevel { get { return PlayerPrefs.GetInt("FirstNitroLevel"); } set { PlayerPrefs.SetInt("FirstNitroLevel", value); } }
	public int FirstMagnetLevel { get { return PlayerPrefs.GetInt("FirstMagnetLevel"); } set { PlayerPrefs.SetInt("FirstMagnetLevel", value); } }
	public int FirstScoreLevel { get { return PlayerPrefs.GetInt("FirstScoreLevel"); } set { PlayerPrefs.SetInt("FirstScoreLevel", value); } }
	public int SecondNitroLevel { get { return PlayerPrefs.GetInt("SecondNitroLevel"); } set { PlayerPrefs.SetInt("SecondNitroLevel", value); } }
	public int SecondMagnetLevel { get { return PlayerPrefs.GetInt("SecondMagnetLevel"); } set { PlayerPrefs.SetInt("SecondMagnetLevel", value); } }
	public int SecondScoreLevel { get { return PlayerPrefs.GetInt("SecondScoreLevel"); } set { PlayerPrefs.SetInt("SecondScoreLevel", value); } }
	public int ThirdNitroLevel { get { return PlayerPrefs.GetInt("ThirdNitroLevel"); } set { PlayerPrefs.SetInt("ThirdNitroLevel", value); } }
	public int ThirdMagnetLevel { get { return PlayerPrefs.GetInt("ThirdMagnetLevel"); } set { PlayerPrefs.SetInt("ThirdMagnetLevel", value); } }
	public int ThirdScoreLevel { get { return PlayerPrefs.GetInt("ThirdScoreLevel"); } set { PlayerPrefs.SetInt("ThirdScoreLevel", value); } }
	public int ForthNitroLevel { get { return PlayerPrefs.GetInt("ForthNitroLevel"); } set { PlayerPrefs.SetInt("ForthNitroLevel", value); } }
	public int ForthMagnetLevel { get { return PlayerPrefs.GetInt("ForthMagnetLevel"); } set { PlayerPrefs.SetInt("ForthMagnetLevel", value); } }
	public int ForthScoreLevel { get { return PlayerPrefs.GetInt("ForthScoreLevel"); } set { PlayerPrefs.SetInt("ForthScoreLevel", value); } }

	/// <summary>
	/// Any stored value above 0 reads as true, and writes store 1 or 0.
	/// </summary>
	public bool TutorialShowedToPlayer { get { return PlayerPrefs.GetInt("TutorialShowedToPlayer") > 0; } set { PlayerPrefs.SetInt("TutorialShowedToPlayer", value ? 1 : 0); } }
}
