/*
 * Drives one map button on the map-selection screen. SetData decides whether the map is hidden,
 * shown as new, or shown finished with its star row, and ShowEffect animates the change after a
 * game returns a reward. Star counts above configMap.MaxNumberStar are hard-mode stars, counted as
 * star minus MaxNumberStar, and pick the hard sprites. Effects run as MEC Timing coroutines;
 * CanRefreshData is cleared when an effect starts and set again when SetData or a coroutine
 * finishes, so OnEnable re-applies the stored data only once and not in the middle of an effect.
 */
using Data;
using Gameplay;
using MovementEffects;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace UI
{
	public class ButtonMapUI : BaseButtonUI
	{
		public enum StarType
		{
			NORMAL,
			HARD
		}

		public enum FlagType
		{
			PASS,
			FINISH
		}

		[HideInInspector]
		public int id;
		public Animator myAnim;
		public Animator myAnimStar;
		public Image img;
		public List<Sprite> listNormalSprite;
		public List<Sprite> listHardSprite;
		public List<Sprite> listStarSprite;
		public List<GameObject> ListStar;
		public GameObject starsGo;
		public GameObject infoGo;
		public GameObject newGo;
		public Text lbIdMap;
		public Text lbIdMapNew;
		public PlayType playType;
		/// <summary>
		/// Star count last shown; ShowEffect compares the new result against it to choose between a
		/// full reveal and a star-only effect.
		/// </summary>
		private int numberStarHas;
		private MapItem data;
		private int idMapCurrent;
		private bool CanRefreshData;

		public override void OnEnable()
		{
			base.OnEnable();
			// A map beyond the completed one only replays the NEW trigger; otherwise a pending
			// refresh re-runs SetData, and clearing the flag afterwards keeps later enables from
			// repeating it.
			if (this.data != null && this.data.Id > this.idMapCurrent)
			{
				this.myAnim.SetTrigger(ConstantAnim.NEW);
			}
			else if (this.CanRefreshData)
			{
				this.SetData(this.data, this.idMapCurrent);
				this.CanRefreshData = false;
			}
		}

		public void SetData(MapItem data, int idCompleteCurrent)
		{
			this.data = data;
			this.idMapCurrent = idCompleteCurrent;
			// id is zero-based, so the label shows id + 1.
			this.lbIdMap.text = (this.id + 1).ToString();
			this.lbIdMapNew.text = (this.id + 1).ToString();
			if (data != null)
			{
				this.numberStarHas = data.Star;
				// Completed maps are always shown, as FINISH with stars or NEW without; later maps
				// appear as NEW only once their required map is completed, otherwise the button is
				// hidden.
				if (data.Id <= idCompleteCurrent)
				{
					base.gameObject.SetActive(true);
					this.SetImageStar(data.Star);
					this.SetImage(data.Star, data.RequireMapId <= idCompleteCurrent);
					if (data.Star > 0)
					{
						this.myAnim.SetTrigger(ConstantAnim.FINISH);
					}
					else
					{
						this.myAnim.SetTrigger(ConstantAnim.NEW);
					}
				}
				else
				{
					this.SetImageStar(data.Star);
					this.SetImage(data.Star, data.RequireMapId <= idCompleteCurrent);
					if (data.RequireMapId <= idCompleteCurrent)
					{
						base.gameObject.SetActive(true);
						this.myAnim.SetTrigger(ConstantAnim.NEW);
					}
					else
					{
						base.gameObject.SetActive(false);
					}
				}
			}
			this.CanRefreshData = true;
		}

		public override void ShowEffect(object data)
		{
			base.ShowEffect(data);
			this.CanRefreshData = false;
			if (data is RewardGamePlayData)
			{
				RewardGamePlayData rewardGamePlayData = data as RewardGamePlayData;
				// star is the saved count from user data, and the effect plays only when this
				// result at least equals it.
				int star = BaseUser.Instance.InfoData.Maps[rewardGamePlayData.idMap].Star;
				int maxNumberStar = Singleton<BaseData>.Instance.configMap.MaxNumberStar;
				if (rewardGamePlayData.numberStar >= star)
				{
					// With MaxNumberStar 3 and a saved 5, starsToShow is 2 hard stars;
					// visibleStars is counted before SetImageStar changes the row, so it reflects
					// what was on screen.
					int starsToShow = star;
					if (starsToShow > maxNumberStar)
					{
						starsToShow -= maxNumberStar;
					}
					int visibleStars = 0;
					foreach (GameObject current in ListStar)
					{
						if (current.activeInHierarchy)
						{
							visibleStars++;
						}
					}
					this.SetImage(rewardGamePlayData.numberStar, false);
					this.SetImageStar(rewardGamePlayData.numberStar);
					// The star row is hidden, and the whole button replayed through IShowEffect,
					// when a result first enters the hard range or is the first normal result;
					// otherwise a shortfall in visible stars triggers IShowEffectStar.
					if ((rewardGamePlayData.numberStar > maxNumberStar && this.numberStarHas <= maxNumberStar) || (rewardGamePlayData.numberStar <= maxNumberStar && this.numberStarHas == 0))
					{
						this.starsGo.SetActive(false);
					}
					if (this.starsGo.activeInHierarchy)
					{
						if (visibleStars < starsToShow)
						{
							Timing.RunCoroutine(this.IShowEffectStar());
						}
					}
					else
					{
						Timing.RunCoroutine(IShowEffect(rewardGamePlayData));
					}
				}
				this.numberStarHas = star;
			}
		}

		public void ShowEffectNew()
		{
			// Only reveals a hidden button; one already visible is left as it is.
			if (!base.gameObject.activeInHierarchy)
			{
				Timing.RunCoroutine(this.IEShowNewEffect());
			}
		}

		private IEnumerator<float> IEShowNewEffect()
		{
			yield return Timing.WaitForSeconds(1f);
			this.starsGo.SetActive(false);
			this.SetImage(0, true);
			base.gameObject.SetActive(true);
			this.myAnim.SetTrigger(ConstantAnim.NEW);
			this.CanRefreshData = true;
		}

		/// <summary>
		/// Hides the button, plays RECALL after 1s, shows the stars 0.5s later, and after another
		/// 0.5s reports PopupCallbackType.Animation to the reward's callback.
		/// </summary>
		private IEnumerator<float> IShowEffect(RewardGamePlayData data)
		{
			if (data != null)
			{
				base.gameObject.SetActive(false);
				this.starsGo.SetActive(false);
				yield return Timing.WaitForSeconds(1f);
				base.gameObject.SetActive(true);
				this.myAnim.SetTrigger(ConstantAnim.RECALL);
				yield return Timing.WaitForSeconds(0.5f);
				this.starsGo.SetActive(true);
				this.myAnimStar.SetTrigger(ConstantAnim.IDLE);
				yield return Timing.WaitForSeconds(0.5f);
				if (data.callback != null)
				{
					data.callback(PopupCallbackType.Animation);
				}
				this.CanRefreshData = true;
			}
		}

		private IEnumerator<float> IShowEffectStar()
		{
			this.starsGo.SetActive(false);
			yield return Timing.WaitForSeconds(1f);
			this.starsGo.SetActive(true);
			this.myAnimStar.SetTrigger(ConstantAnim.IDLE);
			this.CanRefreshData = true;
		}

		private void SetImage(int star, bool isNext)
		{
			this.infoGo.SetActive(star > 0);
			this.newGo.SetActive(star == 0);
			// With MaxNumberStar 3: star 3 uses normal sprite 1, star 4 hard sprite 0, star 6 hard
			// sprite 1. With zero stars and isNext false the button itself is hidden.
			if (star > 0)
			{
				int maxNumberStar = Singleton<BaseData>.Instance.configMap.MaxNumberStar;
				// hardStars is the hard-star count; a full normal or full hard result picks sprite 1,
				// anything less sprite 0.
				int hardStars = (star <= maxNumberStar) ? 0 : (star - maxNumberStar);
				if (star > 0)
				{
					if (hardStars == 0)
					{
						this.img.sprite = this.listNormalSprite[(star == maxNumberStar) ? 1 : 0];
					}
					else
					{
						this.img.sprite = this.listHardSprite[(hardStars == maxNumberStar) ? 1 : 0];
					}
				}
			}
			else if (!isNext)
			{
				base.gameObject.SetActive(false);
			}
		}

		private void SetImageStar(int star)
		{
			int maxNumberStar = Singleton<BaseData>.Instance.configMap.MaxNumberStar;
			int hardStars = (star <= maxNumberStar) ? 0 : (star - maxNumberStar);
			this.starsGo.SetActive(star > 0);
			if (star > 0)
			{
				// Hard stars replace the normal row: with MaxNumberStar 3 and star 5 only the
				// first two star objects show, each using listStarSprite[1].
				if (hardStars > 0)
				{
					for (int i = 0; i < this.ListStar.Count; i++)
					{
						this.ListStar[i].SetActive(i < hardStars);
						if (i < hardStars)
						{
							this.ListStar[i].GetComponent<Image>().sprite = this.listStarSprite[1];
						}
					}
				}
				else
				{
					for (int j = 0; j < this.ListStar.Count; j++)
					{
						this.ListStar[j].SetActive(j < star);
						if (j < star)
						{
							this.ListStar[j].GetComponent<Image>().sprite = this.listStarSprite[0];
						}
					}
				}
			}
		}
	}
}
