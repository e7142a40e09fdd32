/*
 * Loads a level's CSV text asset into the GameData singleton. Start gold, health and the wave
 * timers come from the first row, and on normal maps so do the star rates and tower locks; rows
 * become enemy spawn entries through SetEnemyStartInfo. Both entry points clear the enemy list
 * first and end by raising EventManager.OnReadMapDataDone, so listeners see GameData already
 * filled. Tournament maps add loop rows that copy an earlier wave's spawns under a new wave number
 * with their own increment value.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using Data;
using Gameplay;
using GameData = Gameplay.GameData;
using System;
using System.Collections.Generic;
using UnityEngine;

public class ReadMapData : Singleton<ReadMapData>
{
	/// <summary>
	/// One spawn entry of a tournament wave, buffered per wave before being handed to GameData;
	/// increment is passed on as SetEnemyStartInfo's last argument.
	/// </summary>
	public struct TournamentWaveItem
	{
		public int wave;

		public int no;

		public float time;

		public int id;

		public int gate;

		public float increment;

		public TournamentWaveItem(int wave, int no, float time, int id, int gate, float increase)
		{
			this.wave = wave;
			this.no = no;
			this.time = time;
			this.id = id;
			this.gate = gate;
			this.increment = increase;
		}

		/// <summary>
		/// The increment field is read from the column named increase, and a missing key or an
		/// unparsable value throws.
		/// </summary>
		public void ParseData(Dictionary<string, string> data)
		{
			this.wave = int.Parse(data["wave"]);
			this.no = int.Parse(data["no"]);
			this.time = float.Parse(data["time"]);
			this.id = int.Parse(data["id"]);
			this.gate = int.Parse(data["gate"]);
			this.increment = float.Parse(data["increase"]);
		}
	}

	/// <summary>
	/// Row 0 supplies the map settings but is also read as a spawn row by the loop below, so every
	/// row, the first included, needs wave, no, time, enemy_id and gate.
	/// </summary>
	public void StartReadMap(int id)
	{
		Singleton<GameData>.Instance.ClearListEnemy();
		TextAsset textAsset = Singleton<BaseData>.Instance.map_data[id];
		List<Dictionary<string, string>> list = CSVReader.Read(textAsset);
		Singleton<GameData>.Instance.StartGold = int.Parse(list[0]["gold"]);
		Singleton<GameData>.Instance.TotalHealth = int.Parse(list[0]["health"]);
		Singleton<GameData>.Instance.TimeShowButtonNextWave = int.Parse(list[0]["time_show_button_next"]);
		Singleton<GameData>.Instance.TimeAutoNextWave = int.Parse(list[0]["time_auto_next_wave"]);
		Singleton<GameData>.Instance.rate3Star = int.Parse(list[0]["rate_3_star"]);
		Singleton<GameData>.Instance.rate2Star = int.Parse(list[0]["rate_2_star"]);
		Singleton<GameData>.Instance.listLock.Clear();
		// tower_lock holds entries separated by '@', each made of three '_'-separated integers, so
		// "1_2_3@4_5_6" yields two TowerInfo records; an entry with fewer than three parts makes
		// parts[2] throw.
		string text = list[0]["tower_lock"];
		char[] separator = new char[]
		{
			'@'
		};
		string[] array = new string[8];
		array = text.Split(separator, StringSplitOptions.RemoveEmptyEntries);
		for (int i = 0; i < array.Length; i++)
		{
			if (array[i] != string.Empty)
			{
				string[] parts = new string[3];
				parts = array[i].Split(new char[]
				{
					'_'
				}, StringSplitOptions.RemoveEmptyEntries);
				Singleton<GameData>.Instance.listLock.Add(new TowerInfo(int.Parse(parts[0]), int.Parse(parts[1]), int.Parse(parts[2])));
			}
		}
		for (int j = 0; j < list.Count; j++)
		{
			int wave = int.Parse(list[j]["wave"]);
			int no = int.Parse(list[j]["no"]);
			float time = float.Parse(list[j]["time"]);
			int enemyID = int.Parse(list[j]["enemy_id"]);
			int gateway = int.Parse(list[j]["gate"]);
			// Normal maps always pass 1 as the final argument.
			Singleton<GameData>.Instance.SetEnemyStartInfo(wave, no, time, enemyID, gateway, 1f);
		}
		EventManager.OnReadMapDataDone();
	}

	/// <summary>
	/// Unlike StartReadMap this reads no star rates or tower locks; listLock is only cleared.
	/// </summary>
	public void ReadMapTournament(int id)
	{
		Singleton<GameData>.Instance.ClearListEnemy();
		TextAsset textAsset = Singleton<BaseData>.Instance.tournament_map_data[id];
		List<Dictionary<string, string>> list = CSVReader.Read(textAsset);
		Singleton<GameData>.Instance.StartGold = int.Parse(list[0]["gold"]);
		Singleton<GameData>.Instance.TotalHealth = int.Parse(list[0]["health"]);
		Singleton<GameData>.Instance.TimeShowButtonNextWave = int.Parse(list[0]["time_show_button_next"]);
		Singleton<GameData>.Instance.TimeAutoNextWave = int.Parse(list[0]["time_auto_next_wave"]);
		Singleton<GameData>.Instance.listLock.Clear();
		Dictionary<int, List<TournamentWaveItem>> tournamentWaveData = new Dictionary<int, List<TournamentWaveItem>>();
		// waveItems buffers the rows of currentWave. The buffer is stored in tournamentWaveData
		// whenever the wave number changes and again at the last row, which is why both branches
		// below check i == list.Count - 1.
		int currentWave = 0;
		int wave = 0;
		int no = 0;
		float time = 0f;
		int enemyID = 0;
		int gateway = 0;
		List<TournamentWaveItem> waveItems = new List<TournamentWaveItem>();
		float increment = 1f;
		for (int i = 0; i < list.Count; i++)
		{
			// A row with an empty loop column is a plain spawn row; a filled one copies a whole
			// earlier wave.
			if (string.IsNullOrEmpty(list[i]["loop"]))
			{
				increment = 1f;
				wave = int.Parse(list[i]["wave"]);
				no = int.Parse(list[i]["no"]);
				time = float.Parse(list[i]["time"]);
				enemyID = int.Parse(list[i]["enemy_id"]);
				gateway = int.Parse(list[i]["gate"]);
				if (wave == currentWave)
				{
					waveItems.Add(new TournamentWaveItem(wave, no, time, enemyID, gateway, increment));
					if (i == list.Count - 1)
					{
						tournamentWaveData[currentWave] = new List<TournamentWaveItem>(waveItems);
						waveItems.Clear();
					}
				}
				else
				{
					// Because currentWave starts at 0, a first row whose wave is not 0 also stores
					// an empty list under key 0.
					tournamentWaveData[currentWave] = new List<TournamentWaveItem>(waveItems);
					waveItems.Clear();
					currentWave = wave;
					waveItems.Add(new TournamentWaveItem(wave, no, time, enemyID, gateway, increment));
					if (i == list.Count - 1)
					{
						tournamentWaveData[currentWave] = new List<TournamentWaveItem>(waveItems);
						waveItems.Clear();
					}
				}
			}
			else
			{
				// loop names an earlier wave key, which must already be stored or the lookup
				// tournamentWaveData[loopWave] throws. increment is given in hundredths, e.g. 150
				// becomes 1.5f.
				int loopWave = int.Parse(list[i]["loop"]);
				wave = int.Parse(list[i]["wave"]);
				increment = int.Parse(list[i]["increment"]) / 100f;
				if (wave != currentWave)
				{
					tournamentWaveData[currentWave] = new List<TournamentWaveItem>(waveItems);
					waveItems.Clear();
					currentWave = wave;
				}
				currentWave = wave;
				waveItems = new List<TournamentWaveItem>(tournamentWaveData[loopWave]);
				for (int j = 0; j < waveItems.Count; j++)
				{
					// Each copied item keeps no, time, id and gate but takes the new wave number
					// and this row's increment.
					waveItems[j] = new TournamentWaveItem(currentWave, waveItems[j].no, waveItems[j].time, waveItems[j].id, waveItems[j].gate, increment);
				}
				tournamentWaveData[currentWave] = new List<TournamentWaveItem>(waveItems);
				waveItems.Clear();
				// Advancing currentWave lets a following plain row with the next wave number
				// append to the cleared buffer instead of being treated as a wave change.
				currentWave++;
			}
		}
		// Every buffered item, loop copies included, is registered with its own increment.
		foreach (KeyValuePair<int, List<TournamentWaveItem>> current in tournamentWaveData)
		{
			foreach (TournamentWaveItem item in current.Value)
			{
				Singleton<GameData>.Instance.SetEnemyStartInfo(item.wave, item.no, item.time, item.id, item.gate, item.increment);
			}
		}
		EventManager.OnReadMapDataDone();
	}
}
