using UnityEngine;

// The tables and pictures MainMenuController reads at start, as the scene assigns them.

[System.Serializable]
public struct ReadEnemy
{
    /// <summary>
    /// Enemy tables of normal and hard mode, with the same rows.
    /// </summary>
    public TextAsset data;
    public TextAsset data_hard;
}

[System.Serializable]
public struct ReadMage
{
    public TextAsset data;
}

[System.Serializable]
public struct ReadGolem
{
    public TextAsset data;
}

[System.Serializable]
public struct ReadElfBarrack
{
    public TextAsset data;
}

[System.Serializable]
public struct ReadItem
{
    /// <summary>
    /// Power item table.
    /// </summary>
    public TextAsset data;
}

[System.Serializable]
public struct ReadUpgrade
{
    /// <summary>
    /// Star cost of each upgrade level.
    /// </summary>
    public TextAsset dataUpgrade;
}

[System.Serializable]
public struct ReadSocial
{
    public TextAsset fbData;
    public TextAsset daily_gift_data;
}

[System.Serializable]
public struct ReadShop
{
    public TextAsset dataGem;
    public TextAsset dataPower;
    public TextAsset dataSaleBundle;
    public TextAsset dataExpHero;
    public TextAsset dataUnlockHero;
    public Sprite[] listSpriteGem;
    public Sprite[] listSpritePower;
    public Sprite[] listSpriteSaleBundle;
}

[System.Serializable]
public struct ReadOther
{
    public Sprite[] SpriteGemGame;
    public Sprite[] QuestSprites;
    public Sprite[] EloSprite;
    public Sprite[] RewardVideoSprite;
}

[System.Serializable]
public struct ReadMap
{
    /// <summary>
    /// Campaign maps in order; their count is the number of maps.
    /// </summary>
    public TextAsset[] mapDatas;
    public TextAsset[] tournaments;
}

[System.Serializable]
public struct ReadHero
{
    /// <summary>
    /// One sheet per hero, in id order; each name is the id of the hero's data sheets.
    /// </summary>
    public TextAsset[] heroDatas;
}
