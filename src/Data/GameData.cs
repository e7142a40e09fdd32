/*
 * Currency bar behaviour that shows the player's gem, star, crystal and rune key counts in
 * optional Text labels. While enabled it listens for the "UpdateData" notification. A notification
 * without data reloads every label from the user's money data. A notification with data first
 * writes the given values into the money data, then updates only the matching labels. It can also
 * open the shop screen.
 */
using UnityEngine.UI;
using Gameplay;
using Hero;

namespace Data
{
    /// <summary>
    /// Game data.
    /// </summary>
    public class GameData : UnityEngine.MonoBehaviour
    {
        /// <summary>
        /// Any label may be left unassigned; every write checks it first.
        /// </summary>
        public Text lbGem;
        public Text lbStar;
        public Text crystalLb;
        public Text runeKeyLb;

        /// <summary>
        /// Raises the enable event.
        /// </summary>
        void OnEnable()
        {
            // Listening only while enabled means hidden bars get no updates. Calling LoadData
            // right after subscribing picks up any changes made while the bar was disabled.
            NotificationCenter.DefaultCenter.AddObserver(this, "UpdateData");
            LoadData();
        }

        /// <summary>
        /// Raises the disable event.
        /// </summary>
        void OnDisable()
        {
            NotificationCenter.DefaultCenter.RemoveObserver(this, "UpdateData");
        }

        /// <summary>
        /// Goes to shop.
        /// </summary>
        /// <param name="index">Index.</param>
        public void GoToShop(int index)
        {
            SSSceneManager.Instance.AddScreen("ShopScene", index);
        }

        /// <summary>
        /// Handler for on click BTN gem event.
        /// </summary>
        public void OnClickBtnGem()
        {
            // Both buttons open the shop at index 0 through GlobalFunction rather than through
            // this class's GoToShop.
            GlobalFunction.GoToShop(0);
        }

        /// <summary>
        /// Handler for on click BTN crystal.
        /// </summary>
        public void OnClickBtnCrystal()
        {
            GlobalFunction.GoToShop(0);
        }

        /// <summary>
        /// Updates the data.
        /// </summary>
        /// <param name="noti">Noti.</param>
        void UpdateData(NotificationCenter.Notification noti)
        {
            var noti_data = noti.data;

            if (noti_data == null)
            {
                LoadData();
            }
            else
            {
                if (noti_data.ContainsKey("gem"))
                {
                    // Values are unboxed with exact casts, so gem must be stored as a long and
                    // star and crystal as an int, or the cast throws.
                    BaseUser.Instance.MoneyData.Gem = (long)noti_data["gem"];
                    if (lbGem)
                    {
                        lbGem.text = BaseUser.Instance.MoneyData.Gem.ToString();
                    }
                }

                if (noti_data.ContainsKey("star"))
                {
                    BaseUser.Instance.MoneyData.Star = (int)noti_data["star"];
                    if (lbStar)
                    {
                        // This path shows MaxStar alone, while LoadData shows the larger of
                        // MaxStar and the LockScene star limit.
                        lbStar.text = BaseUser.Instance.MoneyData.Star.ToString() +
                            "/" +
                            BaseUser.Instance.MoneyData.MaxStar.ToString();
                    }
                }

                if (noti_data.ContainsKey("crystal"))
                {
                    BaseUser.Instance.MoneyData.Crystal = (int)noti_data["crystal"];
                    if (crystalLb)
                    {
                        crystalLb.text = BaseUser.Instance.MoneyData.Crystal.ToString();
                    }
                }
            }
        }

        /// <summary>
        /// Loads the data.
        /// </summary>
        void LoadData()
        {
            if (lbGem)
            {
                lbGem.text = BaseUser.Instance.MoneyData.Gem.ToString();
            }

            if (lbStar)
            {
                // Example: with 12 stars, MaxStar 30 and a limit of 45, the label reads 12/45.
                lbStar.text = BaseUser.Instance.MoneyData.Star.ToString() +
                     "/" +
                    UnityEngine.Mathf.Max(BaseUser.Instance.MoneyData.MaxStar, SingletonMonoBehaviour<LockScene>.Instance.LimitStarsMap).ToString();
            }

            if (crystalLb)
            {
                crystalLb.text = BaseUser.Instance.MoneyData.Crystal.ToString();
            }

            // Rune keys are refreshed only here, never by a notification that carries data.
            if (runeKeyLb)
            {
                runeKeyLb.text = BaseUser.Instance.MoneyData.RuneKeyNumber.ToString();
            }
        }

    }
}
