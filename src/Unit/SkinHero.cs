/*
 * Serializable skin entry: animator controller, skill sprite, index, price and lock flag.
 */
using UnityEngine;

namespace Unit
{
	[System.Serializable]
	public class SkinHero 
	{
		public RuntimeAnimatorController animator;
		public Sprite skillImg;
		public int index;
		public int price;
		public bool isLock;
	}
}
