/*
 * Serializable clip set. GetClip returns the clip at a valid index, or a random one otherwise, but
 * only when a roll of 0 to 99 is below ratio, so ratio 30 passes 30 of 100 values. An empty set
 * returns null.
 */
using UnityEngine;

namespace Unit
{
	[System.Serializable]
	public class HeroSound 
	{
		public AudioClip[] Audios;
		public float ratio = 100;
		
		public AudioClip GetClip(int index = -1)
		{
			if(Audios.Length > 0)
			{
				if(index >= 0 && index < Audios.Length)
				{
					if(ratio == 100f || UnityEngine.Random.Range(0, 100) < ratio)
					{
						return Audios[index];
					}
				}
				else
				{
					if(ratio == 100f || UnityEngine.Random.Range(0, 100) < ratio)
					{
						return Audios[UnityEngine.Random.Range(0, Audios.Length)];
					}
				}
			}
			else
			{
				return null;
			}
			return null;
		}
		
	}
}
