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
/// Bootstraps all static game data at startup from bundled CSV assets into BaseData, then loads the
/// player's save and registers store products. Init must run once before menus read BaseData.
/// </summary>
public class MainMenuController : SingletonMonoBehaviour<MainMenuController>
{
	public enum TowerType
	{
		Archer,
		Barrack,
		Mage,
		Golem,
		ElfBarrack
	}

	/// <summary>
	/// Each Read* reference is an inspector-assigned asset holder; a missing assignment surfaces as
	/// a null reference inside the matching Read* method unless that method checks for null.
	/// </summary>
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

	public ReadData UpgradeUnitData;

	public ReadOther otherData;

	public ReadSocial socialData;

	public ReadFile fileData;

	public ReadData QuestData;

	public ReadData AchievementQuestData;

	public ReadDatas RuneDatas;

	public ReadAllData AllData;

	public ReadAllAsset AllAssets;

	public ReadAllColor AllColor;

	private List<Dictionary<string, string>> data;

	private void Start()
	{
		// Removing before adding keeps exactly one subscription even if Start runs again on a
		// re-enabled or duplicated instance.
		EventManager.OnRestoreData -= HandleOnLanguageChange;
		// Tower, enemy and item names are refreshed whenever OnRestoreData fires, so a language
		// switch or restored save shows names in the current language.
		EventManager.OnRestoreData += HandleOnLanguageChange;
	}

	private void OnDestroy()
	{
		// Unsubscribing here stops the static event from calling into a destroyed controller.
		EventManager.OnRestoreData -= HandleOnLanguageChange;
	}

	private void HandleOnLanguageChange()
	{
		RefreshLocalize();
	}

	/// <summary>
	/// Editor-only helper that rebuilds the file list from every CSV and JSON under
	/// Assets/Parameters. It splits on backslashes, so it expects Windows-style paths.
	/// </summary>
	[ContextMenu("Set all file")]
	private void SetAllFile()
	{
		string[] files = Directory.GetFiles(Application.dataPath + "\\Parameters\\", "*.csv", SearchOption.AllDirectories);
		fileData.files.Clear();
		if (files != null)
		{
			foreach (string text in files)
			{
				// The last segment is the file name and the one before it the containing folder; a
				// file sitting directly in Parameters records "Parameters" as its folder.
				string[] array = text.Split('\\');
				string text2 = array[array.Length - 1];
				string text4 = array[array.Length - 2];
				fileData.files.Add(new ReadFile.FilePath(text4, text2));
			}
		}
		files = Directory.GetFiles(Application.dataPath + "\\Parameters\\", "*.json", SearchOption.AllDirectories);
		if (files != null)
		{
			foreach (string text6 in files)
			{
				string[] array2 = text6.Split('\\');
				string text7 = array2[array2.Length - 1];
				string text9 = array2[array2.Length - 2];
				fileData.files.Add(new ReadFile.FilePath(text9, text7));
			}
		}
	}

