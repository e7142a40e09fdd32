using Data;

namespace Tournament
{
    /// <summary>
    /// Name popup, opened with a TournamentSetNameData. The name comes from the input field (its
    /// end-edit event calls SetName); OK sends it with PlayerService.UpdateUserInfo and, once the server
    /// takes it, keeps it in UserInfo. The callback gets true when a name was set, false on any other
    /// close.
    /// </summary>
    public class TournamentSetNameScene : SSController
    {
        TournamentSetNameData data;
        string playerName = string.Empty;
        bool isSet;

        public override void OnSet(object data)
        {
            base.OnSet(data);
            this.data = data as TournamentSetNameData;
            playerName = BaseUser.Instance.UserInfoData.name ?? string.Empty;
            isSet = false;
        }

        public override void OnHide()
        {
            base.OnHide();
            if (data != null && data.callback != null)
            {
                data.callback(isSet);
            }
        }

        public void SetName(string name)
        {
            playerName = name ?? string.Empty;
        }

        public void OnClickOkBtn()
        {
            string name = playerName.Trim();
            if (name.Length == 0)
            {
                return;
            }
            UserInfo info = BaseUser.Instance.UserInfoData;
            info.AutoSetData();
            Singleton<PlayerService>.Instance.UpdateUserInfo(name, info.country, info.language, code =>
            {
                if (code != GameClientStatusCode.Success)
                {
                    GlobalFunction.ShowNotifyError(code);
                    return;
                }
                info.name = name;
                info.SaveData();
                isSet = true;
                SSSceneManager.Instance.Close(false);
            });
        }

        public void OnClickCloseBtn()
        {
            SSSceneManager.Instance.Close(false);
        }
    }
}
