/*
 * Persistent loading overlay with a simulated progress bar. The two Show methods set up the
 * overlay for the main menu or for gameplay and then call ShowLoading, which resets the counters,
 * starts the IEShow coroutine and schedules IHide after a timeout. IEShow advances the percentage
 * in random steps, scaled by elapsed time and by a progress ceiling that callers raise through
 * UpdateProgress. IHide waits one second, then IComplete fills the bar, fades the hero background
 * if it is shown, hides the overlay and calls OnLoadingComplete. Nothing is shown when
 * LockScene.OpenLoadingBar was false at Start.
 */
using DG.Tweening;
using System;
using UI;
using UnityEngine;
using UnityEngine.UI;

namespace UI
{
    using System.Collections;
    using System.Collections.Generic;
    using Data;
    using UnityEngine;

    public class LoadingBar : SingletonMonoBehaviour<LoadingBar>
    {
        public Image imageBg;
        public Image imgLoadingBar;
        public Text lbText;
        public Text lbInfo;

        public GameObject layoutHeroGo;
        public GameObject rootGo;
        public Image layoutHeroBg;
        public List<LoadingHeroItemUI> listUI;

        /// <summary>
        /// Called each time the overlay finishes, after it has been hidden.
        /// </summary>
        public Action OnLoadingComplete;

        /// <summary>
        /// Original hero background colour taken at Start; only its alpha is changed for fades.
        /// </summary>
        private Color colorBg;

        /// <summary>
        /// Ceiling that the simulated progress scales toward; ShowLoading sets it to 70 and
        /// UpdateProgress can raise it.
        /// </summary>
        [Range(0, 100)]
        private int progress;
        private int progressCurrent;
        /// <summary>
        /// Highest percentage shown so far, so the bar never moves backwards.
        /// </summary>
        private float progressPrevious;
        private float time;
        private float timeCurrent;
        private float timeFake;
        private int numberTips;

        private bool isOpen;
        private WaitForSeconds timeWait = new WaitForSeconds(0.5f);

        public void Awake()
        {
            // Kept across scene loads so that one overlay serves every transition.
            DontDestroyOnLoad(this);
        }

        public void Start()
        {
            numberTips = SingletonMonoBehaviour<LockScene>.Instance.NumberTipsLoading;
            isOpen = SingletonMonoBehaviour<LockScene>.Instance.OpenLoadingBar;
            colorBg = layoutHeroBg.color;

            rootGo.gameObject.SetActive(false);
        }

        public void ShowLoadingMainMenu(float time, float timeOut = 10)
        {
            if (!isOpen)
            {
                return;
            }

            rootGo.gameObject.SetActive(true);
            lbInfo.enabled = false;
            imageBg.enabled = false;
            layoutHeroGo.SetActive(false);

            ShowLoading(time, timeOut);
            
        }

        public void ShowLoadingGamePlay(float time, float timeOut = 10)
        {
            if (!isOpen)
            {
                return;
            }

            rootGo.gameObject.SetActive(true);
            lbInfo.enabled = true;
            imageBg.enabled = true;
            layoutHeroGo.SetActive(true);
            var listIdHero = Singleton<Gameplay.GameData>.Instance.listIdHero;
            // Picks a tip key from loading_0 up to loading_(numberTips-1), because the integer
            // Range excludes its upper bound.
            lbInfo.text = GlobalFunction.GetText("tips/loading_" + UnityEngine.Random.Range(0, numberTips));

            // The hero background appears at full alpha at once; it only fades on completion.
            ShowAnimationBg(true, layoutHeroBg, 0.1f, null);

            ShowLoading(time, timeOut, false);
        }

