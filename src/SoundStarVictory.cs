/*
 * Drives end-of-battle feedback: a sound and effect per visible star, a SetTimeScale call one
 * second after victory or loss, a per-frame spread of effect 1 across listed points, and a
 * forwarded gem callback.
 */
using Gameplay;
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine;


    public class SoundStarVictory : MonoBehaviour
    {
        public FBX_Effect effects;
        public List<GameObject> ListStart;
        public List<Transform> listEfxVictory;

        public Action ShowEffecGemCallback;

        public void PlaySoundStar(int i)
        {
            // Stars inactive in the hierarchy, directly or through a parent, get neither sound nor
            // effect.
            if (ListStart[i].gameObject.activeInHierarchy)
            {
                SoundManager.Instance.PlayUISound(SoundManager.UI_SOUND.STAR);
                effects.Show(0, ListStart[i].transform.position);
            }
        }

        public void ShowEffectVictory()
        {
            
            Invoke("SetTimeScale", 1.0f);
             
        }

        public void ShowEffectLose()
        {
            Invoke("SetTimeScale", 1.0f);
          
        }
        private void SetTimeScale()
        {
        }

        IEnumerator IShowEffectVictory()
        {
            for (int i = 0; i < listEfxVictory.Count; i++)
            {
                effects.Show(1, listEfxVictory[i].position);
                // One effect is shown per frame, so n points take n frames.
                yield return new WaitForEndOfFrame();
            }
        }

        public void ShowEffectGem()
        {
            if (ShowEffecGemCallback != null)
            {
                ShowEffecGemCallback();
            }
        }
    }
