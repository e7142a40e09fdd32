/*
 * Process-wide store for game configuration and loaded assets: config objects, map text assets,
 * and dictionaries of unit prefabs, sprites, colors and parsed local data, each keyed by an enum
 * type. Loaders fill it through the Set methods, and readers fetch entries by type and index. Most
 * getters log and return default or null instead of throwing when a type is missing, an index is
 * out of range or a cast fails. UpdateCacheHero pushes the user's hero levels, hero upgrade level
 * and runes into the cached hero data.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using LocalData;
using Unit;
using UnityEngine;

namespace Data
{
	public class BaseData : Singleton<BaseData>
	{
		public ConfigHero configHero = new ConfigHero();

		public ConfigMap configMap = new ConfigMap();

		public ConfigItem configItem = new ConfigItem();

		public ConfigGuide configGuide = new ConfigGuide();

		public ConfigUpgrade configUpgrade = new ConfigUpgrade();

		public ConfigQuest configQuest = new ConfigQuest();

		public ConfigBackupAndRestore configBackupAndRestore = new ConfigBackupAndRestore();

		public ConfigComment configComment = new ConfigComment();

		public ConfigStatics config = new ConfigStatics();

		public ConfigData configData = new ConfigData();

		List<GameObject> enemys = new List<GameObject>();

		public List<TextAsset> map_data = new List<TextAsset>();

		public List<TextAsset> tournament_map_data = new List<TextAsset>();

		/// <summary>
		/// A cleared type keeps its key with a null array; GetImage treats that as missing and
		/// GetImages returns the null.
		/// </summary>
		Dictionary<ImageType, Sprite[]> mapImage = new Dictionary<ImageType, Sprite[]>();

		Dictionary<PrefabDataType, BaseUnit[]> mapsUnit = new Dictionary<PrefabDataType, BaseUnit[]>();

		/// <summary>
		/// Values are cast on read, so the caller's type argument must match what was stored for
		/// that type.
		/// </summary>
		Dictionary<LocalDataType, IList> localDatas = new Dictionary<LocalDataType, IList>();

		Dictionary<ColorType, IList> mapColor = new Dictionary<ColorType, IList>();

		Dictionary<string, Sprite> mapSprite = new Dictionary<string, Sprite>();

		/// <summary>
		/// Any failure, including an unregistered type, counts as zero.
		/// </summary>
		public int GetNumberFromMap(LocalDataType dataType)
		{
			try
			{
				var list = localDatas[dataType];

				return list.Count;
			}
			catch
			{
				return 0;
			}
		}

		public void SetLocalData(IList data, LocalDataType dataType)
		{
			localDatas[dataType] = data;
		}

		public void SetData(BaseUnit[] data, PrefabDataType dataType)
		{
			mapsUnit[dataType] = data;
		}

		/// <summary>
		/// An index past the end logs an error and returns default. A missing type, a negative
		/// index or a wrong type argument throws inside the try, is logged as info and also returns
		/// default.
		/// </summary>
		public T GetLocalData<T>(LocalDataType dataType, int index = 0)
		{
			try
			{
				var list = localDatas[dataType];

				if (index < list.Count)
				{
					return (T)list[index];
				}
				else
				{
					Log.Error("[LocalData] Data null:" + dataType + " index: " + index);

					return default(T);
				}
			}
			catch
			{
				Log.Info("[CastType] Cast type exception: " + dataType.ToString() + "\nindex current: " + index);

				return default(T);
			}
		}

		/// <summary>
		/// If the type is missing or any element fails the cast, the exception is swallowed and the
		/// method logs and returns null, never a partial list.
		/// </summary>
		public List<T> GetAllLocalData<T>(LocalDataType dataType)
		{
			try
			{
				var list = localDatas[dataType];

				if (list != null)
				{
					List<T> l_result = new List<T>();

					for (int i = 0; i < list.Count; i++)
					{
						l_result.Add((T)list[i]);
					}

					return l_result;
				}
			}
			catch
			{

			}

			Log.Error("[LocalData] Local data null: " + dataType);

			return null;
		}

		T GetDataFromIndex<T>(List<T> list, int index)
		{
			if (index < list.Count)
			{
				return list[index];
			}

			return default(T);
		}

		public T GetPrefabData<T>(PrefabDataType unitType, int index)
		{
			if (mapsUnit.ContainsKey(unitType))
			{
				BaseUnit[] list = mapsUnit[unitType];

				if (list != null && index < list.Length && index >= 0)
				{
					// This is Unity's GetComponent on the prefab, so it yields null when the
					// prefab has no T component.
					return list[index].GetComponent<T>();
				}
			}

			Log.Error("[Data] Data null, try get local data:" + unitType + " index: " + index);

			return default(T);
		}

		public List<T> GetAllPrefabData<T>(PrefabDataType unitType)
		{
			if (mapsUnit.ContainsKey(unitType))
			{
				BaseUnit[] list = mapsUnit[unitType];

				if (list != null)
				{
					List<T> l_result = new List<T>();

					// Each prefab adds an entry even when its component is null, so the result
					// always has one entry per prefab.
					for (int i = 0; i < list.Length; i++)
					{
						l_result.Add(list[i].GetComponent<T>());
					}

					return l_result;
				}
			}

			Log.Error("[Data] Local data null: " + unitType);

			return null;
		}

		public void SetImage(Sprite[] imgs, ImageType type)
		{
			mapImage[type] = imgs;
		}

		public void ClearImage(ImageType type)
		{
			if (mapImage.ContainsKey(type))
			{
				mapImage[type] = null;
			}
		}

		public void SetImage(Sprite img, ImageType type)
		{
			// Wraps one sprite in an array so GetImage(type, 0) returns it.
			mapImage[type] = new Sprite[] { img };
		}

		public Sprite GetImage(ImageType type, int id)
		{
			if (mapImage.ContainsKey(type) && mapImage[type] != null
				&& mapImage[type].Length > id && id >= 0)
				return mapImage[type][id];

			return null;
		}

		/// <summary>
		/// A cached path is served from mapSprite, even when the cached value is null. An uncached
		/// path is loaded through Resources.Load on every call unless isCached is true, which
		/// stores the result, null included.
		/// </summary>
		public Sprite GetImageFromResources(string path, bool isCached = false)
		{
			Sprite iconSprite = null;

			if (mapSprite.ContainsKey(path))
			{
				iconSprite = mapSprite[path];
			}
			else
			{
				if (iconSprite == null)
					iconSprite = Resources.Load<Sprite>(path);

				if (isCached)
					mapSprite[path] = iconSprite;
			}

			return iconSprite;
		}

		public Sprite[] GetImages(ImageType type)
		{
			if (mapImage.ContainsKey(type))
				return mapImage[type];
			return null;
		}

		public void ClearImage()
		{
			mapImage.Clear();
		}

		public void ClearMap()
		{
			map_data.Clear();
			tournament_map_data.Clear();
		}

		public void SetColor(IList Color, ColorType type)
		{
			mapColor[type] = Color;
		}

		public T GetColor<T>(ColorType colorType, int index)
		{
			// The index is bounds-checked before the cast, so the catch is reached only by a
			// failed cast.
			if (mapColor.ContainsKey(colorType) && index < mapColor[colorType].Count && index >= 0)
				try
				{
					return (T)mapColor[colorType][index];
				}
				catch
				{
					Log.Info("[CastType] Cast type exception: " + colorType.ToString() + "\nindex current: " + index);
				}

			return default(T);
		}

		/// <summary>
		/// A heroId of 0 or more refreshes only that hero. The default of -1 refreshes every hero
		/// in the local list, looking up the player's HeroItem by each hero data Id.
		/// </summary>
		public void UpdateCacheHero(int heroId = -1)
		{
			int levelHeroUpgrade = BaseUser.Instance.InfoData.GetLevelUpgrade(UpgradeType.Hero);

			if (heroId >= 0)
			{
				BaseHeroData heroData = Singleton<BaseData>.Instance.GetLocalData<BaseHeroData>(LocalDataType.Hero, heroId);

				HeroItem heroItem = BaseUser.Instance.InfoData.GetHeroItem(heroId);

				if (heroData != null)
				{
					List<RuneItem> runeItems = BaseUser.Instance.AssetsoryData.RuneData.GetHeroRunes(heroId);
					heroData.UpdateCacheData(heroItem.Level, levelHeroUpgrade, runeItems);
				}
			}
			else
			{
				var listHeroData = Singleton<BaseData>.Instance.GetAllLocalData<BaseHeroData>(LocalDataType.Hero);

				if (listHeroData != null)
				{
					for (int i = 0; i < listHeroData.Count; i++)
					{
						BaseHeroData heroData = listHeroData[i];

						HeroItem heroItem = BaseUser.Instance.InfoData.GetHeroItem(heroData.Id);

						List<RuneItem> runeItems = BaseUser.Instance.AssetsoryData.RuneData.GetHeroRunes(heroItem.Id);
						heroData.UpdateCacheData(heroItem.Level, levelHeroUpgrade, runeItems);
					}
				}
			}
		}
	}
}
