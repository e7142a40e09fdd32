/*
 * Serializable payload naming a dialog script by map and dialog number, plus the portrait sprites
 * its speakers use.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

[Serializable]
public class DialogPopupData
{
	public int mapID;
	public int dialogID;
	public List<Sprite> characters;
}
