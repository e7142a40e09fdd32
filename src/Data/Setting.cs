/*
 * Stores language, music, sound and shake settings as ints and saves them as JSON under the
 * PlayerPrefs key "setting". The setters apply their effects immediately. The language setter
 * switches the localization code and raises a change event, and the music and sound setters mute
 * or unmute their audio sources. The music, sound and shake setters also save on each assignment.
 * InitData writes the fields directly, so defaults take effect without any of these side effects.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;
using Newtonsoft.Json;
using I2.Loc;

namespace Data
{
    [System.Serializable]
    public class Setting : IData
    {
        /// <summary>
        /// Holds an index into Language.LanguageType; saved under the JSON key "l".
        /// </summary>
        [JsonProperty("l")]
        int language;
        [JsonIgnore]
        public int OnLanguage
        {
            get
            {
                return language;
            }
            // Uses the enum member's name as the language code. The localization manager and the
            // separate LANGUAGE_LOCAL pref are updated only when the code differs from the current
            // one. The change event fires on every assignment.
            set
            {
                language = value;
                string strValue = ((Language.LanguageType)value).ToString();
                if (!strValue.Equals(LocalizationManager.CurrentLanguageCode))
                {
                    LocalizationManager.CurrentLanguageCode = strValue;
                    PlayerPrefs.SetInt(ConstantKey.LANGUAGE_LOCAL, value);
                }
                EventManager.LanguageChange();
            }
        }

        [JsonProperty("m")]
        int music;
        [JsonIgnore]
        public int OnMusic
        {
            get
            {
                return music;
            }
            set
            {
                music = value;
                var sound = SoundManager.Instance;
                // A value of 0 mutes the music, and any other value unmutes it. A missing BGM
                // source is skipped, but the value is still saved.
                if (value == 0)
                {
                    if (sound.BGM != null) sound.BGM.mute = true;
                }
                else
                {
                    if (sound.BGM != null)
                        sound.BGM.mute = false;
                }
                SaveData();
            }
        }

        [JsonProperty("s")]
        int sound;
        [JsonIgnore]
        public int OnSound
        {
            get
            {
                return sound;
            }
            set
            {
                sound = value;
                var soundManager = SoundManager.Instance;
                // A value of 0 mutes the sound effects and passes true to
                // SetStateMusicEnvironment; any other value unmutes them and passes false.
                if (value == 0)
                {
                    if (soundManager.soundFX != null) SoundManager.Instance.soundFX.mute = true;
                    soundManager.SetStateMusicEnvironment(true);
                }
                else
                {
                    if (soundManager.soundFX != null) SoundManager.Instance.soundFX.mute = false;
                    soundManager.SetStateMusicEnvironment(false);
                }
                SaveData();
            }
        }

        [JsonProperty("sh")]
        int shake;
        [JsonIgnore]
        public int OnShake
        {
            get
            {
                return shake;
            }
            set
            {
                shake = value;
                SaveData();
            }
        }

        public Setting()
        {
        }

        public Language.LanguageType GetLanguageType
        {
            get
            {
                try
                {
                    return (Language.LanguageType)OnLanguage;
                }
                catch
                {
                    return Language.LanguageType.en;
                }
            }
        }

        /// <summary>
        /// Music, sound and shake start at 1 (on) and the language at index 0, all written to the
        /// fields so that nothing is applied or saved yet.
        /// </summary>
        public override void InitData()
        {
            music = sound = shake = 1;
            language = 0;
        }

        /// <summary>
        /// Each value goes through its setter, so the localization and audio state follow the
        /// loaded settings, and the music, sound and shake setters each save again.
        /// </summary>
        public override void InsertData(IChildrenData data)
        {
            if (data == null) return;
            var temp = data as Setting;
            OnLanguage = temp.OnLanguage;
            OnMusic = temp.OnMusic;
            OnSound = temp.OnSound;
            OnShake = temp.OnShake;
        }
        public override string LoadData()
        {
            return PlayerPrefs.GetString("setting");
        }

        public override void ClearData()
        {
            PlayerPrefs.DeleteKey("setting");
        }

        public override void SaveData()
        {
            var json = JsonConvert.SerializeObject(this);
            PlayerPrefs.SetString("setting", json);
        }
    }
}
