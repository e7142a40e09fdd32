/*
 * Drives the main menu's start-up. On a fresh entry it creates the notification center if there is
 * none, initialises the game client and starts a callback chain: time sync, social login, saving
 * the user's login info, ranking fetch, version check and an optional data file download, with
 * each path of the chain ending in ReadData. ReadData sets canPlay and isComplete. IEWaitStartGame
 * polls isComplete, then either fills the loading bar, whose completion callback is
 * HandleOnLoadingComplete, or calls that handler itself. The canPlay flag turns the later steps
 * into no-ops once local data has been read, so an early loading-bar finish and the network chain
 * never read data twice.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using UI;
using Data;
using Ads;
using Unit;
using Quest;
using Tournament;
using SocialTD2;

public class MainMenuScene : SSController
{
	public GameObject readyGo;
	public GameObject SettingGo;
	public TextAsset text;
	
	private bool isShowLoading = false;
	private float countCurrent = 0;
	/// <summary>
	/// Cached in OnSet; its OpenLoadingBar flag picks between the loading-bar path and the direct
	/// path, both here and in IEWaitStartGame.
	/// </summary>
	private LockScene lockScene;
	/// <summary>
	/// Set true only by ReadData; PlayGame, VerifyGameVersion, CheckUpdateData and ReadData all
	/// check it before acting.
	/// </summary>
	private bool canPlay = false;
	/// <summary>
	/// Polled every frame by IEWaitStartGame; ReadData sets it together with canPlay.
	/// </summary>
	private bool isComplete = false;
	private bool isCheckUpdateData = false;
	private bool IsReloadData
	{
		get;
		set;
	}
	
	private float timeOut
	{
		get;
		set;
	}
	
	/// <summary>
	/// Read only in HandleOnLoadingComplete, where ForceUpdate blocks the local data fallback.
	/// </summary>
	private DataService.VerifyResponseCode code;
	public override void OnSet (object data)
	{
		base.OnSet (data);
		
		// Only a boxed bool switches to the reload path; null or any other type leaves
		// IsReloadData false.
		if (data != null && data is bool) 
		{
			IsReloadData = (bool)data;
		}
		
		lockScene = SingletonMonoBehaviour<LockScene>.Instance;
		readyGo.SetActive(false);

		if (lockScene.OpenLoadingBar)
		{
			LoadingBar.Instance.ShowLoadingMainMenu(GameClient.Instance.TimeOut, 10);
			LoadingBar.Instance.UpdateProgress (90);
			// Wiring the completion callback makes HandleOnLoadingComplete run when the bar
			// finishes or its time runs out.
			LoadingBar.Instance.OnLoadingComplete = HandleOnLoadingComplete;
		} else {
			// Without the loading bar the ready button shows at once, and HandleOnLoadingComplete
			// is called later from IEWaitStartGame.
			SSSceneManager.Instance.ShowLoading(0, 0, true);
			readyGo.SetActive(true);
		}

		if(!IsReloadData)
		{
			BaseUser.Instance.LoadVersionData ();
			
			// kiểm tra trên map có NotificationCenter
			if (NotificationCenter.DefaultCenter == null) 
			{
				NotificationCenter.CreateDefaultCenter();
			}
			
			GameClient.Instance.Init ();
			StartGame ();
		}
		else 
		{
			ReadData ();
		}
	}
	
	/// <summary>
	/// If the chain has not yet read data and the server did not demand a forced update, local data
	/// is read so the menu can still open. The ready button is then shown and the news feed
	/// checked.
	/// </summary>
	private void HandleOnLoadingComplete ()
	{
		if (!canPlay && code != DataService.VerifyResponseCode.ForceUpdate)
		{
			Log.Info ("[WhileTimeOut] Set data local");
			ReadData ();
		}
		
		SSSceneManager.Instance.HideLoading (false);
		if (readyGo != null)
		{
			readyGo.SetActive (true);
		}
		
		CheckAndShowNewsFeed ();
	}

	public void OnClickShowNewFeeds()
	{
		ShowNewsFeed ();
	}
	
	public void PlayGame()
	{
		// canPlay is false when ReadData never ran, for instance under a forced update, so a
		// maintenance notice replaces going home.
		if (canPlay)
		{
			SSSceneManager.Instance.GoHome ();
		} else {
			GlobalFunction.ShowNotifyPopup(GlobalFunction.GetText("social/server_maintain"));
		}
	}
	
	/// <summary>
	/// Uses the news text's length as a change marker. With a stored count of 0 and a 320-character
	/// text, it stores 320 and pops the feed; a later launch with the same length shows nothing. An
	/// empty text never pops up.
	/// </summary>
	private void CheckAndShowNewsFeed() {
		int oldCount = PlayerPrefs.GetInt(ConstantKey.COUNT_NEWSFEED_CHECK, 0);
		string nf = text.text;
		if(!string.IsNullOrEmpty(nf) && oldCount != nf.Length) {
			PlayerPrefs.SetInt(ConstantKey.COUNT_NEWSFEED_CHECK, nf.Length);
			ShowNewsFeed();
		}
	}
	
	private void ShowNewsFeed()
	{
		// Keeps a second copy of the feed from stacking when it is already open.
		if(!SSSceneManager.Instance.IsSceneInAnyStack(Constant.SceneName.NewsFeedScene)) {
			SSSceneManager.Instance.PopUp(Constant.SceneName.NewsFeedScene, text.text);
		}
	}

	private void StartGame()
	{
		timeOut = GameClient.Instance.TimeOut;
		// Both flags are reset before the coroutine starts, so IEWaitStartGame waits for this
		// run's ReadData.
		SetCanPlay (false);
		SetLoadComplete (false);
		
		StartCoroutine (IEWaitStartGame ());
		Invoke ("IShowNewFeed", 1);
		MainMenuController.Instance.UpdateLanguage ();
		HudTextManager.Instance.Init ();
		UpdateCurrentTime (Login);
	}
	
	private void UpdateCurrentTime (Action<bool> callback)
	{
		Log.Info ("[MainMenu] Update current time");
		
		float timeOut = GameClient.Instance.TimeOut;
		TimeManager timeManager = TimeManager.Instance;
		
		LoadingBar.Instance.UpdateTimeRemain (timeOut);
		// Offline, the clock falls back to device UTC and the callback gets false; online, the
		// time manager's result is passed on.
		if (GlobalFunctionMonoBehaviour.Instance.IsConnect)
		{
			timeManager.UpdateCurrentTime ((result) =>
			{
				if (callback != null)
				{
					callback (result);
				}
			});
		} else {
			timeManager.Setup (DateTime.UtcNow);
			if (callback != null)
			{
				callback (false);
			}
		}
	}

	private void Login (bool isTimeServer)
	{
		Log.Info ("[MainMenu] Login");
		// Whatever the social init reports, the callback saves the login identity and fetches
		// ranking data, whose callback continues to VerifyGameVersion.
		SocialManager.Instance.Init((result) =>
		{
			SetUserInfoLogin();
			UpdateUserNameFromServer(VerifyGameVersion);
			SocialManager.Instance.Analytics.Init();
			AdsManager.Instance.Init();
		});
	}
	
	private void SetUserInfoLogin ()
	{
		BaseUser.Instance.LoadUserInfoData ();
		BaseUser.Instance.LoadSettingData ();
		UserInfo userInfoData = BaseUser.Instance.UserInfoData;
		userInfoData.token_id = SocialManager.Instance.Logins.GetUserID ();
		userInfoData.auth_provider = SocialManager.Instance.Logins.AuthProvider;
		userInfoData.google_name = SocialManager.Instance.Logins.GetNameUser ();
		userInfoData.SaveData ();
	}

	private void UpdateUserNameFromServer (Action<bool> callback = null)
	{
		TournamentService.Instance.GetPlayerRankingData((resultCode) =>
		{
			if (callback != null)
			{
				// Always true, whatever resultCode is, so the chain goes on.
				callback (true);
			}
		});
	}

	private void VerifyGameVersion (bool resultUpdateUserInfo)
	{
		Log.Info ("[MainMenu] VerifyVersion");
		// Returns early when the local data fallback has already run.
		if (canPlay)
		{
			return;
		}
		
		LoadingBar.Instance.UpdateTimeRemain (timeOut);
		if (GlobalFunctionMonoBehaviour.Instance.IsConnect)
		{
			DataService.Instance.VerifyTournamentVersion ((DataService.ParseVerifyGameVersion data) =>
			{
				CheckUpdateData ();
			}, false);
		} else {
			CheckUpdateData ();
		}
	}

	void IShowNewFeed ()
	{
	}
	
	IEnumerator IEWaitStartGame()
	{
		while (!isComplete)
		{
			yield return null;
		}
		
		// Setting the bar to 100 lets the bar's own completion callback call
		// HandleOnLoadingComplete.
		if (lockScene.OpenLoadingBar)
		{
			Log.Info ("[Loading] Finish loading");
			
			LoadingBar.Instance.UpdateTimeRemain (1f);
			LoadingBar.Instance.UpdateProgress (100);
		} else {
			HandleOnLoadingComplete ();
		}
		
	}

	private void SetLoadComplete (bool value)
	{
		isComplete = value;
	}
	
	private void SetCanPlay (bool value)
	{
		canPlay = value;
	}
	
	/// <summary>
	/// Each branch ends in ReadData: offline, update disabled, null version data, no newer files,
	/// or after the downloads. Downloaded versions are saved only if the coroutine reports success.
	/// </summary>
	private void CheckUpdateData ()
	{
		if (canPlay)
		{
			return;
		}
		Log.Info ("[MainMenu] Check update data");
		
		LoadingBar.Instance.UpdateTimeRemain (GameClient.Instance.TimeOut);
		if (GlobalFunctionMonoBehaviour.Instance.IsConnect)
		{
			if (SingletonMonoBehaviour<LockScene>.Instance.OpenUpdateVersionData)
			{
				DataService.Instance.GetVersion ((data, code) =>
				{
					Log.Info ("[CheckUpdateData] callback get version");
					if (data != null)
					{
						List<UpdateFileItem> files = GetListUpdateFiles (data);
						if (files.Count > 0)
						{
							StartCoroutine (IEUpdateFile (files, (success) =>
							{
								if (success)
								{
									BaseUser.Instance.DataVersion.SaveData ();
								}
								ReadData ();
								
								Log.Info ("[GetVersion] Update data: " + success);
							}));
						} else {
							ReadData ();
						}
					} else {
						Log.Info ("[GetVersion] get version data null");
						ReadData ();
					}
				}, false);
			} else {
				ReadData ();
			}
		} else {
			ReadData ();
		}
	}
	
	/// <summary>
	/// One server file to download: type is the data type as an int, and versionCurrent is the
	/// server's version, which is recorded after a successful write.
	/// </summary>
	public class UpdateFileItem
	{
		public int type;
		public string name;
		public int versionCurrent;
		public UpdateFileItem (int type, string name, int versionCurrent)
		{
			this.type = type;
			this.name = name;
			this.versionCurrent = versionCurrent;
		}
	}
	
	/// <summary>
	/// Flattens the server map of type to file name to version into items whose local version is
	/// lower. A local version of 3 against a server's 4 is kept; equal versions are skipped. A null
	/// map yields an empty list.
	/// </summary>
	private List<UpdateFileItem> GetListUpdateFiles (Dictionary<int, Dictionary<string, int>> files)
	{
		List<UpdateFileItem> list = new List<UpdateFileItem> ();
		if (files == null)
		{
			return list;
		}
		foreach (KeyValuePair<int, Dictionary<string, int>> item in files)
		{
			if (item.Value != null)
			{
				foreach (KeyValuePair<string, int> child in item.Value)
				{
					if (CheckCanUpdate(item.Key, child.Key, child.Value))
					{
						list.Add (new UpdateFileItem (item.Key, child.Key, child.Value));
					}
				}
			}
		}
		return list;
	}

	private bool CheckCanUpdate(int type, string fileName, int versionServer)
	{
		return BaseUser.Instance.DataVersion.GetVersion(type, fileName) < versionServer;
	}

	/// <summary>
	/// Downloads one file at a time. Each write callback sets isStep, and the loop waits for it or
	/// for TimeOut seconds of frame time before moving on. A file's local version is raised only
	/// when its write succeeds.
	/// </summary>
	private IEnumerator IEUpdateFile (List<UpdateFileItem> files, Action<bool> callback)
	{
		int count = 0;
		if (files != null)
		{
			ReadFile fileData = SingletonMonoBehaviour<MainMenuController>.Instance.fileData;
			
			bool isStep = false;
			for (int i = 0; i < files.Count; i++)
			{
				UpdateFileItem item = files[i];
				DataService.Instance.GetData (item.name, item.type, (result, code) =>
				{
					if (code == GameClientStatusCode.Success)
					{
						if (!string.IsNullOrEmpty (result))
						{
							// The target path is RootPath plus the folder ReadFile finds for this
							// type and name.
							DataService.Instance.WriteFile (DataService.Instance.RootPath + fileData.GetPathFrom ((DataType)item.type, item.name), result, (success) =>
							{
								if (success)
								{
									BaseUser.Instance.DataVersion.SetVersion (item.type, item.name, item.versionCurrent);
								}
								isStep = true;
							});
						} else {
							Log.Info ("[WriteData] Value is empty, file name: " + item.name);
						}
					}
				});
				
				float timeOut = GameClient.Instance.TimeOut;
				float currentTime = 0;
				while (!isStep && currentTime < timeOut)
				{
					currentTime += Time.deltaTime;
					yield return null;
				}
				
				// Reset so this file's flag cannot end the next file's wait.
				isStep = false;
				currentTime = 0;
				count++;
			}
		} 
		
		if (callback != null)
		{
			callback (count == (files != null ? files.Count : 0));
		}
	}

	/// <summary>
	/// Runs its body once until canPlay is cleared. Controller init precedes quest init, and
	/// setting isComplete releases IEWaitStartGame.
	/// </summary>
	private void ReadData ()
	{
		if (canPlay)
		{
			return;
		}
		Log.Info ("[MainMenu] Read data game");
		MainMenuController.Instance.Init ();
		QuestManager.Instance.Init ();
		MainMenuController.Instance.UpdateLanguage ();
		SetCanPlay (true);
		SetLoadComplete (true);
	}
	
	private void DestroyAllCacheScene ()
	{
		string SceneName1 = Constant.SceneName.HeroScene;
		string SceneName4 = Constant.SceneName.UpgradeScene;
		string SceneName5 = Constant.SceneName.WorldMap;

		string SceneName6 = Constant.SceneName.QuestScene;
		string SceneName7 = Constant.SceneName.RuneScene;
		string SceneName8 = Constant.SceneName.TournamentScene;
		string SceneName9 = Constant.SceneName.ShopScene;
		string SceneName10 = Constant.SceneName.EncyclopediaScene;
		
		SSSceneManager.Instance.DestroyInactiveScenes (SceneName1, 
		                                               SceneName4, 
		                                               SceneName5, 
		                                               SceneName6, 
		                                               SceneName7, 
		                                               SceneName8, 
		                                               SceneName9,
		                                               SceneName10);
	}
	
	private void AutoGoHome ()
	{
		SSSceneManager.Instance.HideLoading(false);
		PlayGame();
	}
	
}
