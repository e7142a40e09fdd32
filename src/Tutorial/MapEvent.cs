/*
 * Base for per-map scripted events, where subclasses override Init for their map's setup.
 */
using MovementEffects;
using UnityEngine;
using UnityEngine.UI;

namespace Tutorial
{
	public class MapEvent : MonoBehaviour
	{
		public MapEvent()
		{
		}

		public virtual void Init()
		{
		}
	}
}
