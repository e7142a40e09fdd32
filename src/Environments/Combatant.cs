/*
 * Plays a configured death clip through the shared SoundManager when PlayDieSound is called.
 */
using UnityEngine;

namespace Environments
{
  public class Combatant : MonoBehaviour {
    public AudioClip dieSound;
	public void PlayDieSound(){
	  SingletonMonoBehaviour<SoundManager>.Instance.PlaySound(dieSound);
    	}
  }
}
