/*
 * Plays the main music from the start and switches mixer snapshots on pause and resume. On a full
 * win it plays a one-shot victory intro followed by a looping victory track. When the credits end
 * it fades the victory track that is playing back to the main music. victoryMusicCoroutine is
 * stored so OnCreditsEnd can cancel the pending switch to the loop track.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Audio;

public class MusicManager : MonoBehaviour
{
    #region Fields
    private const float VOLUME_SPEED = .1f;

    [Header("Music")]
    [SerializeField] private AudioSource musicPlayer = null;
    [SerializeField] private AudioClip mainMusic = null;
    [SerializeField] private AudioClip victoryStartMusic = null;
    [SerializeField] private AudioClip victoryLoopMusic = null;

    [Header("Effects")]
    [SerializeField] private AudioMixerSnapshot gameEffects = null;
    [SerializeField] private AudioMixerSnapshot pauseEffects = null;

    private float defaultVolume = 0f;
    private Coroutine victoryMusicCoroutine = null;
    #endregion Fields

    #region Functions
    // ========================= Unity functions =========================
    private void Start()
    {
        // The inspector volume is saved so BackMainMusic can restore it after fading to zero.
        defaultVolume = musicPlayer.volume;

        musicPlayer.clip = mainMusic;
        musicPlayer.Play();
    }


    // ========================= Events functions =========================
    public void OnPause()
    {
        pauseEffects.TransitionTo(1);
    }

    public void OnResume()
    {
        gameEffects.TransitionTo(1.5f);
    }

    public void OnGameEnd()
    {
        if (GameManager.WonMatchCount == GameManager.GOAL_MATCH_NUMBER)
        {
            // Turning loop off lets the intro clip end. VictoryMusic waits for that end before it
            // starts the loop track.
            musicPlayer.loop = false;

            Utils.PlayClip(musicPlayer, victoryStartMusic);
            victoryMusicCoroutine = StartCoroutine(VictoryMusic());
        }
    }

    public void OnCreditsEnd()
    {
        if (musicPlayer.clip == victoryStartMusic)
        {
            StopCoroutine(victoryMusicCoroutine);
            victoryMusicCoroutine = null;
            musicPlayer.loop = true;
            StartCoroutine(BackMainMusic());
        }
        else if (musicPlayer.clip == victoryLoopMusic)
        {
            StartCoroutine(BackMainMusic());
        }
    }


    // ========================= Private functions =========================
    private IEnumerator VictoryMusic()
    {
        yield return null;
        yield return new WaitUntil(() => !musicPlayer.isPlaying);

        musicPlayer.loop = true;
        Utils.PlayClip(musicPlayer, victoryLoopMusic);
        victoryMusicCoroutine = null;
    }

    private IEnumerator BackMainMusic()
    {
        while (musicPlayer.volume > 0)
        {
            // At 0.1 per second a volume of 1 takes ten seconds to reach zero. The main clip then
            // starts and the volume jumps back to the saved level.
            musicPlayer.volume -= VOLUME_SPEED * Time.deltaTime;
            yield return null;
        }
        Utils.PlayClip(musicPlayer, mainMusic);
        musicPlayer.volume = defaultVolume;
    }
    #endregion Functions
}