        private void ShowLoading(float time, float timeOut = 10, bool isShowText = true)
        {
            rootGo.gameObject.SetActive(true);

            this.time = time;
            this.timeCurrent = 0;
            this.timeFake = 0;
            progressCurrent = 0;
            progress = 70;
            this.progressPrevious = 0;
            lbText.enabled = isShowText;
            StopCoroutine(IEShow());
            StartCoroutine(IEShow());
            CancelInvoke("IHide");
            Invoke("IHide", timeOut);
        }

        void ShowAnimationBg(bool isShow, Image img, float time, System.Action callback)
        {
            if (isShow)
            {
                colorBg.a = 1;
                img.color = colorBg;
                img.gameObject.SetActive(true);

                if (callback != null)
                {
                    callback();
                }
            }
            else
            {
                colorBg.a = 0;
                img.gameObject.SetActive(true);
                img.DOColor(colorBg, time).OnComplete(() =>
                {
                    if (callback != null)
                    {
                        callback();
                    }
                });
            }
        }

        public void UpdateProgress(int progress)
        {
            this.progress = progress;
        }

        public void UpdateTimeRemain(float timeRemain)
        {
            // Example: with time 5 and timeCurrent 2 (3 seconds left), a remaining time of 1 moves
            // timeCurrent to 4, while a remaining time of 6 stretches time to 8. The hide timer is
            // then reset to the new remaining time.
            if (time - timeCurrent > timeRemain)
            {
                timeCurrent = time - timeRemain;
            }
            else
            {
                time = timeCurrent + timeRemain;
            }

            timeCurrent = Mathf.Max(0, timeCurrent);
            UpdateTimeOut(timeRemain);
        }

        public void UpdateTimeOut(float timeOut)
        {
            CancelInvoke("IHide");
            Invoke("IHide", timeOut);
        }

        IEnumerator IEShow()
        {
            // The loop keeps running after time has elapsed until progress reaches 100, so the bar
            // waits for UpdateProgress(100) or for the timeout.
            while (timeCurrent < time || progress < 100)
            {
                // The upper bound is progress scaled by the elapsed fraction: progress 70 at
                // timeCurrent 1 of time 2 gives 35, so the next value is drawn from the current
                // one up to below 35.
                progressCurrent = UnityEngine.Random.Range(progressCurrent, (int)(progress * timeCurrent / (float)time));
                // Each step waits a random 0 to 0.3 seconds and adds the same amount to
                // timeCurrent, so timeCurrent roughly tracks real time.
                timeFake = UnityEngine.Random.Range(0f, 0.3f);
                timeCurrent += timeFake;
                if (this.progressPrevious <= progressCurrent)
                {
                    this.progressPrevious = progressCurrent;
                    lbText.text = Mathf.Min(progressCurrent, 100) + "%";
                    imgLoadingBar.fillAmount = (float)progressCurrent / 100;
                }
                yield return new WaitForSeconds(timeFake);
            }

            imgLoadingBar.fillAmount = 1;
            lbText.text = "100%";
            yield return timeWait;
        }

        private void IHide()
        {
            //check loading
            if (rootGo.gameObject.activeInHierarchy)
            {
                // Completion runs one second after the timeout, and only if the overlay is still
                // showing.
                CancelInvoke("IComplete");
                Invoke("IComplete", 1f);
            }
        }

        private void IComplete()
        {

            imgLoadingBar.fillAmount = 1;
            lbText.text = "100%";

            // When the hero background is shown, the overlay hides only after a 0.2-second fade to
            // transparent.
            if (layoutHeroBg.gameObject.activeInHierarchy)
            {
                ShowAnimationBg(false, layoutHeroBg, 0.2f, () =>
                {
                    rootGo.gameObject.SetActive(false);

                    if (OnLoadingComplete != null)
                    {
                        OnLoadingComplete();
                    }
                });
            }
            else
            {
                rootGo.gameObject.SetActive(false);

                if (OnLoadingComplete != null)
                {
                    OnLoadingComplete();
                }
            }
        }

        internal bool IsShowLoading()
        {
            return rootGo.activeInHierarchy;
        }
    }
}
