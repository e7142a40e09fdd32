/*
 * Fills one gift row with its amount and localized name, greying the image and all three labels
 * when it was already received and otherwise using colorText.
 */
using UnityEngine;
using UnityEngine.UI;

namespace UI
{
    public class FBGiftItemUI : MonoBehaviour {

        public Text lbQuantity;
        public Text lbName;
        public Text lb;
        public Image image;
        public Color colorText;

        public void SetData(int quantity, string keyName, bool isReceived = false)
        {
            lbQuantity.text = quantity.ToString();
            lbName.text = GlobalFunction.GetText(keyName);

            if (isReceived)
            {
                image.color = Color.gray;
                lb.color = lbName.color = lbQuantity.color = Color.gray;
            }
            else
            {
                image.color = Color.white;
                lb.color = lbName.color = lbQuantity.color = colorText;
            }      
        }
    }
}
