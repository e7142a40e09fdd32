#define E_LOG

using System;
using DG.Tweening;

using GooglePlayGames;
using GooglePlayGames.BasicApi;
using GooglePlayGames.BasicApi.SavedGame;

using UnityEngine;
using UnityEngine.SocialPlatforms;
using CompressString;

namespace SocialTD2
{
	public class TDLogin
	{
		private bool m_saving;

		private bool fetchingToken = false;
		private System.Action<bool> callback;

		private string receivedCode = string.Empty;
		private string googleIdToken = string.Empty;
		private string googleAccessToken = string.Empty;
		private string email = string.Empty;
		private string displayName = string.Empty;
		private string phoneNumber = string.Empty;
		private string id = string.Empty;
		private string saveString = string.Empty;
		static string m_saveName = "game_save_td2";
		#if E_LOG
		private Firebase.DependencyStatus dependencyStatus = Firebase.DependencyStatus.UnavailableOther;
		#endif
		public TDLogin ()
		{
		}

		#if E_LOG
		public string UserId {
			get {
				return ((GooglePlayGames.PlayGamesLocalUser)Social.localUser).GetIdToken ();
			}
		}

		public void Quit ()
		{
		}

		internal void Login(System.Action<bool> callback)
		{
			GoogleSignIn (callback);
		}

		public void LoadFromCloud (System.Action<bool> callback)
		{
			if (Authenticated) {
				this.callback = callback;
				Log.Info ("Loading game progress from the cloud.");
				m_saving = false;

				((PlayGamesPlatform)Social.Active).SavedGame.OpenWithAutomaticConflictResolution (m_saveName,
					DataSource.ReadCacheOrNetwork,
					ConflictResolutionStrategy.UseLongestPlaytime, SavedGameOpened);
			} else {
				if (callback != null) {
					callback (false);
				}
				Log.Info ("Not authenticated!");
			}
		}

		public bool Authenticated {
			get {
				return Social.Active.localUser.authenticated;
			}
		}

		public int AuthProvider {
			get {
				return 1;
			}
		}
		public string GetUserID()
		{
			string userid = string.Empty;
			try
			{
				userid = (Social.localUser as GooglePlayGames.PlayGamesLocalUser).id;
				if (userid == null) {
					userid = string.Empty;
				}
			}catch{}

			return userid;
		}

		public string GetNameUser()
		{
			string userName = string.Empty;
			try
			{
				userName = (Social.localUser as GooglePlayGames.PlayGamesLocalUser).userName;
				if (userName == null) {
					userName = string.Empty;
				}
			}catch{}
			return userName;
		}

		public void SaveToCloud (System.Action<bool> callback)
		{
			if (Authenticated) {
				this.callback = callback;
				Log.Info ("Saving progress to the cloud... filename: " + m_saveName);
				m_saving = true;

				if (string.IsNullOrEmpty (m_saveName)) {
					var saveDescription = GlobalFunction.GetText("social/title_save_game");
					((PlayGamesPlatform)Social.Active).SavedGame.ShowSelectSavedGameUI (saveDescription,
						4,
						true,
						true,
						SavedGameSelected);
				} else {
					((PlayGamesPlatform)Social.Active).SavedGame.OpenWithAutomaticConflictResolution (m_saveName,
						DataSource.ReadCacheOrNetwork,
						ConflictResolutionStrategy.UseLongestPlaytime, SavedGameOpened);
				}
			} else {
				if (callback != null) {
					callback (false);
				}
				Log.Info ("Not authenticated!");
			}
		}

		public string GetDataCloud()
		{
			return saveString;
		}

		public void SavedGameSelected (SelectUIStatus status, ISavedGameMetadata game)
		{
			if (status == SelectUIStatus.SavedGameSelected) {
				string filename = game.Filename;
				Debug.Log ("opening saved game:  " + game);

				if (m_saving) {
					if (filename == null || filename.Length == 0) {
						filename = "save" + System.DateTime.Now.ToBinary ();
					}
				}

				((PlayGamesPlatform)Social.Active).SavedGame.OpenWithAutomaticConflictResolution (
					filename,
					DataSource.ReadCacheOrNetwork,
					ConflictResolutionStrategy.UseLongestPlaytime, SavedGameOpened);
			} else {
				Log.Warning ("Error selecting save game: " + status);
			}
		}

