/*
 * Base for status effects attached to a unit. Init announces the effect to the target, where
 * effects already attached can reject it; it then adds the effect to the target's effect list,
 * positions it, and schedules Expire. While attached, the effect follows the target each frame and
 * hooks the target's new-effect and killed events; Expire undoes all of that and calls PushEffect.
 * The subclasses here call base.Init before applying their change and check isAcceptable to see
 * whether the effect was kept.
 */
using System;
using System.Collections.Generic;
using MovementEffects;
using UnityEngine;
using UnityEngine.UI; 
namespace Unit
{
  public class DynamicEffect : BaseEffect
  {
    #region Variable & Struct
    public enum EFFECT_TYPE
    {
      NONE,
      SLOW,
      DOT,
      BUFF,
      STUN,
      SILENT,
      BLEED,
      DEBUFF
    }

    public enum EFFECT_POINT{
      CENTER,
      HEAD,
      BOT
    }

    /// <summary>
    /// Breaks ties between conflicting effects; only a strictly higher value keeps its place.
    /// </summary>
    public int priority;
    public bool isAcceptable;
    public EFFECT_TYPE myType;
    /// <summary>
    /// Stackable effects conflict only with the same id; non-stackable ones conflict with any
    /// effect of the same myType.
    /// </summary>
    public bool isStackable;
    public BaseUnit target;
    public EFFECT_POINT typePoint;
    #endregion

    #region Function
    public override void Init ()
    {
    	// Reset before announcing so that HandleOnNewEffectAdded on effects already attached can
    	// clear it; this effect subscribes only afterwards, so it never judges itself.
    	isAcceptable = true;
    	target.EventNewEffectAdded(this);
    	if(isAcceptable){    	    	
        	target.myEffects.Add(this);	
        	target.OnNewEffectAdded += HandleOnNewEffectAdded;
			target.OnGetKilled+=HandleOnGetKilled;
    		if(typePoint == EFFECT_POINT.CENTER){
          	  	myTransform.position = target.myTransform.position + target.effectPoint;		
    		}else if(typePoint == EFFECT_POINT.HEAD){
    			myTransform.position = target.myTransform.position + target.effectHeadPoint;
    		}else if(typePoint == EFFECT_POINT.BOT){
    			myTransform.position = target.myTransform.position + new Vector3(0,0,-0.01f);
    		}
    		if(liveTime >0){
          if(target.myType.Contains(BaseUnit.UNIT_TYPE.BOSS) && myType != EFFECT_TYPE.BUFF){
              // Non-buff effects on a boss last half as long; for example, a liveTime of 6 expires
              // after 3 seconds.
              Invoke ("Expire", liveTime/2);      	    
          }else{
            Invoke ("Expire", liveTime);      	    
          }
        }
        if(myAnim) {
          myAnim.SetTrigger(ConstantAnim.IDLE);
        }
		}else{
        // A rejected effect goes straight to PushEffect without touching the target's list or
        // events.
        PushEffect ();			
		}
    }

	protected virtual void HandleOnGetKilled (float damage, BaseUnit.DAMAGE_TYPE damageType, BaseUnit.ATTACK_TYPE attackType, BaseUnit attacker, BaseUnit target)
	{
		OnGetRemove();
	}
	public virtual void Expire(){
	    target.OnNewEffectAdded -= HandleOnNewEffectAdded;
		//unsubscribe back to previous state
		target.OnGetKilled-=HandleOnGetKilled;

		target.myEffects.Remove(this);
    target.EventEffectRemoved(target,this);
    PushEffect ();		
	}
    public virtual void OnGetRemove(){
    	// Cancels the scheduled Expire so it cannot run a second time after this call.
    	CancelInvoke ();
    	Expire ();
    }
    protected virtual void  HandleOnNewEffectAdded (DynamicEffect e) {
    	if(e.isAcceptable){    	
        if(!isStackable){
        	if(e.myType == myType){
        		// The existing effect wins only with a strictly higher priority; on a tie the
        		// newcomer replaces it, so if both are 2 the old one removes itself.
        		if(priority > e.priority){
        			e.isAcceptable = false;
        		}else{
        			OnGetRemove();
        		}
        	}
        }else{
    		if(e.id == id){
    			if(priority > e.priority){
    			    e.isAcceptable = false;
    			}
    			else{
    			    OnGetRemove();
    			}
    		}
        }
    	}
    }
    private void Update(){
    	if (target) {
    		if(typePoint == EFFECT_POINT.CENTER){
          	  	myTransform.position = target.myTransform.position + target.effectPoint;		
    		}else if(typePoint == EFFECT_POINT.HEAD){
    			myTransform.position = target.myTransform.position + target.effectHeadPoint;
    		}else if(typePoint == EFFECT_POINT.BOT){
    			myTransform.position = target.myTransform.position + new Vector3(0,0,-0.01f);
    		}
    	}
    }
  }
  #endregion
}
