// Stand-in for Google Play Games saved games (GooglePlayGames.BasicApi.SavedGame): each save is a file named after
// the save under Application.persistentDataPath/savedgames, so cloud backup and restore work on this machine.
using System;
using System.IO;
using UnityEngine;

namespace GooglePlayGames.BasicApi.SavedGame
{
    public enum SavedGameRequestStatus
    {
        Success,
        TimeoutError,
        InternalError,
        AuthenticationError,
        BadInputError
    }

    public enum SelectUIStatus
    {
        SavedGameSelected,
        UserClosedUI,
        InternalError,
        TimeoutError,
        AuthenticationError,
        BadInputError
    }

    public enum ConflictResolutionStrategy
    {
        UseLongestPlaytime,
        UseOriginal,
        UseUnmerged
    }

    /// <summary>
    /// Only the name and description here; the plugin's metadata also has open state, played time
    /// and last-modified time.
    /// </summary>
    public interface ISavedGameMetadata
    {
        string Filename { get; }
        string Description { get; }
    }

    public struct SavedGameMetadataUpdate
    {
        public string UpdatedDescription { get; private set; }

        public class Builder
        {
            private string description;

            public Builder WithUpdatedDescription(string description)
            {
                this.description = description;
                return this;
            }

            // Played time only matters for resolving conflicts between devices, which do not arise here.
            public Builder WithUpdatedPlayedTime(TimeSpan playedTime)
            {
                return this;
            }

            public SavedGameMetadataUpdate Build()
            {
                return new SavedGameMetadataUpdate { UpdatedDescription = description };
            }
        }
    }

    public interface ISavedGameClient
    {
        void OpenWithAutomaticConflictResolution(string filename, DataSource source, ConflictResolutionStrategy resolutionStrategy,
            Action<SavedGameRequestStatus, ISavedGameMetadata> callback);
        void ShowSelectSavedGameUI(string uiTitle, uint maxDisplayedSavedGames, bool showCreateSaveUI, bool showDeleteSaveUI,
            Action<SelectUIStatus, ISavedGameMetadata> callback);
        void ReadBinaryData(ISavedGameMetadata metadata, Action<SavedGameRequestStatus, byte[]> completedCallback);
        void CommitUpdate(ISavedGameMetadata metadata, SavedGameMetadataUpdate updateForMetadata, byte[] updatedBinaryData,
            Action<SavedGameRequestStatus, ISavedGameMetadata> callback);
    }

    internal sealed class LocalSavedGame : ISavedGameMetadata
    {
        public string Filename { get; set; }
        public string Description { get; set; }
    }

    // There is one save slot per name and only one device, so there are no conflicts to resolve.
    internal sealed class LocalSavedGameClient : ISavedGameClient
    {
        private static string Folder => Path.Combine(Application.persistentDataPath, "savedgames");

        private static string PathOf(ISavedGameMetadata game) => Path.Combine(Folder, game.Filename + ".sav");

        public void OpenWithAutomaticConflictResolution(string filename, DataSource source, ConflictResolutionStrategy resolutionStrategy,
            Action<SavedGameRequestStatus, ISavedGameMetadata> callback)
        {
            // Any name the file system allows passes here, more than the plugin allows (letters,
            // digits and - . _ ~, up to 100 characters).
            if (string.IsNullOrEmpty(filename) || filename.IndexOfAny(Path.GetInvalidFileNameChars()) >= 0)
            {
                callback(SavedGameRequestStatus.BadInputError, null);
                return;
            }
            // The description is empty even for a stored save here, unlike the plugin, which
            // returns the saved one.
            callback(SavedGameRequestStatus.Success, new LocalSavedGame { Filename = filename, Description = string.Empty });
        }

        // No picker to show: the newest save is chosen, or a new one (with no name yet) when there is none.
        public void ShowSelectSavedGameUI(string uiTitle, uint maxDisplayedSavedGames, bool showCreateSaveUI, bool showDeleteSaveUI,
            Action<SelectUIStatus, ISavedGameMetadata> callback)
        {
            string newest = null;
            if (Directory.Exists(Folder))
            {
                DateTime newestTime = DateTime.MinValue;
                foreach (string file in Directory.GetFiles(Folder, "*.sav"))
                {
                    if (File.GetLastWriteTimeUtc(file) > newestTime)
                    {
                        newestTime = File.GetLastWriteTimeUtc(file);
                        newest = Path.GetFileNameWithoutExtension(file);
                    }
                }
            }
            if (newest == null && !showCreateSaveUI)
            {
                callback(SelectUIStatus.UserClosedUI, null);
                return;
            }
            callback(SelectUIStatus.SavedGameSelected, new LocalSavedGame { Filename = newest ?? string.Empty, Description = string.Empty });
        }

        /// <summary>
        /// Reads with any metadata here, where the plugin needs it open.
        /// </summary>
        public void ReadBinaryData(ISavedGameMetadata metadata, Action<SavedGameRequestStatus, byte[]> completedCallback)
        {
            try
            {
                string path = PathOf(metadata);
                completedCallback(SavedGameRequestStatus.Success, File.Exists(path) ? File.ReadAllBytes(path) : new byte[0]);
            }
            catch (IOException)
            {
                completedCallback(SavedGameRequestStatus.InternalError, null);
            }
        }

        /// <summary>
        /// Any metadata can be written here, again and again, unlike the plugin, which commits only
        /// open metadata and closes it after.
        /// </summary>
        public void CommitUpdate(ISavedGameMetadata metadata, SavedGameMetadataUpdate updateForMetadata, byte[] updatedBinaryData,
            Action<SavedGameRequestStatus, ISavedGameMetadata> callback)
        {
            try
            {
                Directory.CreateDirectory(Folder);
                File.WriteAllBytes(PathOf(metadata), updatedBinaryData);
            }
            catch (IOException)
            {
                callback(SavedGameRequestStatus.InternalError, metadata);
                return;
            }
            callback(SavedGameRequestStatus.Success, new LocalSavedGame
            {
                Filename = metadata.Filename,
                Description = updateForMetadata.UpdatedDescription ?? metadata.Description
            });
        }
    }
}
