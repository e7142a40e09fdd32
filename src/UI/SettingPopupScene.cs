/*
 * Handles the settings popup buttons: language choice, achievements, backup and restore, and
 * resets of saved user data. A language change or a full data clear re-runs Init on the scene's
 * RootScene. The other resets only clear and save their data containers.
 */
using DG.Tweening;
using Data;
using SocialTD2;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace UI
{
    public class SettingPopupScene : SSController
    {
        public void OnClickBtnSelectLanguage()
        {
            Language.SelectLanguageData curData = new Language.SelectLanguageData();
            curData.type = Language.SelectLanguageType.SetLanguage;
            curData.SplitCount = BaseData.Instance.config.LanguageMaxNumberLanguageInLine;
            curData.list = new List<string>();

            // Enum.GetValues returns values in order of their underlying numbers, so the picker
            // lists the languages in that order. The callback matches the same names back to
            // values.
            foreach (var val in (Language.LanguageType[])System.Enum.GetValues(typeof(Language.LanguageType)))
            {
                curData.list.Add(val.ToString());
            }

            curData.callback = (result) =>
            {
                // Stays at the current language when the result matches no enum name, e.g. when
                // the picker is dismissed with an empty result.
                int number = Data.BaseUser.Instance.SettingData.OnLanguage;
                foreach (var val in (Language.LanguageType[])System.Enum.GetValues(typeof(Language.LanguageType)))
                {
                    if (result.Equals(val.ToString()))
                    {
                        number = (int)val;
                        break;
                    }
                }
                // Saving and re-initialising happen only when the pick differs from the stored
                // language, so choosing the current language changes nothing.
                if (Data.BaseUser.Instance.SettingData.OnLanguage != number)
                {
                    Data.BaseUser.Instance.SettingData.OnLanguage = number;
                    Data.BaseUser.Instance.SettingData.SaveData();
                    FindObjectOfType<RootScene>().GetComponent<RootScene>().Init();
                }
            };
            SSSceneManager.Instance.PopUp(Constant.SceneName.SelectLanguageScene, curData);
        }
        public void OnClickShowAchievement()
        {
            if (SocialManager.Instance.Authenticated)
            {
                SocialManager.Instance.Achievements.ShowAchievementsUI();

            }
            else
            {
                GlobalFunction.ShowNotifyPopup(GlobalFunction.GetText("social/not_autheticate"));
            }
        }

        public void OnClickBackupRestoreBtn()
        {
            SSSceneManager.Instance.PopUp("BackupRestorePopupScene");
        }

        public void OnClickReSetAllAchievement()
        {
            SocialManager.Instance.Achievements.ResetAllAchievement();
        }

        public void OnClickClearData()
        {
            // All user data is cleared and RootScene re-initialised at once; this method asks for
            // no confirmation.
            Data.BaseUser.Instance.ClearData();
            FindObjectOfType<RootScene>().GetComponent<RootScene>().Init();
        }

        public void OnClickClearFacebookData()
        {
            FacebookData facebook = BaseUser.Instance.SocialData.facebook;
            DailyFacebook facebookDaily = BaseUser.Instance.Daily.Facebook;
            // Facebook state lives in two containers, the social data and the daily data, so both
            // are cleared and each is saved.
            facebook.ClearData();
            facebookDaily.ClearData();

            BaseUser.Instance.SocialData.SaveData();
            BaseUser.Instance.Daily.SaveData();
        }

        public void OnClickClearCheckUpgradeData()
        {
            ClearData.ClearCheckUpgradeData();

        }

        public void OnClickClearDailyGift()
        {
            // Only the rollup part is cleared, but the whole Daily container is saved.
            BaseUser.Instance.Daily.Rollup.ClearData();
            BaseUser.Instance.Daily.SaveData();
        }
    }
}