		private void GoogleSignIn (System.Action<bool> callback)
		{
			PlayGamesClientConfiguration config = new PlayGamesClientConfiguration.Builder ()
				.EnableSavedGames ().RequestEmail ().RequestServerAuthCode (false).RequestIdToken ().Build ();

			PlayGamesPlatform.InitializeInstance (config);
			PlayGamesPlatform.DebugLogEnabled = SingletonMonoBehaviour<LockScene>.Instance.IsTest;
			PlayGamesPlatform.Activate ();
			Social.localUser.Authenticate ((bool success) => {
				if (success) {
					ILocalUser googleUser = PlayGamesPlatform.Instance.localUser;

					displayName = googleUser.userName;
					id = googleUser.id;
					email = ((PlayGamesLocalUser)Social.localUser).Email;
					googleIdToken = ((PlayGamesLocalUser)Social.localUser).GetIdToken ();
					googleAccessToken = PlayGamesPlatform.Instance.GetServerAuthCode ();

					Log.InfoFormat ("User signed in successfully: {0} ({1})", googleUser.userName, googleUser.id);
					Log.Info ("TOKEN: " + (string.IsNullOrEmpty (googleIdToken) ? "none" : "received"));
					if (callback != null) {
						callback (true);
					}
				} else {
					Log.Warning ("User Signed Failed");
					if (callback != null) {
						callback (false);
					}
				}
			});
		}

		void GoogleSignOut ()
		{
			((PlayGamesPlatform)Social.Active).SignOut ();
		}

		private void SavedGameOpened (SavedGameRequestStatus status, ISavedGameMetadata game)
		{
			if (status == SavedGameRequestStatus.Success) {
				if (m_saving) {
					byte[] savedData = ToBytes(Data.BaseUser.Instance.GetDataCloud());

					System.TimeSpan playedTime = GlobalFunction.TotalPlayingTime;

					var updatedMetadata = new SavedGameMetadataUpdate.Builder ()
						.WithUpdatedPlayedTime (playedTime)
						.WithUpdatedDescription ("Saved Game at " + System.DateTime.Now)
						.Build ();

					((PlayGamesPlatform)Social.Active).SavedGame.CommitUpdate (
						game,
						updatedMetadata,
						savedData,
						SavedGameWritten);
				} else {
					((PlayGamesPlatform)Social.Active).SavedGame.ReadBinaryData (game, SavedGameLoaded);
				}
			} else {
				Log.Warning ("Error opening game: " + status);
				if (callback != null) {
					callback (false);
				}
			}
		}

		private void SavedGameLoaded (SavedGameRequestStatus status, byte[] data)
		{
			if (status == SavedGameRequestStatus.Success) {
				Log.Info ("SaveGameLoaded, success=" + status);
				ProcessCloudData (data);
				if (callback != null) {
					callback (true);
				}
			} else {
				Log.Warning ("Error reading game: " + status);
				if (callback != null) {
					callback (false);
				}
			}
		}

		private void SavedGameWritten (SavedGameRequestStatus status, ISavedGameMetadata game)
		{
			if (status == SavedGameRequestStatus.Success) {
				Log.Info ("Game " + game.Description + " written");
				if (callback != null) {
					callback (true);
				}
			} else {
				Log.Warning ("Error saving game: " + status);
				if (callback != null) {
					callback (false);
				}
			}
		}

		private void MergeWith (string other)
		{
			if (!string.IsNullOrEmpty (other)) {
				saveString = StringCompressor.DecompressString (other);
			} else {
				Log.Warning ("Loaded save string doesn't have any content");
			}

		}

		private void ProcessCloudData (byte[] cloudData)
		{
			if (cloudData == null) {
				Debug.Log ("No data saved to the cloud yet...");
				return;
			}
			Debug.Log ("Decoding cloud data from bytes.");
			string progress = FromBytes (cloudData);

			Debug.Log ("Merging with existing game progress.");
			MergeWith (progress);
		}

		#region CloudData
		byte[] ToBytes (string saveString)
		{
			byte[] bytes = System.Text.Encoding.UTF8.GetBytes (saveString);
			return bytes;
		}

		string FromBytes (byte[] bytes)
		{
			string saveString = System.Text.Encoding.UTF8.GetString (bytes);
			return saveString;
		}
		#endregion
		#endif
	}
}
