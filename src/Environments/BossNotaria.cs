/*
 * Drives a boss meteor caster. Start loads the current level's cooldown, meteor count, spacing,
 * damage, radius and warning time from a CSV, and once Init arms it, Update fires a skill
 * animation once per cooldown. Units entering its 2D trigger are collected in targets. CastSpell,
 * started from OpenDialog, copies that list, picks indices with GetTargets, and starts one
 * CallMeteor coroutine per pick, frequency seconds apart. Each CallMeteor shows a warning at a
 * fixed point, waits warningTime, then launches a Meteor from BulletSpawner there. All coroutines
 * are tagged with this object's instance ID so OnDestroy can kill them together.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using MovementEffects;
using UnityEngine;
using Unit;
using Bullet;

namespace Environments
{
    public class BossNotaria : MonoBehaviour
    {
        public Meteor myMeteor;
        public BaseEffect myWarning;
        public Animator myAnim, dialog;
        public TextAsset text;
        public string[] quotes;
        public Color textColor;
        public AudioClip callMeteor, prepareMeteor, smoke;
        /// <summary>
        /// These are filled from the CSV row for the current level in Start; cooldown, frequency
        /// and warningTime are in seconds.
        /// </summary>
        private float cooldown, frequency, damage, radius, warningTime;
        private int numOfMeteors;
        /// <summary>
        /// One-shot arm flag: Update consumes it and Ready sets it again after cooldown, so the
        /// skill trigger fires once per cooldown rather than every frame.
        /// </summary>
        bool isReady = false;
        List<BaseUnit> targets = new List<BaseUnit>();

        void Start()
        {
            // The level indexes the parsed CSV rows directly, so the table needs a row at that
            // index with every column read below.
            int level = Gameplay.GameData.Instance.level;
            var data = CSVReader.Read(text);
            this.cooldown = float.Parse(data[level]["cooldown"]);
            this.numOfMeteors = int.Parse(data[level]["num_of_meteor"]);
            this.frequency = float.Parse(data[level]["frequency"]);
            this.damage = float.Parse(data[level]["damage"]);
            this.radius = float.Parse(data[level]["radius"]);
            this.warningTime = float.Parse(data[level]["warning_time"]);
            // Random.Range with ints excludes the upper bound, so the first call comes after 30 to
            // 39 whole seconds.
            Invoke("StartSpeaking", Random.Range(30, 40));
        }

        public void Init()
        {
            isReady = true;
            // The layer is ally_only only while CastSpell runs; outside a cast this object sits on
            // the nothing layer.
            this.gameObject.layer = ConstantLayer.nothing;
            targets.Clear();
        }

        void Update()
        {
            if (isReady)
            {
                isReady = false;
                myAnim.SetTrigger(ConstantAnim.SKILL0);
                Invoke("Ready", cooldown);
            }
        }
        void Ready()
        {
            isReady = true;
        }

        void OnTriggerEnter2D(Collider2D other)
        {
            BaseUnit unit = (BaseUnit)other.GetComponent(typeof(BaseUnit));
            targets.Add(unit);
        }
        void OnTriggerExit2D(Collider2D other)
        {
            BaseUnit unit = (BaseUnit)other.GetComponent(typeof(BaseUnit));
            targets.Remove(unit);
        }

        /// <summary>
        /// Returns count indices into a list of range items, or null when range is 0 or less. With
        /// fewer items than count, every index is used once, then random repeats follow; for
        /// example, range 2 and count 5 give 0, 1 and three picks from {0,1}. With more items than
        /// count, count distinct indices are drawn without replacement. When they are equal, every
        /// index is returned in order.
        /// </summary>
        List<int> GetTargets(int count, int range)
        {
            if (range <= 0) return null;
            List<int> randomHero = new List<int>();
            List<int> startHero = new List<int>();
            for (int i = 0; i < range; i++) startHero.Add(i);

            if (range < count)
            {
                randomHero.AddRange(startHero);
                for (int i = range; i < count; i++) randomHero.Add(Random.Range(0, range));
            }
            else
            {
                if (range > count)
                {
                    for (int i = 0; i < count; i++)
                    {
                    int index = Random.Range(0, startHero.Count);
                    randomHero.Add(startHero[index]);
                    startHero.RemoveAt(index);
                    }
                }
                else
                {
                    randomHero = startHero;
                }
            }
            return randomHero;
        }

        void OpenDialog(){
            dialog.SetTrigger(ConstantAnim.IDLE);
            Timing.RunCoroutine(CastSpell(), Segment.Update, GetInstanceID().ToString());

        }

        IEnumerator<float> CastSpell()
        {
            this.gameObject.layer = ConstantLayer.ally_only;
            yield return Timing.WaitForSeconds(0.2f);
            SingletonMonoBehaviour<SoundManager>.Instance.PlaySoundFX(callMeteor);
            SingletonMonoBehaviour<SoundManager>.Instance.PlaySoundFX(prepareMeteor);
            // The list is copied because OnTriggerExit2D can shrink targets during the waits
            // below, which would shift the chosen indices.
            List<BaseUnit> snapshot = new List<BaseUnit>(targets);
            List<int> list = GetTargets(numOfMeteors, snapshot.Count);
            if (list != null && list.Count > 0)
            {
                for (int i = 0; i < list.Count;i++)
                {
                    // The position is read once here, so the meteor lands where the unit stood
                    // when it was picked, not where it moves during the warning.
                    Timing.RunCoroutine(CallMeteor(snapshot[list[i]].myTransform.position), Segment.Update, GetInstanceID().ToString());
                    yield return Timing.WaitForSeconds(frequency);
                }
            }
            targets.Clear();
            this.gameObject.layer = ConstantLayer.nothing;
        }
        IEnumerator<float> CallMeteor(Vector3 pos)
        {
            BaseEffect warning = SingletonMonoBehaviour<EffectSpawner>.Instance.GetEffect(myWarning.id);
            warning.myTransform.position = pos;
            warning.liveTime = this.warningTime;
            warning.Init();

            yield return Timing.WaitForSeconds(this.warningTime);
            Meteor temp = (Meteor)SingletonMonoBehaviour<BulletSpawner>.Instance.GetBullet(myMeteor.id);
            temp.Init(pos, new Vector3(-5f, 10f, 0), damage, radius, 13);
        }
        void OnDestroy()
        {
            CancelInvoke();
            Timing.KillCoroutines(GetInstanceID().ToString());
        }

        public void StartJumpDown(){
            // This also cancels any pending Ready or StartSpeaking invoke, so both the skill loop
            // and the idle loop stop.
            CancelInvoke();
            myAnim.SetTrigger(ConstantAnim.SKILL1);
            SingletonMonoBehaviour<SoundManager>.Instance.PlaySoundFX(smoke);
        }
        void Speaking(){
            DialogEffect dialog = (DialogEffect)SingletonMonoBehaviour<EffectSpawner>.Instance.GetEffect(78);
            dialog.myTransform.position = this.transform.position;
            dialog.Init(quotes[Random.Range(0, quotes.Length)],textColor,textColor,DialogEffect.DIALOG_POSITION.BOTTOM_RIGHT);
        }
        void StartSpeaking(){
            this.myAnim.SetTrigger(ConstantAnim.IDLE);
            // Reschedules itself, so once Start queues it the idle trigger repeats every 30 to 39
            // seconds until CancelInvoke.
            Invoke("StartSpeaking", Random.Range(30, 40));
        }
    }

}
