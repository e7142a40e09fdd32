/*
 * Carries a parsed gift code result: the reward items and the status code.
 */
using System.Collections.Generic;

namespace GiftCode
{
    public class GiftCodeData
    {
        public List<RewardItemData> gifts;
        public int code;
    }
}
