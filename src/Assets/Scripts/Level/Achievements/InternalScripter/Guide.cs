/*
 * ScriptableObject asset for one level's guide: its level number, a bonus flag and a list of
 * pages. Each page holds GuideString values that resolve through a fixed enum-to-key table into
 * text from the scene's LocalizationManager. LevelName and ScreenshotName are derived from the
 * number and the bonus flag.
 */
using Belmera.Utils.Singleton;
using Belmera.Common.Localization;
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
[CreateAssetMenu (fileName = "New Guide", menuName = "LostArtifacts/Guide")]
public class Guide : ScriptableObject
{
	[System.Serializable]
	public class Page
	{
		/// <summary>
		/// Any GuideString a page can hold must have an entry here. The Dictionary indexer throws
		/// KeyNotFoundException for a value missing from the table.
		/// </summary>
		private static readonly Dictionary<GuideString, string> _dictionary = new Dictionary<GuideString, string>
		{
			{ GuideString.CollectResources, "wres1" },
			{ GuideString.RemoveObstacles, "wobst" },
			{ GuideString.BuildProductions, "wprod" },
			{ GuideString.CompleteGoals, "wgoal" },
			{ GuideString.DontForgerResources, "wres2" },
			{ GuideString.UpgradeBase, "wbase" },
			{ GuideString.UseTorches, "wtorc" },
			{ GuideString.ActivatePortal, "wport" },
			{ GuideString.Trade, "wtrad" },
			{ GuideString.UseLevers, "wleve" },
			{ GuideString.AttackDruid, "wdrui" },
			{ GuideString.UseBonuses, "wabil" },
			{ GuideString.CatchGoat, "wgoat" },
			{ GuideString.CollectFood, "lgf" },
			{ GuideString.CollectWood, "lgw" },
			{ GuideString.CollectGold, "lgg" },
			{ GuideString.CollectMoreFood, "lamapgf" },
			{ GuideString.CollectMoreWood, "lamapgw" },
			{ GuideString.CollectMoreGold, "lamapgg" },
			{ GuideString.FixFarm, "lrfm" },
			{ GuideString.FixSawmill, "lrs" },
			{ GuideString.UpgradeProdBuild, "lub" },
			{ GuideString.ClearPathToBush, "lcptb" },
			{ GuideString.ClearPathToShed, "lcpwh" },
			{ GuideString.ClearPathToMine, "lcptm" },
			{ GuideString.ClearPathToMarket, "lcptt" },
			{ GuideString.OpenChest, "loc" },
			{ GuideString.FixBridge, "lrb" },
			{ GuideString.YouDontNeedThis, "lydnnt" },
			{ GuideString.GetHOB, "whidd" },
			{ GuideString.UpgradeCharmTo2, "wch2" },
			{ GuideString.UpgradeCharmTo3, "wch3" },
			{ GuideString.UpgradeCharmTo4, "wch4" },
			{ GuideString.SolveMaze, "wpuz" },

			{ GuideString.RepairTotem, "wtm1" },
			{ GuideString.UseTotemIfNecessary, "wtm2" },
			{ GuideString.UseSalonIfNecessary, "wsal" },
			{ GuideString.UseFountainIfPossible, "wfou" },
			{ GuideString.DefeatEnemy, "wene" }
		};

		[SerializeField] private List<GuideString> _strings;
		public List<GuideString> Strings => _strings;

		/// <summary>
		/// Static lookup of a single value, usable without a Page instance.
		/// </summary>
		public static string GetString(GuideString guideString)
		{
			return SceneSingleton<LocalizationManager>.Instance.GetString(_dictionary[guideString]);
		}

		/// <summary>
		/// index must lie within Strings. The enum at that position is resolved through the same
		/// table and localized.
		/// </summary>
		public string GetString(int index)
		{
			return SceneSingleton<LocalizationManager>.Instance.GetString(_dictionary[Strings[index]]);
		}
	}

	[SerializeField]
	private int _lvlNumber = 0;
	[SerializeField]
	private bool _isBonusLvl = false;

	/// <summary>
	/// Pages returns this same list, not a copy, so changes made by callers affect the asset.
	/// </summary>
	[SerializeField]
	private List<Page> _pages = null;
	public List<Page> Pages => _pages;

	public int LvlNumber => _lvlNumber;
	public bool IsBonusLvl => _isBonusLvl;

	/// <summary>
	/// Example: level 3 gives "lvl3", and bonus level 3 gives "bonus_lvl3".
	/// </summary>
	public string ScreenshotName => IsBonusLvl ? "bonus_lvl" + LvlNumber : "lvl" + LvlNumber;
	/// <summary>
	/// Joins the localized "level" or "bonus_level" text and the number with a space. The text is
	/// looked up on each read.
	/// </summary>
	public string LevelName => IsBonusLvl ? SceneSingleton<LocalizationManager>.Instance.GetString("bonus_level") + " " + LvlNumber
											: SceneSingleton<LocalizationManager>.Instance.GetString("level") + " " + LvlNumber;
}
