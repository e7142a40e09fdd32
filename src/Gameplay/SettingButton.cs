/*
 * Runs one settings-menu button whose behaviour is chosen by its `type` field. Music, Sound and
 * Shake flip a 0/1 flag on the user's SettingData, and `offGo` is shown whenever that flag is zero
 * or below. The other types open a scene, a popup or a social screen, but only when the matching
 * LockScene flag is true. OnClickBtn ends by calling OnEnable, so the off indicator updates on the
 * same click. The language picker is filled from Constant.LanguageCountryCodes and hands back its
 * choice through a callback. That callback saves the choice and pushes it to PlayerService only
 * when the language actually changed.
 */
using Data;
using SocialTD2;
using System.Collections.Generic;
using System;
using Language;

namespace Gameplay
{
    using UnityEngine;
    using UnityEngine.UI;

    public class SettingButton : BaseButtonUI
    {
        public GameObject offGo;
        public TypeBtnSetting type;

        public Image image;
        public Text LbName;
        public Image IconImg;       
        private Color color;
        private Color colorImg;

        /// <summary>
        /// This runs on every enable and again after every click. It reads the stored settings, so
        /// `offGo` always shows the current value; for example, OnMusic 0 makes it visible.
        /// </summary>
        public override void OnEnable()
        {
            base.OnEnable();
            var data = LockScene.Instance;
            // Remembers the label and icon tints as they are at the moment of enabling.
            if (LbName)
                color = LbName.color;

            if (IconImg)
                colorImg = IconImg.color;


            switch (type)
            {
                case TypeBtnSetting.Music:
                    if (offGo)
                        offGo.SetActive(BaseUser.Instance.SettingData.OnMusic <= 0);
                    break;
                case TypeBtnSetting.Sound:
                    if (offGo)
                        offGo.SetActive(BaseUser.Instance.SettingData.OnSound <= 0);
                    break;
                case TypeBtnSetting.Shake:
                    if (offGo)
                        offGo.SetActive(BaseUser.Instance.SettingData.OnShake <= 0);
                    break;
            }
        }

        public override void OnClickBtn()
        {
            base.OnClickBtn();
            var data = LockScene.Instance;
            switch (type)
            {
                case TypeBtnSetting.Music:
                    // Flips the flag: any value of 0 or below becomes 1, and any positive value
                    // becomes 0. A stored 2 therefore turns off as 0.
                    BaseUser.Instance.SettingData.OnMusic = BaseUser.Instance.SettingData.OnMusic <= 0 ? 1 : 0;
                    break;
                case TypeBtnSetting.Sound:
                    BaseUser.Instance.SettingData.OnSound = BaseUser.Instance.SettingData.OnSound <= 0 ? 1 : 0;
                    break;
                case TypeBtnSetting.Shake:
                    BaseUser.Instance.SettingData.OnShake = BaseUser.Instance.SettingData.OnShake <= 0 ? 1 : 0;
                    // Vibrates only when shake goes from off to on, so switching shake off gives
                    // no vibration.
                    if (BaseUser.Instance.SettingData.OnShake > 0)
                        GlobalFunction.Vibrate();
                    break;
                // For this and every later case, a false LockScene flag makes the click do nothing
                // apart from the OnEnable refresh below.
                case TypeBtnSetting.Home:
                    if (data.OpenMainMenu == true)
                        SSSceneManager.Instance.Screen(Constant.SceneName.MainMenu);
                    break;
                case TypeBtnSetting.Backup:
                    if (data.OpenBackupData == true)
                        SSSceneManager.Instance.PopUp(Constant.SceneName.BackupRestorePopupScene);
                    break;
                case TypeBtnSetting.Achievement:
                    if (data.OpenAchievements == true)
                        SocialManager.Instance.Achievements.ShowAchievementsUI();
                    break;
                case TypeBtnSetting.Language:
                    if (data.SetMultiLanguage == true)
                        OpenSceneSelectLanguage();
                    break;
                case TypeBtnSetting.Community:
                    if (data.OpenCommunity == true)
                    {
                        Log.Info("[Comunity] Show comunity");
                    }
                    break;
                case TypeBtnSetting.Credit:
                    if (data.OpenCredit == true)
                        SSSceneManager.Instance.PopUp(Constant.SceneName.CreditScene);
                    break;

                case TypeBtnSetting.MoreGame:
                    if (data.OpenMoreGame == true)
                        SocialManager.Instance.OpenMoreGame();
                    break;

                case TypeBtnSetting.CheckIn:
                    if (data.OpenDailyGift == true)
                        SSSceneManager.Instance.PopUp(Constant.SceneName.RollupScene);
                    break;

                case TypeBtnSetting.GiftCode:
                    if (data.OpenGiftCode == true)
                        SSSceneManager.Instance.PopUp(Constant.SceneName.GiftCodeScene);
                    break;
            }
            // Refreshes `offGo` for the new value and also re-runs base.OnEnable. For non-toggle
            // types nothing visible changes here.
            OnEnable();
        }

        void OpenSceneSelectLanguage()
        {
            var data = new SelectLanguageData();
            data.type = SelectLanguageType.SetLanguage;
            // SplitCount comes from the config value LanguageMaxNumberLanguageInLine.
            data.SplitCount = BaseData.Instance.config.LanguageMaxNumberLanguageInLine;
            data.list = new List<string>();

            Dictionary<string, string> dictionary = Constant.LanguageCountryCodes;

            // The list follows the declaration order of LanguageType and adds the dictionary's
            // values, not the enum names. Enum members with no key in the dictionary are skipped.
            foreach (LanguageType lang in Enum.GetValues(typeof(LanguageType)))
            {
                if (dictionary.ContainsKey(lang.ToString()))
                    data.list.Add(dictionary[lang.ToString()]);
            }

            data.callback = (result) => {
                // A result that matches no enum name keeps the current language.
                int langType = BaseUser.Instance.SettingData.OnLanguage;

                foreach (LanguageType lang in Enum.GetValues(typeof(LanguageType)))
                {
                    if (result.Equals(lang.ToString()))
                    {
                        langType = (int)lang;
                        break;
                    }
                }

                // Choosing the language that is already set does nothing: no save and no
                // PlayerService call.
                if (BaseUser.Instance.SettingData.OnLanguage != langType)
                {
                    BaseUser.Instance.SettingData.OnLanguage = langType;
                    BaseUser.Instance.SettingData.SaveData();

                    // The new language is sent as the string form of GetLanguageType, read back
                    // after the setting was stored.
                    PlayerService.Instance.UpdateUserInfoFromLanguage(BaseUser.Instance.SettingData.GetLanguageType.ToString(), false);
                }
            };

            // The popup receives `data`, and the callback runs later, once the picker returns a
            // result.
            SSSceneManager.Instance.PopUp(Constant.SceneName.SelectLanguageScene, data);
        }

        void SetBtnState(bool isOpen, Button button, Text lb, Image image, Color colorText, Color colorImg)
        {
            if (lb)
                lb.color = isOpen ? colorText : Color.gray;

            if (image)
                image.color = isOpen ? colorImg : Color.gray;

            btn.interactable = isOpen;
        }

    }
}
