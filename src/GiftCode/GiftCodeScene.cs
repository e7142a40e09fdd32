using Data;

namespace GiftCode
{
    /// <summary>
    /// Gift code popup. The code comes from the input field (its end-edit event calls SetCode); OK sends
    /// it with PlayerService.GetGiftCode. A reply whose msg_code is Success adds its rewards and shows
    /// them; anything else shows the error.
    /// </summary>
    public class GiftCodeScene : SSController
    {
        string code = string.Empty;

        public override void OnSet(object data)
        {
            base.OnSet(data);
            code = string.Empty;
        }

        public void SetCode(string code)
        {
            this.code = code ?? string.Empty;
        }

        public void OnClickBtnOk()
        {
            if (string.IsNullOrEmpty(code.Trim()))
            {
                return;
            }
            Singleton<PlayerService>.Instance.GetGiftCode(code, (result, status) =>
            {
                GiftCodeData gift = new GiftCodeModel().ParseData(result);
                if (status != GameClientStatusCode.Success || gift.code != GameClientStatusCode.Success || gift.gifts.Count == 0)
                {
                    GlobalFunction.ShowNotifyError(status != GameClientStatusCode.Success ? status : gift.code);
                    return;
                }
                foreach (var item in gift.gifts)
                {
                    BaseUser.Instance.InfoData.AddData(item);
                }
                SSSceneManager.Instance.Close(false, () =>
                {
                    GlobalFunction.ShowGiftPopup(gift.gifts);
                });
            });
        }

        public void OnClickBtnClose()
        {
            SSSceneManager.Instance.Close(false);
        }
    }
}
