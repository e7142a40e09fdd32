/*
 * Keeps rune state in a singleton: the runes equipped per hero, the bag inventory with its
 * capacity, and a filtered view of the bag, and stores the first two in PlayerPrefs as delimited
 * text. Equipped runes live twice, as BaseRune lists in heroRune and as one encoded string per
 * hero in heroRuneString; WriteHeroRuneToString must run after a hero's list changes and before
 * SaveHeroRuneStringToData for the change to be stored. Sorting acts on displayedInventory while a
 * filter is on, otherwise on inventory. Forge and enhance checks are separate from the actions, so
 * callers check first.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace Rune
{
	public class RuneManager : Singleton<RuneManager>
	{
		public SortedList<int, List<BaseRune>> heroRune = new SortedList<int, List<BaseRune>>();
		public SortedList<int, string> heroRuneString = new SortedList<int, string>();
		public List<BaseRune> inventory = new List<BaseRune>();
		/// <summary>
		/// Snapshot built by FilterByType; it is not updated when inventory changes later.
		/// </summary>
		public List<BaseRune> displayedInventory = new List<BaseRune>();
		public int inventorySize;
		public bool isFiltering = false;
		
		/// <summary>
		/// Reads text such as "3$1_2_0#4_5_7@8$2_1_3": heroes split by '@', hero id and runes by
		/// '$', runes by '#', and type, star and level by '_'. Empty segments are skipped, and a
		/// non-numeric field makes int.Parse throw. Without the key, the current heroRuneString is
		/// parsed as it stands.
		/// </summary>
		public void ReadHeroRuneData()
		{
			if (PlayerPrefs.HasKey("heroequiprune"))
			{
				var line1 = PlayerPrefs.GetString("heroequiprune");
				var lineData1 = line1.Split(new char[] { '@' }, System.StringSplitOptions.RemoveEmptyEntries);
				heroRuneString.Clear();
				for (int i = 0; i < lineData1.Length; i++)
				{
					var lineDataW = lineData1[i].Split(new char[] { '$' }, System.StringSplitOptions.RemoveEmptyEntries);
					var heroID = int.Parse(lineDataW[0]);
					heroRuneString.Add(heroID, lineDataW[1]);
				}
			}
			foreach (var heroID in heroRuneString.Keys)
			{
				var line2 = heroRuneString[heroID].Split(new char[] { '#' }, System.StringSplitOptions.RemoveEmptyEntries);
				var heroRune = new List<BaseRune>();
				for (int j = 0; j < line2.Length; j++)
				{
					var lineDataS = line2[j].Split(new char[] { '_' }, System.StringSplitOptions.RemoveEmptyEntries);
					int type = int.Parse(lineDataS[0]);
					int star = int.Parse(lineDataS[1]);
					int level = int.Parse(lineDataS[2]);
					heroRune.Add(new BaseRune((RUNE_TYPE)type, star, level));
				}
				// SortedList.Add throws when heroID is already a key, and heroRune is not cleared
				// before this loop.
				this.heroRune.Add(heroID, heroRune);
			}
		}
		/// <summary>
		/// Joins the hero's runes with '#'; throws KeyNotFoundException when heroID has no entry in
		/// heroRune.
		/// </summary>
		public void WriteHeroRuneToString(int heroID)
		{
			var line = string.Empty;
			var runes = heroRune[heroID];
			for (int i = 0; i < runes.Count; i++)
			{
				line += runes[i].ToString();
				if (i < runes.Count - 1)
				{
					line += "#";
				}
			}
			heroRuneString[heroID] = line;
		}
		/// <summary>
		/// Writes entries in ascending hero id, joined by '@', in the format ReadHeroRuneData
		/// parses; an empty heroRuneString saves an empty string.
		/// </summary>
		public void SaveHeroRuneStringToData()
		{
			var line1 = string.Empty;
			for (int i = 0; i < heroRuneString.Count; i++)
			{
				line1 += heroRuneString.Keys[i] + "$" + heroRuneString[heroRuneString.Keys[i]];
				if (i < heroRuneString.Count - 1)
				{
					line1 += "@";
				}
			}
			PlayerPrefs.SetString("heroequiprune", line1);
		}
		
		/// <summary>
		/// The first '@' field is the bag capacity and the rest are runes in type_star_level form:
		/// "60@1_2_3@2_1_0" gives size 60 and two runes. With no saved key the capacity is 50.
		/// </summary>
		public void ReadInventoryData()
		{
			inventory.Clear();
			if (PlayerPrefs.HasKey("runeinchest"))
			{
				var line = PlayerPrefs.GetString("runeinchest");
				var lineData = line.Split(new char[] { '@' }, System.StringSplitOptions.RemoveEmptyEntries);
				inventorySize = int.Parse(lineData[0]);
				for (int i = 1; i < lineData.Length; i++)
				{
					var lineDataS = lineData[i].Split(new char[] { '_' }, System.StringSplitOptions.RemoveEmptyEntries);
					int type = int.Parse(lineDataS[0]);
					int star = int.Parse(lineDataS[1]);
					int level = int.Parse(lineDataS[2]);
					inventory.Add(new BaseRune((RUNE_TYPE)type, star, level));
				}
			}
			else
			{
				inventorySize = 50;
			}
		}
		/// <summary>
		/// Always writes the capacity first, so an empty bag is stored as, for example, "50@" and
		/// reads back with no runes.
		/// </summary>
		public void SaveInventoryData()
		{
			var line = string.Empty;
			line += inventorySize + "@";
			for (int i = 0; i < inventory.Count; i++)
			{
				line += inventory[i].ToString();
				if (i < inventory.Count - 1)
				{
					line += "@";
				}
			}
			PlayerPrefs.SetString("runeinchest", line);
		}
		
		/// <summary>
		/// Full at exactly inventorySize items.
		/// </summary>
		public bool CheckIfInventoryIsFull()
		{
			return inventory.Count >= inventorySize;
		}
		/// <summary>
		/// No capacity check here; CheckIfInventoryIsFull is separate.
		/// </summary>
		public void AddRuneToInventory(BaseRune rune)
		{
			inventory.Add(rune);
		}
		public void RemoveRuneFromInventory(BaseRune rune)
		{
			inventory.Remove(rune);
		}
		public void IncreaseInventorySize(int bonus)
		{
			inventorySize += bonus;
		}
		/// <summary>
		/// Creates the hero's list on first equip; once it holds six runes, further runes are
		/// ignored without notice. Inventory and heroRuneString are left unchanged.
		/// </summary>
		public void EquipRuneToHero(int heroID, BaseRune rune)
		{
			List<BaseRune> heroRunes = null;
			if (heroRune.ContainsKey(heroID))
			{
				heroRunes = heroRune[heroID];
			}
			else
			{
				heroRunes = new List<BaseRune>();
				heroRune.Add(heroID, heroRunes);
			}
			if (heroRunes.Count < 6)
			{
				heroRunes.Add(rune);
			}
		}
		/// <summary>
		/// Does nothing for an unknown hero.
		/// </summary>
		public void RemoveRuneFromHero(int heroID, BaseRune rune)
		{
			if (!heroRune.ContainsKey(heroID))
			{
				return;
			}
			List<BaseRune> heroRunes = heroRune[heroID];
			heroRunes.Remove(rune);
			if (heroRunes.Count == 0)
			{
				// Drops the hero key once empty, along with its entry in heroRuneString.
				heroRune.Remove(heroID);
				heroRuneString.Remove(heroID);
			}
		}
		
		/// <summary>
		/// Needs three runes of the same type and star, below five stars: three 4-star runes pass
		/// and forge into a 5-star, three 5-star runes fail.
		/// </summary>
		public bool CheckForgeCondition(BaseRune component1, BaseRune component2, BaseRune component3)
		{
			if (component1.type != component2.type || component2.type != component3.type)
			{
				return false;
			}
			if (component1.star != component2.star || component2.star != component3.star)
			{
				return false;
			}
			if (component1.star >= 5)
			{
				return false;
			}
			return true;
		}
		/// <summary>
		/// Does not check the condition itself. The three components leave the inventory, and the
		/// new rune, one star higher at level 0, is returned but not added.
		/// </summary>
		public void ForgeRune(BaseRune component1, BaseRune component2, BaseRune component3, out BaseRune newRune)
		{
			inventory.Remove(component1);
			inventory.Remove(component2);
			inventory.Remove(component3);
			newRune = new BaseRune(component1.type, component1.star + 1, 0);
		}
		public bool CheckEnhanceCondition(BaseRune rune)
		{
			if (rune.level >= 15)
			{
				return false;
			}
			return true;
		}
		/// <summary>
		/// Random.Range with int arguments returns 0 to 99, so a chance of 70 for the next level
		/// succeeds on 70 of 100 rolls. The level cap in CheckEnhanceCondition is not checked here.
		/// </summary>
		public bool EnhanceRune(BaseRune rune)
		{
			float random = Random.Range(0, 100);
			if (random < Singleton<RuneData>.Instance.GetEnhanceChance(rune.level + 1))
			{
				rune.level++;
				return true;
			}
			else
			{
				return false;
			}
		}
		public void CheckSetBonus(int heroID)
		{
		}
		
		/// <summary>
		/// Star ascending with ties by level ascending; the descending and level variants below
		/// mirror this.
		/// </summary>
		public void SortByStarAscending()
		{
			if (isFiltering)
			{
				displayedInventory.Sort(CompareByStar);
			}
			else
			{
				inventory.Sort(CompareByStar);
			}
		}
		public void SortByStarDescending()
		{
			if (isFiltering)
			{
				displayedInventory.Sort(CompareByStarDescending);
			}
			else
			{
				inventory.Sort(CompareByStarDescending);
			}
		}
		public void SortByLevelAscending()
		{
			if (isFiltering)
			{
				displayedInventory.Sort(CompareByLevel);
			}
			else
			{
				inventory.Sort(CompareByLevel);
			}
		}
		public void SortByLevelDescending()
		{
			if (isFiltering)
			{
				displayedInventory.Sort(CompareByLevelDescending);
			}
			else
			{
				inventory.Sort(CompareByLevelDescending);
			}
		}
		/// <summary>
		/// Rebuilds displayedInventory from scratch with the runes of the given type, in inventory
		/// order.
		/// </summary>
		public void FilterByType(RUNE_TYPE type)
		{
			displayedInventory.Clear();
			isFiltering = true;
			for (int i = 0; i < inventory.Count; i++)
			{
				if (inventory[i].type == type)
				{
					displayedInventory.Add(inventory[i]);
				}
			}
		}
		/// <summary>
		/// Only clears the flag; displayedInventory keeps its last contents.
		/// </summary>
		public void RemoveFilter()
		{
			isFiltering = false;
		}
		
		private int CompareByStar(BaseRune a, BaseRune b)
		{
			if (a.star == b.star)
			{
				return a.level.CompareTo(b.level);
			}
			return a.star.CompareTo(b.star);
		}
		private int CompareByStarDescending(BaseRune a, BaseRune b)
		{
			if (a.star == b.star)
			{
				return b.level.CompareTo(a.level);
			}
			return b.star.CompareTo(a.star);
		}
		private int CompareByLevel(BaseRune a, BaseRune b)
		{
			if (a.level == b.level)
			{
				return a.star.CompareTo(b.star);
			}
			return a.level.CompareTo(b.level);
		}
		private int CompareByLevelDescending(BaseRune a, BaseRune b)
		{
			if (a.level == b.level)
			{
				return b.star.CompareTo(a.star);
			}
			return b.level.CompareTo(a.level);
		}
	}
}