	/// <summary>
	/// Order matters: local tables must exist before the user data, product IDs and upgrades that
	/// read them, and ApplyUpgrade must run after ReadUpgradeData has loaded upgrade state.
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
		// Clearing first stops a second Init from registering the same product IDs twice.
		IAPManager.Instance.ClearConsumableProductIDs();
		IAPManager.Instance.AddProductIDs(BaseData.Instance.GetAllLocalData<ShopItemData>(LocalDataType.ShopGem));
		IAPManager.Instance.AddProductIDs(BaseData.Instance.GetAllLocalData<SaleBundleItemData>(LocalDataType.ShopSaleBundle));
	}

	/// <summary>
	/// Heroes are read before upgrades because ReadUpgradeLocalData attaches upgrade data to the
	/// hero list, and towers are read before upgrades for the same reason. The config counts are
	/// taken last, once every table they measure is set.
	/// </summary>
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

	private void ReadTowerLocalData()
	{
		BaseData instance = BaseData.Instance;
		data = CSVReader.Read(archerData.data);
		// Level is the row index clamped to TowerMaxLevelBuild; with a max of 3, rows 0..4 get
		// levels 0,1,2,3,3, so row 4 shares the top level and is told apart only by its branch
		// flag.
		int towerMaxLevelBuild = Singleton<BaseData>.Instance.config.TowerMaxLevelBuild;
		List<ArcherTowerData> list = new List<ArcherTowerData>();
		for (int i = 0; i < data.Count; i++)
		{
			ArcherTowerData archerTowerData = new ArcherTowerData();
			// The id column is overwritten so each tower kind gets a fixed id whatever the sheet
			// says: 0 archer, 1 barrack, 2 mage, 3 golem, 4 elf barrack.
			data[i]["id"] = 0.ToString();
			data[i]["level"] = Mathf.Clamp(i, 0, towerMaxLevelBuild).ToString();
			// Row 4 is the second top-level variant and is marked as branch 1.
			if (i == 4)
			{
				data[i]["branch"] = 1.ToString();
			}
			archerTowerData.ParseData(data[i]);
			// The name key is the kind prefix plus the row index, e.g. "gameplay/tower_name_2_3"
			// for the mage row 3; RefreshLocalize rebuilds the same keys and must stay in step.
			ReadTowerNameLocalize(archerTowerData, "0_", i);
			list.Add(archerTowerData);
		}
		instance.SetLocalData(list, LocalDataType.Archer);
		data = CSVReader.Read(barrackData.data);
		List<BarrackTowerData> list2 = new List<BarrackTowerData>();
		for (int j = 0; j < data.Count; j++)
		{
			BarrackTowerData barrackTowerData = new BarrackTowerData();
			data[j]["id"] = 1.ToString();
			data[j]["level"] = Mathf.Clamp(j, 0, towerMaxLevelBuild).ToString();
			if (j == 4)
			{
				data[j]["branch"] = 1.ToString();
			}
			barrackTowerData.ParseData(data[j]);
			ReadTowerNameLocalize(barrackTowerData, "1_", j);
			list2.Add(barrackTowerData);
		}
		instance.SetLocalData(list2, LocalDataType.Barrack);
		data = CSVReader.Read(mageData.data);
		List<MageTowerData> list3 = new List<MageTowerData>();
		for (int k = 0; k < data.Count; k++)
		{
			MageTowerData mageTowerData = new MageTowerData();
			data[k]["id"] = 2.ToString();
			data[k]["level"] = Mathf.Clamp(k, 0, towerMaxLevelBuild).ToString();
			if (k == 4)
			{
				data[k]["branch"] = 1.ToString();
			}
			mageTowerData.ParseData(data[k]);
			ReadTowerNameLocalize(mageTowerData, "2_", k);
			list3.Add(mageTowerData);
		}
		instance.SetLocalData(list3, LocalDataType.Mage);
		data = CSVReader.Read(golemData.data);
		List<GolemTowerData> list4 = new List<GolemTowerData>();
		for (int l = 0; l < data.Count; l++)
		{
			GolemTowerData golemTowerData = new GolemTowerData();
			data[l]["id"] = 3.ToString();
			data[l]["level"] = Mathf.Clamp(l, 0, towerMaxLevelBuild).ToString();
			if (l == 4)
			{
				data[l]["branch"] = 1.ToString();
			}
			golemTowerData.ParseData(data[l]);
			ReadTowerNameLocalize(golemTowerData, "3_", l);
			list4.Add(golemTowerData);
		}
		instance.SetLocalData(list4, LocalDataType.Golem);
		data = CSVReader.Read(elfBarrackData.data);
		List<ElfSentinelTowerData> list5 = new List<ElfSentinelTowerData>();
		for (int m = 0; m < data.Count; m++)
		{
			ElfSentinelTowerData elfSentinelTowerData = new ElfSentinelTowerData();
			// Elf barrack rows keep their own level and branch columns; only the id is forced.
			data[m]["id"] = 4.ToString();
			elfSentinelTowerData.ParseData(data[m]);
			ReadTowerNameLocalize(elfSentinelTowerData, "4_", m);
			list5.Add(elfSentinelTowerData);
		}
		instance.SetLocalData(list5, LocalDataType.ElfBarrack);
		ReadTowerSkillData();
	}

	private void ReadEnemyLocalData()
	{
		BaseData instance = BaseData.Instance;
		data = CSVReader.Read(enemyData.data);
		List<Dictionary<string, string>> list = CSVReader.Read(enemyData.data_hard);
		List<BaseEnemyData> list2 = new List<BaseEnemyData>();
		List<BaseEnemyData> list3 = new List<BaseEnemyData>();
		// Normal and hard sheets are paired by row index, so unequal row counts abort the load and
		// neither enemy list is stored.
		if (data.Count != list.Count)
		{
			Log.Error("[ReadEnemy] Error data hard and normal count");
			return;
		}
		for (int i = 0; i < data.Count; i++)
		{
			BaseEnemyData baseEnemyData = new BaseEnemyData();
			baseEnemyData.ParseData(data[i]);
			BaseEnemyData baseEnemyData2 = new BaseEnemyData();
			baseEnemyData2.ParseData(list[i]);
			List<SkillAllLevelData> list4 = null;
			// Up to four skill containers per enemy are looked up by the key "enemy{i}_skill{j}";
			// gaps are skipped, so skill list positions need not match j.
			for (int j = 0; j < 4; j++)
			{
				ImportedDataContainer container = ImportData.GetContainer("enemy" + i + "_skill" + j);
				if (container != null)
				{
					// The list stays null when an enemy has no skills, and SetSkills receives null
					// rather than an empty list.
					if (list4 == null)
					{
						list4 = new List<SkillAllLevelData>();
					}
					SkillAllLevelData skillAllLevelData = new SkillAllLevelData();
					skillAllLevelData.ParseData(container);
					list4.Add(skillAllLevelData);
				}
			}
			baseEnemyData.SetSkills(list4);
			// Normal and hard variants share one skill list instance, so changes to it apply to
			// both difficulties.
			baseEnemyData2.SetSkills(list4);
			ReadEnemyNameLocalize(baseEnemyData, i);
			ReadEnemyNameLocalize(baseEnemyData2, i);
			list2.Add(baseEnemyData);
			list3.Add(baseEnemyData2);
		}
		instance.SetLocalData(list2, LocalDataType.EnemyNormal);
		instance.SetLocalData(list3, LocalDataType.EnemyHard);
	}

	private void ReadPowerItemLocalData()
	{
		data = CSVReader.Read(itemData.data);
		List<ItemBaseItemData> list = new List<ItemBaseItemData>();
		for (int i = 0; i < data.Count; i++)
		{
			ItemBaseItemData itemBaseItemData = null;
			// Item classes are chosen by row position: rows 0 to 3 map to the four item kinds.
			// Further rows become unparsed base items that still get a localized name and keep
			// their slot.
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
			list.Add(itemBaseItemData);
		}
		BaseData.Instance.SetLocalData(list, LocalDataType.Item);
	}

	private void ReadUpgradeLocalData()
	{
		List<BaseHeroData> allLocalData = BaseData.Instance.GetAllLocalData<BaseHeroData>(LocalDataType.Hero);
		List<ArcherTowerData> allLocalData2 = BaseData.Instance.GetAllLocalData<ArcherTowerData>(LocalDataType.Archer);
		List<BarrackTowerData> allLocalData3 = BaseData.Instance.GetAllLocalData<BarrackTowerData>(LocalDataType.Barrack);
		List<MageTowerData> allLocalData4 = BaseData.Instance.GetAllLocalData<MageTowerData>(LocalDataType.Mage);
		List<GolemTowerData> allLocalData5 = BaseData.Instance.GetAllLocalData<GolemTowerData>(LocalDataType.Golem);
		List<ElfSentinelTowerData> allLocalData6 = BaseData.Instance.GetAllLocalData<ElfSentinelTowerData>(LocalDataType.ElfBarrack);
		data = CSVReader.Read(upgradeData.dataUpgrade);
		List<UpgradeItemData> list = new List<UpgradeItemData>();
		for (int i = 0; i < data.Count; i++)
		{
			UpgradeItemData upgradeItemData = new UpgradeItemData();
			// The row index is cast straight to UpgradeType, so sheet row order must match that
			// enum's order.
			upgradeItemData.ParseData(data[i], (UpgradeType)i);
			list.Add(upgradeItemData);
		}
		BaseData.Instance.SetLocalData(list, LocalDataType.UpgradeStar);
		List<UpgradeUnitData> list2 = new List<UpgradeUnitData>();
		if (UpgradeUnitData != null)
		{
			data = CSVReader.Read(UpgradeUnitData.data);
			// Every unit upgrade parses row 0 of the sheet; only the subclass differs by j. Slots
			// from 5 up to MaxNumberUpgrade-1 get an empty UpgradeUnitData so the list length
			// always equals MaxNumberUpgrade.
			for (int j = 0; j < BaseData.Instance.configUpgrade.MaxNumberUpgrade; j++)
			{
				UpgradeUnitData upgradeUnitData = null;
				if (j == 0)
				{
					upgradeUnitData = new UpgradeArcherTowerData();
					upgradeUnitData.ParseData(data[0]);
					if (allLocalData2 != null)
					{
						for (int k = 0; k < allLocalData2.Count; k++)
						{
							allLocalData2[k].SetUpgradeUnitData(upgradeUnitData);
						}
					}
					if (allLocalData6 != null)
					{
						for (int l = 0; l < allLocalData6.Count; l++)
						{
							// Elf sentinel towers take both the archer and the barrack upgrade
							// objects, receiving each in its own step.
							allLocalData6[l].SetUpgradeArcherData(upgradeUnitData as UpgradeArcherTowerData);
						}
					}
				}
				else if (j == 1)
				{
					upgradeUnitData = new UpgradeBarrackTowerData();
					upgradeUnitData.ParseData(data[0]);
					if (allLocalData3 != null)
					{
						for (int m = 0; m < allLocalData3.Count; m++)
						{
							allLocalData3[m].SetUpgradeUnitData(upgradeUnitData);
						}
					}
					if (allLocalData6 != null)
					{
						for (int n = 0; n < allLocalData6.Count; n++)
						{
							allLocalData6[n].SetUpgradeBarrackData(upgradeUnitData as UpgradeBarrackTowerData);
						}
					}
				}
				else if (j == 2)
				{
					upgradeUnitData = new UpgradeMageTowerData();
					upgradeUnitData.ParseData(data[0]);
					if (allLocalData4 != null)
					{
						for (int num = 0; num < allLocalData4.Count; num++)
						{
							allLocalData4[num].SetUpgradeUnitData(upgradeUnitData);
						}
					}
				}
				else if (j == 3)
				{
					upgradeUnitData = new UpgradeGolemTowerData();
					upgradeUnitData.ParseData(data[0]);
					if (allLocalData5 != null)
					{
						for (int num2 = 0; num2 < allLocalData5.Count; num2++)
						{
							allLocalData5[num2].SetUpgradeUnitData(upgradeUnitData);
						}
					}
				}
				else if (j == 4)
				{
					upgradeUnitData = new UpgradeBaseHeroData();
					upgradeUnitData.ParseData(data[0]);
					if (allLocalData != null)
					{
						for (int num3 = 0; num3 < allLocalData.Count; num3++)
						{
							allLocalData[num3].SetUpgradeUnitData(upgradeUnitData);
						}
					}
				}
				if (upgradeUnitData == null)
				{
					upgradeUnitData = new UpgradeUnitData();
				}
				list2.Add(upgradeUnitData);
			}
		}
		BaseData.Instance.SetLocalData(list2, LocalDataType.UpgradeUnit);
	}

	private void ReadHeroLocalData()
	{
		List<BaseHeroData> list = new List<BaseHeroData>();
		if (heroData.heroDatas == null)
		{
			// With no hero assets the hero table is never set, leaving whatever BaseData held
			// before.
			return;
		}
		for (int i = 0; i < heroData.heroDatas.Length; i++)
		{
			ImportedDataContainer container = ImportData.GetContainer(heroData.heroDatas[i].name);
			BaseHeroData baseHeroData = new BaseHeroData();
			baseHeroData.ParseData(container);
			ImportedDataContainer container2 = ImportData.GetContainer(heroData.heroDatas[i].name + "_upgrade");
			BaseHeroData baseHeroData2 = new BaseHeroData();
			baseHeroData2.ParseData(container2);
			List<SkillAllLevelData> list2 = new List<SkillAllLevelData>();
			// Hero skills are looked up as "{name}_skill{j}" for j below MaxSkillHero; missing
			// ones are skipped.
			for (int j = 0; j < BaseData.Instance.configHero.MaxSkillHero; j++)
			{
				ImportedDataContainer container3 = ImportData.GetContainer(heroData.heroDatas[i].name + "_skill" + j);
				if (container3 != null)
				{
					SkillAllLevelData skillAllLevelData = new SkillAllLevelData();
					skillAllLevelData.ParseData(container3);
					list2.Add(skillAllLevelData);
				}
			}
			baseHeroData.SetUpgradeLevelData(baseHeroData2);
			baseHeroData.SetSkillsData(list2);
			// The hero's name key uses the parsed Id, not the loop index, unlike the other name
			// keys.
			ReadHeroNameLocalize(baseHeroData, baseHeroData.Id);
			list.Add(baseHeroData);
		}
		BaseData.Instance.SetLocalData(list, LocalDataType.Hero);
	}

	private void ReadShopLocalData()
	{
		BaseData instance = BaseData.Instance;
		data = CSVReader.Read(shopData.dataGem);
		List<ShopGemItemData> list = new List<ShopGemItemData>();
		for (int i = 0; i < data.Count; i++)
		{
			ShopGemItemData shopGemItemData = new ShopGemItemData(data[i]);
			shopGemItemData.SetItemType(ItemType.Gem);
			list.Add(shopGemItemData);
		}
		instance.SetLocalData(list, LocalDataType.ShopGem);
		List<ShopItemData> list2 = new List<ShopItemData>();
		data = CSVReader.Read(shopData.dataPower);
		for (int j = 0; j < data.Count; j++)
		{
			ShopItemData shopItemData = new ShopItemData();
			shopItemData.ParseData(data[j]);
			shopItemData.SetItemType(ItemType.Power);
			list2.Add(shopItemData);
		}
		instance.SetLocalData(list2, LocalDataType.ShopItem);
		List<SaleBundleItemData> list3 = new List<SaleBundleItemData>();
		data = CSVReader.Read(shopData.dataSaleBundle);
		for (int k = 0; k < data.Count; k++)
		{
			if (!data[k].ContainsKey("item_id"))
			{
				continue;
			}
			// Sale bundle rows are grouped by item_id; rows without that column are ignored. A new
			// bundle is made when the id is at least the current count, so ids must be sorted and
			// contiguous from 0: with ids 0,0,2 the row with id 2 creates bundle index 1, and the
			// index check below then drops that row.
			int num = int.Parse(data[k]["item_id"]);
			if (num >= list3.Count)
			{
				SaleBundleItemData saleBundleItemData = new SaleBundleItemData();
				saleBundleItemData.ClearData();
				saleBundleItemData.SetItemType(ItemType.SaleBundle);
				saleBundleItemData.SetSalebundleId(num);
				list3.Add(saleBundleItemData);
			}
			ShopItemData shopItemData2 = new ShopItemData();
			shopItemData2.ParseData(data[k]);
			if (num < list3.Count)
			{
				list3[num].AddData(shopItemData2);
			}
		}
		// Bundle prices are recomputed only after every row has been added, so each total covers
		// all of its items.
		for (int l = 0; l < list3.Count; l++)
		{
			list3[l].UpdatePrice();
		}
		instance.SetLocalData(list3, LocalDataType.ShopSaleBundle);
		data = CSVReader.Read(shopData.dataExpHero);
		List<ShopItemData> list4 = new List<ShopItemData>();
		for (int m = 0; m < data.Count; m++)
		{
			ShopItemData shopItemData3 = new ShopItemData();
			shopItemData3.ParseData(data[m]);
			shopItemData3.SetItemType(ItemType.UpLevelHero);
			list4.Add(shopItemData3);
		}
		instance.SetLocalData(list4, LocalDataType.ShopExpHero);
		data = CSVReader.Read(shopData.dataUnlockHero);
		List<ShopItemData> list5 = new List<ShopItemData>();
		for (int n = 0; n < data.Count; n++)
		{
			ShopItemData shopItemData4 = new ShopItemData();
			shopItemData4.ParseData(data[n]);
			shopItemData4.SetItemType(ItemType.UnlockHero);
			list5.Add(shopItemData4);
		}
		instance.SetLocalData(list5, LocalDataType.ShopUnlockHero);
	}

	private void ReadMapLocalData()
	{
		List<MapItemData> list = new List<MapItemData>();
		// Map entries are empty placeholders; only their count matters, and it feeds
		// configMap.MaxNumberMap.
		if (mapData.mapDatas != null)
		{
			for (int i = 0; i < mapData.mapDatas.Length; i++)
			{
				MapItemData item = new MapItemData();
				list.Add(item);
			}
		}
		BaseData.Instance.SetLocalData(list, LocalDataType.Map);
	}

	private void ReadQuestLocalData()
	{
		List<QuestItemData> list = new List<QuestItemData>();
		if (QuestData != null)
		{
			TextAsset data = QuestData.data;
			this.data = CSVReader.Read(data);
			for (int i = 0; i < this.data.Count; i++)
			{
				QuestItemData questItemData = new QuestItemData();
				questItemData.ParseData(this.data[i]);
				list.Add(questItemData);
			}
		}
		BaseData.Instance.SetLocalData(list, LocalDataType.QuestNormal);
		List<QuestItemData> list2 = new List<QuestItemData>();
		if (AchievementQuestData != null)
		{
			TextAsset data2 = AchievementQuestData.data;
			data = CSVReader.Read(data2);
			for (int j = 0; j < data.Count; j++)
			{
				QuestItemData questItemData2 = new QuestItemData();
				questItemData2.ParseData(data[j]);
				list2.Add(questItemData2);
			}
		}
		BaseData.Instance.SetLocalData(list2, LocalDataType.QuestAchievement);
	}

	private void ReadSocialLocalData()
	{
		data = CSVReader.Read(socialData.fbData);
		List<FBItemData> list = new List<FBItemData>();
		for (int i = 0; i < data.Count; i++)
		{
			FBItemData fBItemData = new FBItemData();
			fBItemData.ParseData(data[i]);
			list.Add(fBItemData);
		}
		BaseData.Instance.SetLocalData(list, LocalDataType.Facebook);
		data = CSVReader.Read(socialData.daily_gift_data);
		List<DailyGiftLocalData> list2 = new List<DailyGiftLocalData>();
		for (int j = 0; j < data.Count; j++)
		{
			DailyGiftLocalData dailyGiftLocalData = new DailyGiftLocalData();
			dailyGiftLocalData.ParseData(data[j]);
			list2.Add(dailyGiftLocalData);
		}
		BaseData.Instance.SetLocalData(list2, LocalDataType.DailyGift);
	}

	private void ReadRewardVideoData()
	{
		List<RewardVideoData> list = new List<RewardVideoData>();
		if (AllData != null)
		{
			data = CSVReader.Read(AllData.adsRewardVideoData);
			for (int i = 0; i < data.Count; i++)
			{
				RewardVideoData rewardVideoData = new RewardVideoData();
				rewardVideoData.ParseData(data[i]);
				list.Add(rewardVideoData);
			}
		}
		BaseData.Instance.SetLocalData(list, LocalDataType.AdsRewardVideo);
	}

	private void ReadConfigLocalData()
	{
		BaseData instance = BaseData.Instance;
		instance.configHero.MaxNumberHero = instance.GetNumberFromMap(LocalDataType.Hero);
		instance.configItem.MaxNumberItem = instance.GetNumberFromMap(LocalDataType.Item);
		instance.configMap.MaxNumberMap = instance.GetNumberFromMap(LocalDataType.Map);
		instance.configGuide.MaxNumberEnemy = instance.GetNumberFromMap(LocalDataType.EnemyNormal);
		// The guide's tower count covers the four base kinds only; elf barrack rows are left out.
		instance.configGuide.MaxNumberTower = instance.GetNumberFromMap(LocalDataType.Archer) + instance.GetNumberFromMap(LocalDataType.Barrack) + instance.GetNumberFromMap(LocalDataType.Mage) + instance.GetNumberFromMap(LocalDataType.Golem);
		instance.configQuest.MaxNumberQuest = instance.GetNumberFromMap(LocalDataType.QuestNormal);
		if (mapData.tournaments != null)
		{
			instance.configData.TournamentMaxNumberMap = mapData.tournaments.Length;
		}
	}

	public void UpdateLanguage()
	{
		// Falls back to language 0 when none is saved, and forces 0 whenever multi-language is
		// turned off.
		int @int = PlayerPrefs.GetInt(ConstantKey.LANGUAGE_LOCAL, 0);
		if (!LockScene.Instance.SetMultiLanguage)
		{
			@int = 0;
		}
		BaseUser.Instance.SettingData.OnLanguage = @int;
	}

	public void ReadTowerSkillData()
	{
		if (skillData.skills != null)
		{
			for (int i = 0; i < skillData.skills.Length; i++)
			{
				skillData.skills[i].ReadSkillData();
				// Each skill caches its own price field right after its data is read.
				skillData.skills[i].ReadPriceCached(skillData.skills[i].price);
			}
		}
	}

	private void ReadMapData()
	{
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
			for (int j = 0; j < mapData.tournaments.Length; j++)
			{
				BaseData.Instance.tournament_map_data.Add(mapData.tournaments[j]);
			}
		}
	}

	private void ReadImageData()
	{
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
		// Only new users try a cloud restore, which runs asynchronously; Init carries on and the
		// save is written in the callback once the cloud result arrives.
		if (BaseUser.Instance.CheckNewUser())
		{
			Log.Info("[User] NEW USER LOGIN ***************************");
			SSSceneManager.Instance.ShowLoading(0f, 10f, isAutoHide: true, null, 0.5f);
			SocialManager.Instance.Logins.LoadFromCloud(delegate(bool result)
			{
				SSSceneManager.Instance.HideLoading(false);
				string dataCloud = SocialManager.Instance.Logins.GetDataCloud();
				UserInfo userInfoData = BaseUser.Instance.UserInfoData;
				if (result)
				{
					// A successful login with no cloud save keeps local data and just records the
					// account identity.
					if (!string.IsNullOrEmpty(dataCloud))
					{
						BaseUser.Instance.SetDataFromCloud(dataCloud);
					}
					else
					{
						userInfoData.token_id = SocialManager.Instance.Logins.GetUserID();
						userInfoData.auth_provider = SocialManager.Instance.Logins.AuthProvider;
					}
					// The token is stored under this key on every successful login, whether the
					// cloud held a save or not.
					PlayerPrefs.SetString("login_accout_data", userInfoData.token_id);
				}
				else
				{
					// A failed cloud load starts fresh local data before it is saved.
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
		// Rune sheets are indexed by position: 0 prices, 1 rune items, 2 summon, 3 enhance. Prices
		// and enhance are read first because every rune item links to both lists.
		List<Dictionary<string, string>> data = CSVReader.Read(SingletonMonoBehaviour<MainMenuController>.Instance.RuneDatas.datas[0]);
		List<RunePrice> list = new List<RunePrice>();
		for (int i = 0; i < data.Count; i++)
		{
			list.Add(new RunePrice(data[i]));
		}
		List<Dictionary<string, string>> data2 = CSVReader.Read(SingletonMonoBehaviour<MainMenuController>.Instance.RuneDatas.datas[3]);
		List<RuneEnhanceItemData> list2 = new List<RuneEnhanceItemData>();
		for (int j = 0; j < data2.Count; j++)
		{
			list2.Add(new RuneEnhanceItemData(data2[j]));
		}
		List<Dictionary<string, string>> data3 = CSVReader.Read(SingletonMonoBehaviour<MainMenuController>.Instance.RuneDatas.datas[1]);
		List<RuneItemData> list3 = new List<RuneItemData>();
		for (int k = 0; k < data3.Count; k++)
		{
			RuneItemData runeItemData = new RuneItemData(data3[k]);
			runeItemData.SetRuneCompose(list);
			runeItemData.SetRuneEnhance(list2);
			ReadRuneNameLocalize(runeItemData, k);
			list3.Add(runeItemData);
		}
		BaseData.Instance.SetLocalData(list3, LocalDataType.RuneItem);
		List<Dictionary<string, string>> data4 = CSVReader.Read(SingletonMonoBehaviour<MainMenuController>.Instance.RuneDatas.datas[2]);
		List<RuneSummomItemData> list4 = new List<RuneSummomItemData>();
		for (int l = 0; l < data4.Count; l++)
		{
			list4.Add(new RuneSummomItemData(data4[l]));
		}
		BaseData.Instance.SetLocalData(list4, LocalDataType.RuneSummon);
	}

	private void ReadRuneNameLocalize(RuneItemData data, int index)
	{
		if (data != null)
		{
			// Rune name keys use the row index, e.g. "worldmap/runename_5" for row 5.
			data.MyName = GlobalFunction.GetText("worldmap/runename_" + index);
		}
	}

	private void ReadTowerNameLocalize(BaseTowerData data, string id, int index)
	{
		if (data != null)
		{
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
	/// Rebuilds names from the same index-based keys as the initial load. Runes and heroes are not
	/// refreshed here.
	/// </summary>
	private void RefreshLocalize()
	{
		List<ArcherTowerData> allLocalData = BaseData.Instance.GetAllLocalData<ArcherTowerData>(LocalDataType.Archer);
		List<BarrackTowerData> allLocalData2 = BaseData.Instance.GetAllLocalData<BarrackTowerData>(LocalDataType.Barrack);
		List<MageTowerData> allLocalData3 = BaseData.Instance.GetAllLocalData<MageTowerData>(LocalDataType.Mage);
		List<GolemTowerData> allLocalData4 = BaseData.Instance.GetAllLocalData<GolemTowerData>(LocalDataType.Golem);
		List<ElfSentinelTowerData> allLocalData5 = BaseData.Instance.GetAllLocalData<ElfSentinelTowerData>(LocalDataType.ElfBarrack);
		if (allLocalData != null)
		{
			for (int i = 0; i < allLocalData.Count; i++)
			{
				ReadTowerNameLocalize(allLocalData[i], "0_", i);
			}
		}
		if (allLocalData2 != null)
		{
			for (int j = 0; j < allLocalData2.Count; j++)
			{
				ReadTowerNameLocalize(allLocalData2[j], "1_", j);
			}
		}
		if (allLocalData3 != null)
		{
			for (int k = 0; k < allLocalData3.Count; k++)
			{
				ReadTowerNameLocalize(allLocalData3[k], "2_", k);
			}
		}
		if (allLocalData4 != null)
		{
			for (int l = 0; l < allLocalData4.Count; l++)
			{
				ReadTowerNameLocalize(allLocalData4[l], "3_", l);
			}
		}
		if (allLocalData5 != null)
		{
			for (int m = 0; m < allLocalData5.Count; m++)
			{
				ReadTowerNameLocalize(allLocalData5[m], "4_", m);
			}
		}
		List<BaseEnemyData> allLocalData6 = BaseData.Instance.GetAllLocalData<BaseEnemyData>(LocalDataType.EnemyNormal);
		List<BaseEnemyData> allLocalData7 = BaseData.Instance.GetAllLocalData<BaseEnemyData>(LocalDataType.EnemyHard);
		// Enemy names are refreshed only when both difficulty lists exist and match in length,
		// since they share one key per index.
		if (allLocalData6 != null && allLocalData7 != null && allLocalData6.Count == allLocalData7.Count)
		{
			for (int n = 0; n < allLocalData6.Count; n++)
			{
				ReadEnemyNameLocalize(allLocalData6[n], n);
				ReadEnemyNameLocalize(allLocalData7[n], n);
			}
		}
		List<ItemBaseItemData> allLocalData8 = BaseData.Instance.GetAllLocalData<ItemBaseItemData>(LocalDataType.Item);
		if (allLocalData8 == null)
		{
			return;
		}
		for (int num = 0; num < allLocalData8.Count; num++)
		{
			ReadPowerNameLocalize(allLocalData8[num], num);
		}
	}
}
