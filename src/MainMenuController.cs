/*
 * Builds the game's static tables at startup. It reads CSV text assets and imported data
 * containers, turns each row into a typed record, stores the lists in BaseData by LocalDataType,
 * and then loads or creates the player's saved data. Init sets the order. Typed tables come first.
 * Then prefabs, maps and images. Then user data and store product ids, and finally upgrades. Later
 * readers depend on earlier ones: upgrade data attaches to hero and tower lists, and the config
 * counts are taken from the finished lists. The private data field is scratch space that each
 * reader overwrites. Localized display names are looked up by key and looked up again when a
 * restore-data event fires.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Data;
using Gameplay;
using IAPTD2;
using LocalData;
using SocialTD2;
using UnityEngine;

/// <summary>
/// Singleton component whose public fields are asset references, presumably assigned in the
/// inspector. Every reader takes its source text, containers or sprites from these fields, so a
/// missing reference makes that reader throw or fall back to an empty list, depending on whether it
/// checks for null.
/// </summary>
public class MainMenuController : SingletonMonoBehaviour<MainMenuController>
{
	/// <summary>
	/// The member order matches the numeric ids 0 to 4 that ReadTowerLocalData writes into each
	/// tower row's id column, and the "0_" to "4_" prefixes used in tower name keys.
	/// </summary>
	public enum TowerType
	{
		Archer,
		Barrack,
		Mage,
		Golem,
		ElfBarrack
	}

	public ReadEnemy enemyData;

	public ReadArcher archerData;

	public ReadBarrack barrackData;

	public ReadMage mageData;

	public ReadGolem golemData;

	public ReadElfBarrack elfBarrackData;

	public ReadSkill skillData;

	public ReadHero heroData;

	public ReadItem itemData;

	public ReadMap mapData;

	public ReadShop shopData;

	public ReadUpgrade upgradeData;

	/// <summary>
	/// Has the same name as the UpgradeUnitData type. In ReadUpgradeLocalData, the null check
	/// refers to this field, while the new expressions and the list's element type refer to the
	/// class.
	/// </summary>
	public ReadData UpgradeUnitData;

	public ReadOther otherData;

	public ReadSocial socialData;

	public ReadFile fileData;

	public ReadData QuestData;

	public ReadData AchievementQuestData;

	/// <summary>
	/// ReadRuneLocalData reads entries 0 to 3 by position: prices, rune items, summon entries and
	/// enhance data. At least four entries are needed.
	/// </summary>
	public ReadDatas RuneDatas;

	/// <summary>
	/// Only the reward-video table is read from here, and the reader stores an empty list when this
	/// reference is null.
	/// </summary>
	public ReadAllData AllData;

	public ReadAllAsset AllAssets;

	public ReadAllColor AllColor;

	/// <summary>
	/// Scratch holder for the rows of the sheet currently being parsed. Each reader replaces it, so
	/// it holds only the last sheet read and is not meant to be relied on between calls.
	/// </summary>
	private List<Dictionary<string, string>> data;

	private void Start()
	{
		// Removing the handler before adding it keeps a single subscription even if the same
		// handler was already registered. Otherwise each restore event would re-run the name
		// lookups more than once.
		EventManager.OnRestoreData -= HandleOnLanguageChange;
		EventManager.OnRestoreData += HandleOnLanguageChange;
	}

	private void OnDestroy()
	{
		// Unsubscribes so the static event holds no handler for this destroyed component.
		EventManager.OnRestoreData -= HandleOnLanguageChange;
	}

	/// <summary>
	/// Wired to the restore-data event. Its only job is to rebuild the localized names of records
	/// that are already loaded.
	/// </summary>
	private void HandleOnLanguageChange()
	{
		RefreshLocalize();
	}

	[ContextMenu("Set all file")]
	private void SetAllFile()
	{
		// Scans the Parameters folder under the project's data path, including subfolders, and
		// records each file as its parent folder plus its file name. For example, a path ending in
		// "Parameters\Enemy\enemy.csv" is stored as folder "Enemy" and file "enemy.csv". A file
		// sitting directly in Parameters gets "Parameters" as its folder.
		string[] files = Directory.GetFiles(Application.dataPath + "\\Parameters\\", "*.csv", SearchOption.AllDirectories);
		// The list is cleared once, before the CSV pass. The JSON pass then appends to it, so the
		// result holds both kinds with CSV files first.
		fileData.files.Clear();
		if (files != null)
		{
			foreach (string path in files)
			{
				string[] parts = path.Split('\\');
				string fileName = parts[parts.Length - 1];
				string folder = parts[parts.Length - 2];
				fileData.files.Add(new ReadFile.FilePath(folder, fileName));
			}
		}
		files = Directory.GetFiles(Application.dataPath + "\\Parameters\\", "*.json", SearchOption.AllDirectories);
		if (files != null)
		{
			foreach (string path in files)
			{
				string[] parts = path.Split('\\');
				string fileName = parts[parts.Length - 1];
				string folder = parts[parts.Length - 2];
				fileData.files.Add(new ReadFile.FilePath(folder, fileName));
			}
		}
	}

	/// <summary>
	/// The order matters. ReadLocalData must run before AddProductsId, because product ids come
	/// from the shop lists it stores. ReadUpgradeData and ApplyUpgrade come after the tower, hero
	/// and user data they act on. RefreshData runs last, over the finished state.
	/// </summary>
	public void Init()
	{
		ReadLocalData();
		ReadTowerData();
		ReadMapData();
		ReadImageData();
		ReadUserData();
		AddProductsId();
		ReadUpgradeData();
		UpgradeManager.Instance.ApplyUpgrade();
		BaseUser.Instance.RefreshData();
	}

	private void AddProductsId()
	{
		// Clearing consumables first keeps a repeated Init from registering the same gem and
		// bundle ids twice.
		IAPManager.Instance.ClearConsumableProductIDs();
		// Gem rows were stored as ShopGemItemData, and here they are read back through their
		// ShopItemData base type.
		IAPManager.Instance.AddProductIDs(BaseData.Instance.GetAllLocalData<ShopItemData>(LocalDataType.ShopGem));
		IAPManager.Instance.AddProductIDs(BaseData.Instance.GetAllLocalData<SaleBundleItemData>(LocalDataType.ShopSaleBundle));
	}

	private void ReadLocalData()
	{
		ReadTowerLocalData();
		ReadEnemyLocalData();
		ReadPowerItemLocalData();
		ReadHeroLocalData();
		ReadUpgradeLocalData();
		ReadShopLocalData();
		ReadQuestLocalData();
		ReadMapLocalData();
		ReadSocialLocalData();
		ReadRewardVideoData();
		ReadRuneLocalData();
		ReadColorLocalData();
		ReadConfigLocalData();
	}

	private void ReadColorLocalData()
	{
		BaseData.Instance.SetColor(AllColor.SalebundleColor, ColorType.Salebundle);
	}

	/// <summary>
	/// Each of the first four sheets is parsed after three columns are overwritten. The id becomes
	/// the fixed tower kind. The level becomes the row index, clamped to the build-level cap. Row 4
	/// also gets branch 1. With a cap of 3, rows 0 to 5 get levels 0,1,2,3,3,3, and only row 4 is
	/// marked as a branch. The elf sheet only has its id overwritten, so its level and branch come
	/// from the sheet itself.
	/// </summary>
	private void ReadTowerLocalData()
	{
		BaseData instance = BaseData.Instance;
		data = CSVReader.Read(archerData.data);
		int towerMaxLevelBuild = Singleton<BaseData>.Instance.config.TowerMaxLevelBuild;
		List<ArcherTowerData> archerList = new List<ArcherTowerData>();
		for (int i = 0; i < data.Count; i++)
		{
			ArcherTowerData archerTowerData = new ArcherTowerData();
			// The row dictionary is changed before ParseData, so the parsed record sees the forced
			// id and level and not the values in the sheet.
			data[i]["id"] = 0.ToString();
			data[i]["level"] = Mathf.Clamp(i, 0, towerMaxLevelBuild).ToString();
			if (i == 4)
			{
				data[i]["branch"] = 1.ToString();
			}
			archerTowerData.ParseData(data[i]);
			// The name key combines the kind prefix and the row index. For example, archer row 2
			// looks up "gameplay/tower_name_0_2".
			ReadTowerNameLocalize(archerTowerData, "0_", i);
			archerList.Add(archerTowerData);
		}
		instance.SetLocalData(archerList, LocalDataType.Archer);
		data = CSVReader.Read(barrackData.data);
		List<BarrackTowerData> barrackList = new List<BarrackTowerData>();
		for (int i = 0; i < data.Count; i++)
		{
			BarrackTowerData barrackTowerData = new BarrackTowerData();
			data[i]["id"] = 1.ToString();
			data[i]["level"] = Mathf.Clamp(i, 0, towerMaxLevelBuild).ToString();
			if (i == 4)
			{
				data[i]["branch"] = 1.ToString();
			}
			barrackTowerData.ParseData(data[i]);
			ReadTowerNameLocalize(barrackTowerData, "1_", i);
			barrackList.Add(barrackTowerData);
		}
		instance.SetLocalData(barrackList, LocalDataType.Barrack);
		data = CSVReader.Read(mageData.data);
		List<MageTowerData> mageList = new List<MageTowerData>();
		for (int i = 0; i < data.Count; i++)
		{
			MageTowerData mageTowerData = new MageTowerData();
			data[i]["id"] = 2.ToString();
			data[i]["level"] = Mathf.Clamp(i, 0, towerMaxLevelBuild).ToString();
			if (i == 4)
			{
				data[i]["branch"] = 1.ToString();
			}
			mageTowerData.ParseData(data[i]);
			ReadTowerNameLocalize(mageTowerData, "2_", i);
			mageList.Add(mageTowerData);
		}
		instance.SetLocalData(mageList, LocalDataType.Mage);
		data = CSVReader.Read(golemData.data);
		List<GolemTowerData> golemList = new List<GolemTowerData>();
		for (int i = 0; i < data.Count; i++)
		{
			GolemTowerData golemTowerData = new GolemTowerData();
			data[i]["id"] = 3.ToString();
			data[i]["level"] = Mathf.Clamp(i, 0, towerMaxLevelBuild).ToString();
			if (i == 4)
			{
				data[i]["branch"] = 1.ToString();
			}
			golemTowerData.ParseData(data[i]);
			ReadTowerNameLocalize(golemTowerData, "3_", i);
			golemList.Add(golemTowerData);
		}
		instance.SetLocalData(golemList, LocalDataType.Golem);
		data = CSVReader.Read(elfBarrackData.data);
		List<ElfSentinelTowerData> elfBarrackList = new List<ElfSentinelTowerData>();
		for (int i = 0; i < data.Count; i++)
		{
			ElfSentinelTowerData elfSentinelTowerData = new ElfSentinelTowerData();
			data[i]["id"] = 4.ToString();
			elfSentinelTowerData.ParseData(data[i]);
			ReadTowerNameLocalize(elfSentinelTowerData, "4_", i);
			elfBarrackList.Add(elfSentinelTowerData);
		}
		instance.SetLocalData(elfBarrackList, LocalDataType.ElfBarrack);
		// Tower skill assets are read at the end of tower loading. Each one parses its own data
		// and caches its price.
		ReadTowerSkillData();
	}

	private void ReadEnemyLocalData()
	{
		BaseData instance = BaseData.Instance;
		data = CSVReader.Read(enemyData.data);
		// Normal and hard sheets must be row-aligned, so row i of each describes the same enemy.
		List<Dictionary<string, string>> hardRows = CSVReader.Read(enemyData.data_hard);
		List<BaseEnemyData> normalEnemyList = new List<BaseEnemyData>();
		List<BaseEnemyData> hardEnemyList = new List<BaseEnemyData>();
		// If the counts differ, the method returns before storing either list. EnemyNormal and
		// EnemyHard are then left without lists from this call.
		if (data.Count != hardRows.Count)
		{
			Log.Error("[ReadEnemy] Error data hard and normal count");
			return;
		}
		for (int i = 0; i < data.Count; i++)
		{
			BaseEnemyData normalEnemyData = new BaseEnemyData();
			normalEnemyData.ParseData(data[i]);
			BaseEnemyData hardEnemyData = new BaseEnemyData();
			hardEnemyData.ParseData(hardRows[i]);
			List<SkillAllLevelData> skills = null;
			// Looks for up to four skill containers per enemy, named "enemy{i}_skill{j}". Gaps are
			// allowed. If only "enemy2_skill0" and "enemy2_skill3" exist, enemy 2 gets two skills
			// in that order. An enemy with no containers gets a null skill list, not an empty one.
			for (int j = 0; j < 4; j++)
			{
				ImportedDataContainer container = ImportData.GetContainer("enemy" + i + "_skill" + j);
				if (container != null)
				{
					if (skills == null)
					{
						skills = new List<SkillAllLevelData>();
					}
					SkillAllLevelData skillAllLevelData = new SkillAllLevelData();
					skillAllLevelData.ParseData(container);
					skills.Add(skillAllLevelData);
				}
			}
			// Both difficulty records receive the same skill list instance.
			normalEnemyData.SetSkills(skills);
			hardEnemyData.SetSkills(skills);
			// Both records get the same name key. For example, index 2 looks up
			// "gameplay/enemy_name2", with no separator before the number.
			ReadEnemyNameLocalize(normalEnemyData, i);
			ReadEnemyNameLocalize(hardEnemyData, i);
			normalEnemyList.Add(normalEnemyData);
			hardEnemyList.Add(hardEnemyData);
		}
		instance.SetLocalData(normalEnemyList, LocalDataType.EnemyNormal);
		instance.SetLocalData(hardEnemyList, LocalDataType.EnemyHard);
	}

	private void ReadPowerItemLocalData()
	{
		data = CSVReader.Read(itemData.data);
		List<ItemBaseItemData> itemList = new List<ItemBaseItemData>();
		for (int i = 0; i < data.Count; i++)
		{
			ItemBaseItemData itemBaseItemData = null;
			// The row position decides the item subclass: rows 0 to 3 become meteor, frozen,
			// healing ward and Galio items. Any later row becomes a plain ItemBaseItemData whose
			// sheet values are not parsed. It is still added, so list index i matches sheet row i
			// and name key "shop/item_name{i}".
			switch (i)
			{
			case 0:
				itemBaseItemData = new MeteorItemData();
				break;
			case 1:
				itemBaseItemData = new FrozenItemData();
				break;
			case 2:
				itemBaseItemData = new HealingWardItemData();
				break;
			case 3:
				itemBaseItemData = new GalioItemData();
				break;
			}
			if (itemBaseItemData != null)
			{
				itemBaseItemData.ParseData(data[i]);
			}
			else
			{
				itemBaseItemData = new ItemBaseItemData();
			}
			ReadPowerNameLocalize(itemBaseItemData, i);
			itemList.Add(itemBaseItemData);
		}
		BaseData.Instance.SetLocalData(itemList, LocalDataType.Item);
	}

	private void ReadUpgradeLocalData()
	{
		// These lists must already be stored by ReadTowerLocalData and ReadHeroLocalData. If a
		// list is missing, its attach loop below is skipped.
		List<BaseHeroData> heroList = BaseData.Instance.GetAllLocalData<BaseHeroData>(LocalDataType.Hero);
		List<ArcherTowerData> archerList = BaseData.Instance.GetAllLocalData<ArcherTowerData>(LocalDataType.Archer);
		List<BarrackTowerData> barrackList = BaseData.Instance.GetAllLocalData<BarrackTowerData>(LocalDataType.Barrack);
		List<MageTowerData> mageList = BaseData.Instance.GetAllLocalData<MageTowerData>(LocalDataType.Mage);
		List<GolemTowerData> golemList = BaseData.Instance.GetAllLocalData<GolemTowerData>(LocalDataType.Golem);
		List<ElfSentinelTowerData> elfBarrackList = BaseData.Instance.GetAllLocalData<ElfSentinelTowerData>(LocalDataType.ElfBarrack);
		data = CSVReader.Read(upgradeData.dataUpgrade);
		List<UpgradeItemData> upgradeStarList = new List<UpgradeItemData>();
		for (int i = 0; i < data.Count; i++)
		{
			UpgradeItemData upgradeItemData = new UpgradeItemData();
			// Row i is assigned the UpgradeType whose numeric value is i, so the sheet's row order
			// must follow that enum.
			upgradeItemData.ParseData(data[i], (UpgradeType)i);
			upgradeStarList.Add(upgradeItemData);
		}
		BaseData.Instance.SetLocalData(upgradeStarList, LocalDataType.UpgradeStar);
		List<UpgradeUnitData> upgradeUnitList = new List<UpgradeUnitData>();
		if (UpgradeUnitData != null)
		{
			data = CSVReader.Read(UpgradeUnitData.data);
			// Every unit upgrade parses row 0 of the sheet; only the subclass differs by i. Slots
			// from 5 up to MaxNumberUpgrade-1 get an empty UpgradeUnitData so the list length
			// always equals MaxNumberUpgrade.
			for (int i = 0; i < BaseData.Instance.configUpgrade.MaxNumberUpgrade; i++)
			{
				UpgradeUnitData upgradeUnitData = null;
				if (i == 0)
				{
					upgradeUnitData = new UpgradeArcherTowerData();
					// Every branch parses row 0, so an empty sheet makes this index throw whenever
					// MaxNumberUpgrade is above zero.
					upgradeUnitData.ParseData(data[0]);
					if (archerList != null)
					{
						for (int j = 0; j < archerList.Count; j++)
						{
							archerList[j].SetUpgradeUnitData(upgradeUnitData);
						}
					}
					if (elfBarrackList != null)
					{
						for (int j = 0; j < elfBarrackList.Count; j++)
						{
							// Elf sentinel towers take both the archer upgrade (here) and the
							// barrack upgrade (branch 1). The as casts succeed because each object
							// was created as that subclass.
							elfBarrackList[j].SetUpgradeArcherData(upgradeUnitData as UpgradeArcherTowerData);
						}
					}
				}
				else if (i == 1)
				{
					upgradeUnitData = new UpgradeBarrackTowerData();
					upgradeUnitData.ParseData(data[0]);
					if (barrackList != null)
					{
						for (int j = 0; j < barrackList.Count; j++)
						{
							barrackList[j].SetUpgradeUnitData(upgradeUnitData);
						}
					}
					if (elfBarrackList != null)
					{
						for (int j = 0; j < elfBarrackList.Count; j++)
						{
							elfBarrackList[j].SetUpgradeBarrackData(upgradeUnitData as UpgradeBarrackTowerData);
						}
					}
				}
				else if (i == 2)
				{
					upgradeUnitData = new UpgradeMageTowerData();
					upgradeUnitData.ParseData(data[0]);
					if (mageList != null)
					{
						for (int j = 0; j < mageList.Count; j++)
						{
							mageList[j].SetUpgradeUnitData(upgradeUnitData);
						}
					}
				}
				else if (i == 3)
				{
					upgradeUnitData = new UpgradeGolemTowerData();
					upgradeUnitData.ParseData(data[0]);
					if (golemList != null)
					{
						for (int j = 0; j < golemList.Count; j++)
						{
							golemList[j].SetUpgradeUnitData(upgradeUnitData);
						}
					}
				}
				else if (i == 4)
				{
					upgradeUnitData = new UpgradeBaseHeroData();
					upgradeUnitData.ParseData(data[0]);
					if (heroList != null)
					{
						for (int j = 0; j < heroList.Count; j++)
						{
							heroList[j].SetUpgradeUnitData(upgradeUnitData);
						}
					}
				}
				if (upgradeUnitData == null)
				{
					upgradeUnitData = new UpgradeUnitData();
				}
				upgradeUnitList.Add(upgradeUnitData);
			}
		}
		BaseData.Instance.SetLocalData(upgradeUnitList, LocalDataType.UpgradeUnit);
	}

	private void ReadHeroLocalData()
	{
		List<BaseHeroData> heroList = new List<BaseHeroData>();
		// With no hero assets, the method returns without storing a Hero list.
		// ReadUpgradeLocalData's null check then skips the hero attach loop.
		if (heroData.heroDatas == null)
		{
			return;
		}
		for (int i = 0; i < heroData.heroDatas.Length; i++)
		{
			// Each hero's containers are found by its asset name: the name alone for base stats,
			// "_upgrade" for per-level data, and "_skill0" up to MaxSkillHero-1 for skills.
			// Missing skill containers are skipped, so a hero can have an empty skill list.
			ImportedDataContainer container = ImportData.GetContainer(heroData.heroDatas[i].name);
			BaseHeroData baseHeroData = new BaseHeroData();
			baseHeroData.ParseData(container);
			ImportedDataContainer upgradeContainer = ImportData.GetContainer(heroData.heroDatas[i].name + "_upgrade");
			BaseHeroData upgradeLevelData = new BaseHeroData();
			upgradeLevelData.ParseData(upgradeContainer);
			List<SkillAllLevelData> skills = new List<SkillAllLevelData>();
			for (int j = 0; j < BaseData.Instance.configHero.MaxSkillHero; j++)
			{
				ImportedDataContainer skillContainer = ImportData.GetContainer(heroData.heroDatas[i].name + "_skill" + j);
				if (skillContainer != null)
				{
					SkillAllLevelData skillAllLevelData = new SkillAllLevelData();
					skillAllLevelData.ParseData(skillContainer);
					skills.Add(skillAllLevelData);
				}
			}
			baseHeroData.SetUpgradeLevelData(upgradeLevelData);
			baseHeroData.SetSkillsData(skills);
			// The name key uses the parsed hero Id, not the loop index, so asset order does not
			// affect which name a hero gets.
			ReadHeroNameLocalize(baseHeroData, baseHeroData.Id);
			heroList.Add(baseHeroData);
		}
		BaseData.Instance.SetLocalData(heroList, LocalDataType.Hero);
	}

	private void ReadShopLocalData()
	{
		BaseData instance = BaseData.Instance;
		data = CSVReader.Read(shopData.dataGem);
		List<ShopGemItemData> gemList = new List<ShopGemItemData>();
		for (int i = 0; i < data.Count; i++)
		{
			// Gem entries are built by their row constructor, while the other shop sheets use
			// ParseData.
			ShopGemItemData shopGemItemData = new ShopGemItemData(data[i]);
			shopGemItemData.SetItemType(ItemType.Gem);
			gemList.Add(shopGemItemData);
		}
		instance.SetLocalData(gemList, LocalDataType.ShopGem);
		List<ShopItemData> powerItemList = new List<ShopItemData>();
		data = CSVReader.Read(shopData.dataPower);
		for (int i = 0; i < data.Count; i++)
		{
			ShopItemData shopItemData = new ShopItemData();
			shopItemData.ParseData(data[i]);
			shopItemData.SetItemType(ItemType.Power);
			powerItemList.Add(shopItemData);
		}
		instance.SetLocalData(powerItemList, LocalDataType.ShopItem);
		List<SaleBundleItemData> saleBundleList = new List<SaleBundleItemData>();
		data = CSVReader.Read(shopData.dataSaleBundle);
		for (int i = 0; i < data.Count; i++)
		{
			// Sale-bundle rows are grouped by their item_id column. Rows without that column are
			// ignored, and a value that is not an integer makes int.Parse throw.
			if (!data[i].ContainsKey("item_id"))
			{
				continue;
			}
			int bundleId = int.Parse(data[i]["item_id"]);
			// A new bundle is opened when an id reaches the current count. With ids 0,0,1,1,1,
			// bundle 0 gets two items and bundle 1 gets three. With ids 0 then 2, the row with id
			// 2 opens a bundle at index 1. That row is not attached, because 2 is not below the
			// new count of 2.
			if (bundleId >= saleBundleList.Count)
			{
				SaleBundleItemData saleBundleItemData = new SaleBundleItemData();
				saleBundleItemData.ClearData();
				saleBundleItemData.SetItemType(ItemType.SaleBundle);
				saleBundleItemData.SetSalebundleId(bundleId);
				saleBundleList.Add(saleBundleItemData);
			}
			ShopItemData bundleItemData = new ShopItemData();
			bundleItemData.ParseData(data[i]);
			if (bundleId < saleBundleList.Count)
			{
				saleBundleList[bundleId].AddData(bundleItemData);
			}
		}
		// Prices are computed only after every row is grouped, so each bundle totals all of its
		// items.
		for (int i = 0; i < saleBundleList.Count; i++)
		{
			saleBundleList[i].UpdatePrice();
		}
		instance.SetLocalData(saleBundleList, LocalDataType.ShopSaleBundle);
		data = CSVReader.Read(shopData.dataExpHero);
		List<ShopItemData> expHeroList = new List<ShopItemData>();
		for (int i = 0; i < data.Count; i++)
		{
			ShopItemData expHeroItemData = new ShopItemData();
			expHeroItemData.ParseData(data[i]);
			expHeroItemData.SetItemType(ItemType.UpLevelHero);
			expHeroList.Add(expHeroItemData);
		}
		instance.SetLocalData(expHeroList, LocalDataType.ShopExpHero);
		data = CSVReader.Read(shopData.dataUnlockHero);
		List<ShopItemData> unlockHeroList = new List<ShopItemData>();
		for (int i = 0; i < data.Count; i++)
		{
			ShopItemData unlockHeroItemData = new ShopItemData();
			unlockHeroItemData.ParseData(data[i]);
			unlockHeroItemData.SetItemType(ItemType.UnlockHero);
			unlockHeroList.Add(unlockHeroItemData);
		}
		instance.SetLocalData(unlockHeroList, LocalDataType.ShopUnlockHero);
	}

	private void ReadMapLocalData()
	{
		// Only the number of map assets matters here. One unparsed record is added per map, and
		// ReadConfigLocalData later counts them as the map total.
		List<MapItemData> mapList = new List<MapItemData>();
		if (mapData.mapDatas != null)
		{
			for (int i = 0; i < mapData.mapDatas.Length; i++)
			{
				MapItemData item = new MapItemData();
				mapList.Add(item);
			}
		}
		BaseData.Instance.SetLocalData(mapList, LocalDataType.Map);
	}

	private void ReadQuestLocalData()
	{
		List<QuestItemData> questList = new List<QuestItemData>();
		// A missing quest or achievement source still stores an empty list, so those data types
		// always have a list after this call.
		if (QuestData != null)
		{
			TextAsset questAsset = QuestData.data;
			this.data = CSVReader.Read(questAsset);
			for (int i = 0; i < this.data.Count; i++)
			{
				QuestItemData questItemData = new QuestItemData();
				questItemData.ParseData(this.data[i]);
				questList.Add(questItemData);
			}
		}
		BaseData.Instance.SetLocalData(questList, LocalDataType.QuestNormal);
		List<QuestItemData> achievementList = new List<QuestItemData>();
		if (AchievementQuestData != null)
		{
			TextAsset achievementAsset = AchievementQuestData.data;
			data = CSVReader.Read(achievementAsset);
			for (int i = 0; i < data.Count; i++)
			{
				QuestItemData achievementItemData = new QuestItemData();
				achievementItemData.ParseData(data[i]);
				achievementList.Add(achievementItemData);
			}
		}
		BaseData.Instance.SetLocalData(achievementList, LocalDataType.QuestAchievement);
	}

	private void ReadSocialLocalData()
	{
		data = CSVReader.Read(socialData.fbData);
		List<FBItemData> facebookList = new List<FBItemData>();
		for (int i = 0; i < data.Count; i++)
		{
			FBItemData fBItemData = new FBItemData();
			fBItemData.ParseData(data[i]);
			facebookList.Add(fBItemData);
		}
		BaseData.Instance.SetLocalData(facebookList, LocalDataType.Facebook);
		data = CSVReader.Read(socialData.daily_gift_data);
		List<DailyGiftLocalData> dailyGiftList = new List<DailyGiftLocalData>();
		for (int i = 0; i < data.Count; i++)
		{
			DailyGiftLocalData dailyGiftLocalData = new DailyGiftLocalData();
			dailyGiftLocalData.ParseData(data[i]);
			dailyGiftList.Add(dailyGiftLocalData);
		}
		BaseData.Instance.SetLocalData(dailyGiftList, LocalDataType.DailyGift);
	}

	private void ReadRewardVideoData()
	{
		List<RewardVideoData> rewardVideoList = new List<RewardVideoData>();
		if (AllData != null)
		{
			data = CSVReader.Read(AllData.adsRewardVideoData);
			for (int i = 0; i < data.Count; i++)
			{
				RewardVideoData rewardVideoData = new RewardVideoData();
				rewardVideoData.ParseData(data[i]);
				rewardVideoList.Add(rewardVideoData);
			}
		}
		BaseData.Instance.SetLocalData(rewardVideoList, LocalDataType.AdsRewardVideo);
	}

	private void ReadConfigLocalData()
	{
		BaseData instance = BaseData.Instance;
		// The caps are taken from the sizes of the stored lists, which is why this runs after
		// every other local reader. The tower cap adds four kinds and leaves out elf sentinels.
		// Four sheets of six rows give 24.
		instance.configHero.MaxNumberHero = instance.GetNumberFromMap(LocalDataType.Hero);
		instance.configItem.MaxNumberItem = instance.GetNumberFromMap(LocalDataType.Item);
		instance.configMap.MaxNumberMap = instance.GetNumberFromMap(LocalDataType.Map);
		instance.configGuide.MaxNumberEnemy = instance.GetNumberFromMap(LocalDataType.EnemyNormal);
		instance.configGuide.MaxNumberTower = instance.GetNumberFromMap(LocalDataType.Archer) + instance.GetNumberFromMap(LocalDataType.Barrack) + instance.GetNumberFromMap(LocalDataType.Mage) + instance.GetNumberFromMap(LocalDataType.Golem);
		instance.configQuest.MaxNumberQuest = instance.GetNumberFromMap(LocalDataType.QuestNormal);
		// With no tournament assets, the tournament cap keeps whatever value it had before.
		if (mapData.tournaments != null)
		{
			instance.configData.TournamentMaxNumberMap = mapData.tournaments.Length;
		}
	}

	public void UpdateLanguage()
	{
		// The saved language index defaults to 0 and is forced back to 0 when multi-language is
		// turned off in LockScene.
		int language = PlayerPrefs.GetInt(ConstantKey.LANGUAGE_LOCAL, 0);
		if (!LockScene.Instance.SetMultiLanguage)
		{
			language = 0;
		}
		BaseUser.Instance.SettingData.OnLanguage = language;
	}

	public void ReadTowerSkillData()
	{
		if (skillData.skills != null)
		{
			for (int i = 0; i < skillData.skills.Length; i++)
			{
				skillData.skills[i].ReadSkillData();
				skillData.skills[i].ReadPriceCached(skillData.skills[i].price);
			}
		}
	}

	private void ReadMapData()
	{
		// ClearMap is called before appending, so a repeated Init builds the lists from the
		// current assets and does not append them a second time.
		BaseData.Instance.ClearMap();
		if (mapData.mapDatas != null)
		{
			for (int i = 0; i < mapData.mapDatas.Length; i++)
			{
				BaseData.Instance.map_data.Add(mapData.mapDatas[i]);
			}
		}
		if (mapData.tournaments != null)
		{
			for (int i = 0; i < mapData.tournaments.Length; i++)
			{
				BaseData.Instance.tournament_map_data.Add(mapData.tournaments[i]);
			}
		}
	}

	private void ReadImageData()
	{
		// The image table is cleared and then filled with one sprite set per ImageType from the
		// shop and other-data assets.
		BaseData.Instance.ClearImage();
		BaseData.Instance.SetImage(shopData.listSpriteGem, ImageType.GemShop);
		BaseData.Instance.SetImage(shopData.listSpritePower, ImageType.PowerItem);
		BaseData.Instance.SetImage(shopData.listSpriteSaleBundle, ImageType.SaleBundle);
		BaseData.Instance.SetImage(otherData.SpriteGemGame, ImageType.Gem);
		BaseData.Instance.SetImage(otherData.QuestSprites, ImageType.QuestIcon);
		BaseData.Instance.SetImage(otherData.EloSprite, ImageType.TournamentElo);
		BaseData.Instance.SetImage(otherData.RewardVideoSprite, ImageType.RewardVideo);
	}

	private void ReadUserData()
	{
		BaseUser.Instance.LoadData();
		// A returning user's loaded data is saved right away. A new user's data is only decided
		// and saved inside the cloud callback.
		if (BaseUser.Instance.CheckNewUser())
		{
			Log.Info("[User] NEW USER LOGIN ***************************");
			SSSceneManager.Instance.ShowLoading(0f, 10f, isAutoHide: true, null, 0.5f);
			// If LoadFromCloud answers asynchronously, Init's later steps run before this
			// delegate, using whatever state LoadData left.
			SocialManager.Instance.Logins.LoadFromCloud(delegate(bool result)
			{
				SSSceneManager.Instance.HideLoading(false);
				string dataCloud = SocialManager.Instance.Logins.GetDataCloud();
				UserInfo userInfoData = BaseUser.Instance.UserInfoData;
				// On success, a non-empty cloud save replaces local data. An empty one only
				// records the login id and provider. Either way the token id is written to
				// PlayerPrefs. On failure, InitData resets the user to defaults. Every path ends
				// with SaveData.
				if (result)
				{
					if (!string.IsNullOrEmpty(dataCloud))
					{
						BaseUser.Instance.SetDataFromCloud(dataCloud);
					}
					else
					{
						userInfoData.token_id = SocialManager.Instance.Logins.GetUserID();
						userInfoData.auth_provider = SocialManager.Instance.Logins.AuthProvider;
					}
					PlayerPrefs.SetString("login_accout_data", userInfoData.token_id);
				}
				else
				{
					BaseUser.Instance.InitData();
				}
				BaseUser.Instance.SaveData();
			});
		}
		else
		{
			BaseUser.Instance.SaveData();
		}
	}

	public void ReadTowerData()
	{
		// Prefab lists for each tower kind come from the tower asset. If that asset is null, no
		// prefab data is set.
		if (AllAssets.tower != null)
		{
			BaseData instance = BaseData.Instance;
			instance.SetData(AllAssets.tower.GetAllPrefabArcher(), PrefabDataType.Archer);
			instance.SetData(AllAssets.tower.GetAllPrefabBarrack(), PrefabDataType.Barrack);
			instance.SetData(AllAssets.tower.GetAllPrefabMage(), PrefabDataType.Mage);
			instance.SetData(AllAssets.tower.GetallPrefabGolem(), PrefabDataType.Golem);
			instance.SetData(AllAssets.tower.GetAllElfSentinePrefab(), PrefabDataType.ElfBarrack);
		}
	}

	public void ReadEnemyData(EnemyType enemyType)
	{
	}

	private void ReadPowerItemData()
	{
	}

	public void ReadUpgradeData()
	{
		UpgradeManager.Instance.ReadUpgradeData();
	}

	public void ReadHeroData()
	{
	}

	private void ReadRuneLocalData()
	{
		// Price and enhance tables are read before the rune sheet because every rune item is given
		// both full lists when it is created.
		List<Dictionary<string, string>> priceRows = CSVReader.Read(SingletonMonoBehaviour<MainMenuController>.Instance.RuneDatas.datas[0]);
		List<RunePrice> priceList = new List<RunePrice>();
		for (int i = 0; i < priceRows.Count; i++)
		{
			priceList.Add(new RunePrice(priceRows[i]));
		}
		List<Dictionary<string, string>> enhanceRows = CSVReader.Read(SingletonMonoBehaviour<MainMenuController>.Instance.RuneDatas.datas[3]);
		List<RuneEnhanceItemData> enhanceList = new List<RuneEnhanceItemData>();
		for (int i = 0; i < enhanceRows.Count; i++)
		{
			enhanceList.Add(new RuneEnhanceItemData(enhanceRows[i]));
		}
		List<Dictionary<string, string>> runeRows = CSVReader.Read(SingletonMonoBehaviour<MainMenuController>.Instance.RuneDatas.datas[1]);
		List<RuneItemData> runeList = new List<RuneItemData>();
		for (int i = 0; i < runeRows.Count; i++)
		{
			RuneItemData runeItemData = new RuneItemData(runeRows[i]);
			runeItemData.SetRuneCompose(priceList);
			runeItemData.SetRuneEnhance(enhanceList);
			ReadRuneNameLocalize(runeItemData, i);
			runeList.Add(runeItemData);
		}
		BaseData.Instance.SetLocalData(runeList, LocalDataType.RuneItem);
		// Summon entries stand apart from the rune items and are stored as their own list.
		List<Dictionary<string, string>> summonRows = CSVReader.Read(SingletonMonoBehaviour<MainMenuController>.Instance.RuneDatas.datas[2]);
		List<RuneSummomItemData> summonList = new List<RuneSummomItemData>();
		for (int i = 0; i < summonRows.Count; i++)
		{
			summonList.Add(new RuneSummomItemData(summonRows[i]));
		}
		BaseData.Instance.SetLocalData(summonList, LocalDataType.RuneSummon);
	}

	private void ReadRuneNameLocalize(RuneItemData data, int index)
	{
		if (data != null)
		{
			// The key uses the sheet row index. For example, row 3 looks up "worldmap/runename_3".
			// A null record is skipped.
			data.MyName = GlobalFunction.GetText("worldmap/runename_" + index);
		}
	}

	private void ReadTowerNameLocalize(BaseTowerData data, string id, int index)
	{
		if (data != null)
		{
			// The prefix and index are joined without a separator. For example, id "2_" with index
			// 3 gives "gameplay/tower_name_2_3".
			data.MyName = GlobalFunction.GetText("gameplay/tower_name_" + id + index);
		}
	}

	private void ReadEnemyNameLocalize(BaseEnemyData data, int index)
	{
		if (data != null)
		{
			data.MyName = GlobalFunction.GetText("gameplay/enemy_name" + index);
		}
	}

	private void ReadPowerNameLocalize(BaseItemData data, int index)
	{
		if (data != null)
		{
			data.MyName = GlobalFunction.GetText("shop/item_name" + index);
		}
	}

	private void ReadHeroNameLocalize(BaseHeroData data, int index)
	{
		if (data != null)
		{
			data.MyName = GlobalFunction.GetText("gameplay/hero_name" + index);
		}
	}

	/// <summary>
	/// Rebuilds names from list positions. This matches the load-time keys because each list was
	/// stored in sheet-row order. Tower kinds and items whose list is missing are skipped.
	/// </summary>
	private void RefreshLocalize()
	{
		List<ArcherTowerData> archerList = BaseData.Instance.GetAllLocalData<ArcherTowerData>(LocalDataType.Archer);
		List<BarrackTowerData> barrackList = BaseData.Instance.GetAllLocalData<BarrackTowerData>(LocalDataType.Barrack);
		List<MageTowerData> mageList = BaseData.Instance.GetAllLocalData<MageTowerData>(LocalDataType.Mage);
		List<GolemTowerData> golemList = BaseData.Instance.GetAllLocalData<GolemTowerData>(LocalDataType.Golem);
		List<ElfSentinelTowerData> elfBarrackList = BaseData.Instance.GetAllLocalData<ElfSentinelTowerData>(LocalDataType.ElfBarrack);
		if (archerList != null)
		{
			for (int i = 0; i < archerList.Count; i++)
			{
				ReadTowerNameLocalize(archerList[i], "0_", i);
			}
		}
		if (barrackList != null)
		{
			for (int i = 0; i < barrackList.Count; i++)
			{
				ReadTowerNameLocalize(barrackList[i], "1_", i);
			}
		}
		if (mageList != null)
		{
			for (int i = 0; i < mageList.Count; i++)
			{
				ReadTowerNameLocalize(mageList[i], "2_", i);
			}
		}
		if (golemList != null)
		{
			for (int i = 0; i < golemList.Count; i++)
			{
				ReadTowerNameLocalize(golemList[i], "3_", i);
			}
		}
		if (elfBarrackList != null)
		{
			for (int i = 0; i < elfBarrackList.Count; i++)
			{
				ReadTowerNameLocalize(elfBarrackList[i], "4_", i);
			}
		}
		List<BaseEnemyData> normalEnemyList = BaseData.Instance.GetAllLocalData<BaseEnemyData>(LocalDataType.EnemyNormal);
		List<BaseEnemyData> hardEnemyList = BaseData.Instance.GetAllLocalData<BaseEnemyData>(LocalDataType.EnemyHard);
		// Enemies are renamed only when both lists exist and have equal length, which matches the
		// row-alignment rule used when they were loaded.
		if (normalEnemyList != null && hardEnemyList != null && normalEnemyList.Count == hardEnemyList.Count)
		{
			for (int i = 0; i < normalEnemyList.Count; i++)
			{
				ReadEnemyNameLocalize(normalEnemyList[i], i);
				ReadEnemyNameLocalize(hardEnemyList[i], i);
			}
		}
		List<ItemBaseItemData> itemList = BaseData.Instance.GetAllLocalData<ItemBaseItemData>(LocalDataType.Item);
		// The item list is handled last, so returning early when it is missing skips nothing else.
		if (itemList == null)
		{
			return;
		}
		for (int i = 0; i < itemList.Count; i++)
		{
			ReadPowerNameLocalize(itemList[i], i);
		}
	}
}
