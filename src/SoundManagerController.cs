using UnityEngine;
using AnnulusGames.LucidTools.RandomKit;

/// <summary>
/// Plays the music on BackgroundSound and the effects on EffectSound. A "sound" value of 1 in
/// PlayerPrefs means off, and then nothing is played.
/// </summary>
public class SoundManagerController : MonoBehaviour
{
    public static SoundManagerController Instance;
    public AudioSource BackgroundSound;
    public AudioSource EffectSound;

    public AudioClip SoundHome, SoundState1, SoundState24, SoundState3, SoundState5, SoundBoss2, SoundLose, SoundPause;
    public AudioClip SoundDanP, DanF, DanL, DanS, EnemyDie, EnemyTrungDan, BossNo, Chet, CuaNo, Getprop, Nhatdan, ThemMang;
    public WeightedList<AudioClip> weightedListEnemyDie;

    private void Awake()
    {
        Instance = this;
    }

    public void PlaySound(AudioClip clip, float volume)
    {
        if (PlayerPrefs.GetInt("sound") == 1)
        {
            return;
        }
        EffectSound.PlayOneShot(clip, volume);
    }

    public void PlayBackgoundSound(bool loop, float volume)
    {
        if (PlayerPrefs.GetInt("sound") == 1)
        {
            return;
        }
        BackgroundSound.loop = loop;
        BackgroundSound.volume = volume;
        BackgroundSound.Play();
    }

    public void StopBackgoundSound()
    {
        BackgroundSound.Stop();
    }
}
