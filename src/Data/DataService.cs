using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using UnityEngine;

namespace Data
{
	public class DataService : Singleton<DataService>
	{
		public enum VerifyResponseCode
		{
			Normal,
			ShouldUpdate,
			ForceUpdate,
			None
		}

		VerifyResponseCode tournamentVerifyResponseCode = VerifyResponseCode.None;

		public string RootPath
		{
			get
			{
				return Application.dataPath + "/Parameters";
			}
		}

		string ApiVersion
		{
			get
			{
				return "1";
			}
		}

		public string TournamentVersion
		{
			get
            {
				return "2";
			}
        }

		public VerifyResponseCode TournamentVerifyResponseCode
        {
			get
            {
				return tournamentVerifyResponseCode;
            }
        }

		public enum Platform { Android, iOS, Other };

		public bool CheckCanPlayTournament()
        {
			if(tournamentVerifyResponseCode == VerifyResponseCode.Normal
				|| tournamentVerifyResponseCode == VerifyResponseCode.ShouldUpdate)
            {
				return true;
            }
			else if(tournamentVerifyResponseCode == VerifyResponseCode.ForceUpdate)
            {
				return false;
            }

			return false;
        }

		public void VerifyTournamentVersion(Action<ParseVerifyGameVersion> callback, bool isShowLoading = true)
        {
			var platform = (int)Platform.Android;

#if UNITY_IOS
			platform = (int)Platform.iOS;
#endif

			var parameters = new Newtonsoft.Json.Linq.JObject
			{
				{ "version", TournamentVersion },
				{ "platform", platform }
			};

			var url = SingletonMonoBehaviour<LockScene>.Instance.GameVersionUri;

			if(SingletonMonoBehaviour<LockScene>.Instance.IsTest)
            {
				url = SingletonMonoBehaviour<LockScene>.Instance.GameVersionUriTest;
			}

			SingletonMonoBehaviour<GameClient>.Instance.GetFromUrl(url, null, parameters,
				(result, code) =>
				{
					ParseVerifyGameVersion parseData = null;

					try
					{
						parseData = JsonConvert.DeserializeObject<ParseVerifyGameVersion>(result);
					}
					catch
					{
					}

					if(parseData != null)
                    {
						tournamentVerifyResponseCode = parseData.code;
                    }

					if (callback != null)
					{
						callback(parseData);
					}
				},
				isShowLoading);
		}

		public void GetData(string fileName, int dataType, Action<string, int> callback, bool isShowLoading = true)
		{
			Newtonsoft.Json.Linq.JObject parameters = new Newtonsoft.Json.Linq.JObject
			{
				{ "api_version", ApiVersion },
				{ "data_type", dataType },
				{ "file_name", fileName }
			};

			SingletonMonoBehaviour<GameClient>.Instance.Get("data/get", parameters, null, (string result, int code) =>
			{
				if (callback != null)
				{
					callback(result, code);
				}
			},
			isShowLoading);
		}

		public class ParseVerifyGameVersion
		{
			public VerifyResponseCode code;

			public ParseVerifyGameVersionData data;

			public class ParseVerifyGameVersionData
			{
				public string message;

				public string storeUrl;

				public DateTime dateTime;
			}
		}

		public void GetVersion(Action<Dictionary<int, Dictionary<string, int>>, int> callback, bool isShowLoading = true)
		{
			UserInfo userInfo = BaseUser.Instance.UserInfoData;

			Newtonsoft.Json.Linq.JObject parameters = new Newtonsoft.Json.Linq.JObject
			{
				{ "api_version", ApiVersion }
			};

			SingletonMonoBehaviour<GameClient>.Instance.Get("data/get-version", parameters, null, (string result, int code) =>
			{
				if (callback != null)
				{
					Dictionary<int, Dictionary<string, int>> dict = null;

					try
					{
						dict = JsonConvert.DeserializeObject<Dictionary<int, Dictionary<string, int>>>(result);
					}
					catch
					{

					}

					callback(dict, code);
				}
			},
			isShowLoading);
		}

		public void ReadFile(string path, Action<string> callback)
		{
			string result_data = string.Empty;
			string text = string.Empty;

			if (File.Exists(path))
			{
				using (StreamReader sr = new StreamReader(path))
				{
					while ((text = sr.ReadLine()) != null)
					{
						result_data += text;
					}
					sr.Close();
					Log.Info("[DataRead] Data read: " + result_data);
				}
			}
			else
			{
				Log.Info("[ReadFile] path not found!");
			}

			if (callback != null)
				callback(result_data);
		}

		public void WriteFile(string path, string data, Action<bool> callback)
		{
			bool state = false;

			if (File.Exists(path))
			{
				try
				{
					using (StreamWriter outputFile = new StreamWriter(path))
					{
						outputFile.Write(data);
						outputFile.Close();
						state = true;
					}
				}
				catch
				{

				}
			}
			else
			{
				Log.Info("[WriteFile] path not found!");
			}

			Log.Info("[WriteFile] path: " + path + "\nresult: " + state + "\nvalue: \n" + data);

			if (callback != null)
				callback(state);
		}

		public void WriteAllText(string path, string data, Action<bool> callback)
		{
			if (File.Exists(path))
			{
				try
				{
					File.WriteAllText(path, data);

					if (callback != null)
					{
						callback(true);
					}
				}
				catch
				{
					if (callback != null)
					{
						callback(false);
					}
				}
			}
			else
			{
				Log.Info("[WriteFile] path not found!");

				if (callback != null)
				{
					callback(false);
				}
			}
		}
	}
}
