/*
 * Serializable wrapper holding the list of sale bundle colors.
 */
using System.Collections.Generic;
using Shop;

[System.Serializable]
public struct ReadAllColor
{
	public List<SaleBundleColor> SalebundleColor;
}
