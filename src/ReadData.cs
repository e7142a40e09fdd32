/*
 * Serializable holders that let the inspector assign text assets, singly, as an array, or for ads
 * reward video data.
 */
using UnityEngine;
using System;

#region [Data Read]
[Serializable]
public class ReadData {
	public TextAsset data;
}

[Serializable]
public class ReadDatas {
	public TextAsset[] datas;
}

[Serializable]
public class ReadAllData {
	public TextAsset adsRewardVideoData;
}
#endregion

[Serializable]
public class BaseColorData
{
}
