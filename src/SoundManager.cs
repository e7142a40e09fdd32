using UnityEngine;

/// <summary>
/// Plays the game's music on BGM and its sound effects on soundFX, with the clips the scene assigns. The
/// player's music and sound settings mute the two sources.
/// </summary>
public class SoundManager : SingletonMonoBehaviour<SoundManager>
{
    public enum UI_SOUND
    {
        CLICK,
        POPUP_OPEN,
        PURCHASE,
        GEM_PICK,
        STAR,
        GEM_COUNT
    }

    public AudioSource BGM;

    public AudioSource soundFX;

    /// <summary>
    /// Ambient sound of the battle maps, muted with the sound effects.
    /// </summary>
    public AudioSource musicEnvironment;

    /// <summary>
    /// One clip per UI_SOUND, in its order.
    /// </summary>
    public AudioClip[] uiSounds;

    public AudioClip[] musicMenu;

    public AudioClip archerCast;
    public AudioClip barrackCast;
    public AudioClip barrackDie;
    public AudioClip mageCast;
    public AudioClip mageImpact;
    public AudioClip golemCast;
    public AudioClip golemImpact;
    public AudioClip itemFreeze;
    public AudioClip itemHealing;
    public AudioClip itemMeteor;
    public AudioClip towerBuild;
    public AudioClip towerSell;

    void Awake()
    {
        if (BGM == null)
        {
            BGM = gameObject.AddComponent<AudioSource>();
            BGM.loop = true;
        }
        if (soundFX == null)
        {
            soundFX = gameObject.AddComponent<AudioSource>();
        }
    }

    /// <summary>
    /// Applies the saved music and sound settings.
    /// </summary>
    public void UpdateData()
    {
        var setting = Data.BaseUser.Instance.SettingData;
        if (BGM != null) BGM.mute = setting.OnMusic == 0;
        if (soundFX != null) soundFX.mute = setting.OnSound == 0;
        SetStateMusicEnvironment(setting.OnSound == 0);
    }

    public void SetStateMusicEnvironment(bool isMute)
    {
        if (musicEnvironment != null)
        {
            musicEnvironment.mute = isMute;
        }
    }

    /// <summary>
    /// Starts a menu music; the one already playing goes on unless isReplay.
    /// </summary>
    public void PlayMusicMenu(int index, bool isReplay = false)
    {
        if (BGM == null || musicMenu == null || index < 0 || index >= musicMenu.Length) return;
        if (isReplay || BGM.clip != musicMenu[index] || !BGM.isPlaying)
        {
            BGM.clip = musicMenu[index];
            BGM.Play();
        }
    }

    public void PlaySoundFX(AudioClip clip)
    {
        if (soundFX != null && clip != null)
        {
            soundFX.PlayOneShot(clip);
        }
    }

    public void PlaySound(AudioClip clip)
    {
        PlaySoundFX(clip);
    }

    public void PlayUISound(UI_SOUND sound)
    {
        if (uiSounds != null && (int)sound < uiSounds.Length)
        {
            PlaySoundFX(uiSounds[(int)sound]);
        }
    }

    public void PlayArcherCast()
    {
        PlaySoundFX(archerCast);
    }

    public void PlayBarrackCast()
    {
        PlaySoundFX(barrackCast);
    }

    public void PlayBarrackDie()
    {
        PlaySoundFX(barrackDie);
    }

    public void PlayMageCast()
    {
        PlaySoundFX(mageCast);
    }

    public void PlayMageImpact()
    {
        PlaySoundFX(mageImpact);
    }

    public void PlayGolemCast()
    {
        PlaySoundFX(golemCast);
    }

    public void PlayGolemImpact()
    {
        PlaySoundFX(golemImpact);
    }

    public void PlayItemFreeze()
    {
        PlaySoundFX(itemFreeze);
    }

    public void PlayItemHealing()
    {
        PlaySoundFX(itemHealing);
    }

    public void PlayItemMeteor()
    {
        PlaySoundFX(itemMeteor);
    }

    public void PlayTowerBuild()
    {
        PlaySoundFX(towerBuild);
    }

    public void PlayTowerSell()
    {
        PlaySoundFX(towerSell);
    }
}
