/*
 * Loops two animators through attack triggers at independent random intervals of up to 2 seconds,
 * until a victory ends the fight with the soldier idle and the enemy dying.
 */
using UnityEngine;
using Unit;
namespace Environments
{
    public class Combat : MonoBehaviour
    {
        public Animator soldierAnim;
        public Animator enemyAnim;

        void Start()
        {
            Vector3 tem = this.transform.position;
            // Deriving z from y gives objects lower on screen a smaller z; for example, y 2 gives
            // z 0.2.
            tem.z = tem.y/10;
            this.transform.position = tem;
            EventManager.FinishGame+=EventManager_FinishGame;
            Invoke("SoldierAttack", Random.Range(0f, 2f));
            Invoke("EnemyAttack", Random.Range(0f, 2f));
        }
        void SoldierAttack()
        {
            soldierAnim.SetTrigger(ConstantAnim.ATTACK);
            Invoke("SoldierAttack", Random.Range(0f, 2f));
        }
        void EnemyAttack()
        {
            enemyAnim.SetTrigger(ConstantAnim.ATTACK);
            Invoke("EnemyAttack", Random.Range(0f, 2f));
        }
        void EventManager_FinishGame (bool isVictory)
        {
            if(isVictory){
                soldierAnim.SetTrigger(ConstantAnim.IDLE);
                enemyAnim.SetTrigger(ConstantAnim.DIE);
                // Stops both self-rescheduling attack loops; a defeat leaves them running.
                CancelInvoke();
            }
        }
        void OnDestroy(){
            // FinishGame is reached through the type, so without this the handler stays attached
            // after this object is destroyed.
            EventManager.FinishGame-=EventManager_FinishGame;
        }
    }
}
