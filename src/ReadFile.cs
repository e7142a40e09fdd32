/*
 * Maps a data type and an external file name to a relative path under that type's folder, which is
 * used when writing downloaded data files. On the first lookup, the serialized files list is
 * indexed by a "category.name" key, and GetPathFrom turns a hit into a path. FilePath derives its
 * enum category from its folder string.
 */
using System.Collections.Generic;
using System;

[Serializable]
public class ReadFile
{
	/// <summary>
	/// Built lazily on the first lookup and never rebuilt, so entries added to files afterwards are
	/// not found.
	/// </summary>
	private Dictionary<String, int> indexs;
	
	public List<FilePath> files;
	
	private int GetIndexFrom(Data.DataType category, string name)
	{
		// The enum part is its ToString name, matching the key built from each entry's category.
		string key = category + "." + name;
		
		if(indexs == null)
		{
			indexs = new Dictionary<string, int>();
			if(files != null)
			{
				for(int i = 0; i < files.Count; i++)
				{
					// When two entries share a category and name, the later index overwrites the
					// earlier one.
					indexs[files[i].category + "." + files[i].NameExternal] = i;
				}
			}
		}
		
		if(indexs.ContainsKey(key))
		{
			return indexs[key];
		}
		return -1;
	}
	
	public string GetPathFrom(Data.DataType category, string name)
	{
		int index = GetIndexFrom(category, name);
		if(index >= 0)
		{
			// A TOWER entry in folder "towers" with name "archer" yields "/towers/archer"; a miss
			// gives an empty string.
			return "/" + files[index].CategoryFolder + "/" + name;
		}
		return string.Empty;
	}
	
	[Serializable]
	public class FilePath
	{
		public Data.DataType category;
		public string CategoryFolder;
		public string NameExternal;
		/// <summary>
		/// The folder string picks the enum by exact, case-sensitive match; any other folder leaves
		/// category at the enum's default value.
		/// </summary>
		public FilePath(string category, string fileNameExternal)
		{
			this.CategoryFolder = category;
			this.NameExternal = fileNameExternal;
			
			if(category.Equals("enemies"))
			{
				this.category = Data.DataType.ENEMY;
			}
			else if(category.Equals("heroes"))
			{
				this.category = Data.DataType.HERO;
			}
			else if(category.Equals("maps"))
			{
				this.category = Data.DataType.CAMPAIGN_MAP;
			}
			else if(category.Equals("news"))
			{
				this.category = Data.DataType.NEW;
			}
			else if(category.Equals("powers"))
			{
				this.category = Data.DataType.POWER;
			}
			else if(category.Equals("quests"))
			{
				this.category = Data.DataType.QUEST;
			}
			else if(category.Equals("shops"))
			{
				this.category = Data.DataType.SHOP;
			}
			else if(category.Equals("socials"))
			{
				this.category = Data.DataType.SOCIAL;
			}
			else if(category.Equals("tournament_maps"))
			{
				this.category = Data.DataType.TOURNAMENT_MAP;
			}
			else if(category.Equals("tournament_config"))
			{
				this.category = Data.DataType.TOURNAMENT_CONFIG;
			}
			else if(category.Equals("towers"))
			{
				this.category = Data.DataType.TOWER;
			}
			else if(category.Equals("upgrades"))
			{
				this.category = Data.DataType.UPGRADE;
			}
			else if(category.Equals("archer"))
			{
				this.category = Data.DataType.ARCHER_TOWER_SKILL;
			}
			else if(category.Equals("barrack"))
			{
				this.category = Data.DataType.BARRACK_TOWER_SKILL;
			}
			else if(category.Equals("elf_barrack"))
			{
				this.category = Data.DataType.ELF_BARRACK_TOWER_SKILL;
			}
			else if(category.Equals("golem"))
			{
				this.category = Data.DataType.GOLEM_TOWER_SKILL;
			}
			else if(category.Equals("mage"))
			{
				this.category = Data.DataType.MAGE_TOWER_SKILL;
			}
		}
	}
}
