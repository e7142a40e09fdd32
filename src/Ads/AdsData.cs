/*
 * Holds the player's saved rewarded-video state, serialized with Newtonsoft.Json under the short
 * keys "0", "1" and "2". AdsData owns one AdsRewardVideoData, created on first access, and
 * forwards InitData and InsertData to it. Loading copies the stored flag and index into that live
 * object.
 */
using Newtonsoft.Json;
using LocalData;

namespace Ads
{
	public class AdsData : Data.IData
	{
		public AdsData()
		{
			key = "ads_data";
		}

		/// <summary>
		/// The short JSON keys are part of the saved format, so renaming them breaks reading older
		/// saves.
		/// </summary>
		[JsonProperty("0")]
		private AdsRewardVideoData rewardVideo;
		[JsonIgnore]
		public AdsRewardVideoData RewardVideo
        {
			get
            {
				// Creating the object lazily means InitData and InsertData always have an object
				// to work on.
				if(rewardVideo == null)
                {
					rewardVideo = new AdsRewardVideoData();
				}

				return rewardVideo;
			}
		}
		

		public override void InitData()
		{
			base.InitData();

			RewardVideo.InitData();
		}
		public override void InsertData(Data.IChildrenData data)
		{
			base.InsertData(data);

			AdsData adsData = data as AdsData;

			if(adsData == null)
            {
				return;
            }

			// This reads the private field, not the property, so a loaded object without video
			// data passes null. The child's as-cast then returns early and keeps the current
			// values.
			RewardVideo.InsertData(adsData.rewardVideo);
		}
	}

	public class AdsRewardVideoData : Data.IChildrenData
    {

		[JsonProperty("1")]
		private bool canReceived;
		[JsonProperty("2")]
		private int receiveIndex;
		[JsonIgnore]
		public RewardVideoType ReceiveType
        {
			get
			{
				try
				{
					return (RewardVideoType)receiveIndex;
				}
				catch
				{
					Log.Error("[Ads] Not found receive type: " + receiveIndex.ToString());

					return RewardVideoType.None;
				}
			}
        }

		[JsonIgnore]
        public bool IsCanReceive
        {
			get
            {
				return canReceived;
			}
        }
		public void SetCanReceive(bool canReceive, int index = -1)
        {
			receiveIndex = index;
			canReceived = canReceive;
		}

		/// <summary>
		/// Resets the child to not receivable with its default index, overwriting any values set
		/// earlier.
		/// </summary>
		public override void InitData()
		{
			base.InitData();

			canReceived = false;
			receiveIndex = 4;
		}
		public override void InsertData(Data.IChildrenData data)
		{
			base.InsertData(data);

			AdsRewardVideoData adsRewardVideoData = data as AdsRewardVideoData;

			if(adsRewardVideoData == null)
            {
				return;
            }

			// Both fields are copied from the loaded instance.
			canReceived = adsRewardVideoData.canReceived;
			receiveIndex = adsRewardVideoData.receiveIndex;
		}
	}

}
