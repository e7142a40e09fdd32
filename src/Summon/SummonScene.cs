/*
 * Declares a class that inherits SSController and adds no members of its own.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using Hero;

namespace Summon
{
	public class SummonScene : SSController
	{
	}
}
