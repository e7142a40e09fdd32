/*
 * Polls its particle system every half second and, once no particles remain alive, either
 * deactivates or destroys its game object.
 */
using UnityEngine;
using System.Collections;

public class Effect_AutoDestructShuriken : MonoBehaviour {
	public bool OnlyDeactivate;
	private ParticleSystem particle;
	
	// Use this for initialization
	void OnEnable () {
		StartCoroutine("CheckIfAlive");
		// The coroutine first reads this field only after its half-second wait.
		particle = GetComponent<ParticleSystem>();
	}
	
	IEnumerator CheckIfAlive ()
	{
		while(true)
		{
			yield return new WaitForSeconds(0.5f);
			if(particle.IsAlive(true) == false)
			{
				if(OnlyDeactivate)
				{
					this.gameObject.SetActive(false);
				}
				else
					GameObject.Destroy(this.gameObject);
				// Ends the loop so the coroutine stops after one shutdown.
				break;
			}
		}
	}
}
