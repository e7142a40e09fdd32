/*
 * Turns a gift-code response into a GiftCodeData. The response is a flat JSON object of string
 * values. Every key other than msg_code is read as two underscore-separated integers, with its
 * value as the quantity, and msg_code becomes the result code. Parsing stops at a non-success
 * msg_code. Any exception is logged, and whatever was collected up to that point is returned.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace GiftCode
{
	public class GiftCodeModel
	{
		private char splitKey = '_';

        // string format
        // {"2_2":"1000","2_3":"2","2_0":"500","msg_code":"0"}
		public GiftCodeData ParseData(string giftString)
		{
            GiftCodeData ret = new GiftCodeData();

            // Empty or null input returns a result with code 0 and gifts left null, unlike the
            // other paths, which always set a list.
            if (string.IsNullOrEmpty(giftString))
            {
                return ret;
            }

            giftString = giftString.Trim();

			List<RewardItemData> gifts = new List<RewardItemData>();

            int res = 0;
            string codeKey = string.Empty;

            try
            {
                var dict = JsonConvert.DeserializeObject<Dictionary<string, string>>(giftString);
                foreach (var item in dict)
                {
                    if (item.Key.Equals("msg_code"))
                    {
                        res = int.Parse(item.Value);
                        codeKey = item.Key;

                        // Entries after a failing msg_code are skipped, but rewards read before it
                        // in dictionary order stay in the list.
                        if (res != GameClientStatusCode.Success)
                        {
                            break;
                        }
                    }
                    else
                    {
                        RewardItemData rewardItem = new RewardItemData();

                        // For the key "2_3" with value "2" this gives Id 2, Type 3 and Quantity 2;
                        // keys that split into one part or three parts are logged and skipped.
                        var keys = item.Key.Split(splitKey);
                        if (keys.Length == 2)
                        {
                            rewardItem.Id = int.Parse(keys[0]);
                            rewardItem.Type = int.Parse(keys[1]);
                            rewardItem.Quantity = int.Parse(item.Value);

                            gifts.Add(rewardItem);
                        }
                        else
                        {
                            Log.Warning("[GiftCode] Not format gift");
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Log.Error("[GiftCode] Parse error: " + giftString + "\n" + ex.Message);
            }

            ret.code = res;
            ret.gifts = gifts;

			return ret;
		}
	}
}
