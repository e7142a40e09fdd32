/*
 * Base for rune shop entries: the button passes the payment type chosen by the subclass's SetData
 * to the assigned OnClickOpen handler.
 */
namespace Shop
{
    using UnityEngine;
    using UnityEngine.UI;
    
    public class RuneShopItemUI : ShopItemUI
    {
        protected RuneOpenType runeOpenType;
        public System.Action<RuneOpenType> OnClickOpen;
        public void OnClickBtn()
        {
            if (OnClickOpen != null)
            {
                OnClickOpen(runeOpenType);
            }
        }
    }
}
