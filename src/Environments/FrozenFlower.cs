/*
 * Sends out a frost nova when tapped while ready, then waits out a cooldown before showing its
 * idle bloom again. OnTap acts only if isReady is true. It spawns effect 60 and bullet 4 at the
 * flower, clears isReady and schedules Bloom after cooldown seconds. isReady becomes true again
 * only through Ready.
 */
using UnityEngine;
using Unit;
using Bullet;

namespace Environments
{
    public class FrozenFlower : MonoBehaviour
    {
        public Animator myAnim;
        public Transform myTransform;

        public float cooldown = 25;
        public float timeFreeze = 3;

        bool isReady;

        void Start()
        {
            EventManager.NewWaveStarted += EventManager_NewWaveStarted;
            var pos = myTransform.position;
            // Ties depth to height: a flower at y = 5 gets z = 0.5.
            pos.z = pos.y / 10;
            myTransform.position = pos;
        }

        void EventManager_NewWaveStarted(int wave)
        {
            // Unsubscribes itself, so only the first wave start triggers the idle animation.
            EventManager.NewWaveStarted -= EventManager_NewWaveStarted;
            myAnim.SetTrigger(ConstantAnim.IDLE);
        }

        void OnDestroy()
        {
            // Still needed when the flower is destroyed before any wave has started.
            EventManager.NewWaveStarted -= EventManager_NewWaveStarted;
        }

        public void OnTap()
        {
            if (isReady)
            {
                myAnim.SetTrigger(ConstantAnim.ATTACK);
                var e = SingletonMonoBehaviour<EffectSpawner>.Instance.GetEffect(60);
                e.myTransform.position = myTransform.position;
                e.Init();

                FrostNova f = (FrostNova)SingletonMonoBehaviour<BulletSpawner>.Instance.GetBullet(4);
                f.myTransform.position = myTransform.position;
                f.slowTime = timeFreeze;
                f.Init();
                isReady = false;
                Invoke("Bloom", cooldown);
            }
        }
        void Bloom()
        {
            myAnim.SetTrigger(ConstantAnim.IDLE);
        }

        void Ready()
        {
            isReady = true;
        }
    }
}
