/*
 * Animates a rating bar whose Y scale shows won matches as a fraction of the goal. Paired bulbs
 * and a star light up as the bar crosses about a quarter, a half and three quarters, and a victory
 * light comes on at full. ShowRating first drains the bar, then refills it slowly while the match
 * label counts down and the looping machine sound plays. AddRating raises it one step at a time.
 * The four light flags make each light switch once per crossing, and the star and victory events
 * fire only in the End state.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public class RatingMachine : MonoBehaviour
{
    #region Fields
    private const float SHOW_SPEED = .2f;
    private const float HIDE_SPEED = 3f;

    [SerializeField] private Transform ratingBar = null;

    [Header("Stars")]
    [SerializeField] private List<MeshRenderer> stars = null;
    [SerializeField] private Material lightOnMaterial = null;
    [SerializeField] private Material lightOffMaterial = null;

    [Header("Bulb")]
    [SerializeField] private List<SpriteRenderer> bulbs = null;
    [SerializeField] private Sprite lightOnSprite = null;
    [SerializeField] private Sprite lightOffSprite = null;

    [Header("Sounds")]
    [SerializeField] private AudioSource machinePlayer = null;
    [SerializeField] private AudioSource lightsPlayer = null;
    [SerializeField] private AudioClip ratingSound = null;
    [SerializeField] private AudioClip ratingEndSound = null;
    [SerializeField] private List<AudioClip> starSounds = null;
    [SerializeField] private List<AudioClip> victorySounds = null;

    [Header("UI")]
    [SerializeField] private ComplexLabel matchLabel = null;

    [Header("Events")]
    public UnityEvent showRatingEvent = null;
    public UnityEvent oneStarEvent = null;
    public UnityEvent twoStarEvent = null;
    public UnityEvent threeStarEvent = null;
    public UnityEvent victoryEvent = null;

    private delegate void UpdateLights();
    /// <summary>
    /// Counts down as the bar rises and is shown on the match label. givenMatchCount tracks how
    /// many steps have already been counted.
    /// </summary>
    private int tempMatchCount = 0;
    private float givenMatchCount = 0f;

    private float goalMatch = 0f;

    private bool isFirstStarOn = false;
    private bool isSecondStarOn = false;
    private bool isThirdStarOn = false;
    private bool isVictoryOn = false;

    private MeshRenderer meshRenderer;
    #endregion Fields

    #region Functions
    // ========================= Unity functions =========================
    private void Start()
    {
        meshRenderer = GetComponent<MeshRenderer>();
        goalMatch = GameManager.GOAL_MATCH_NUMBER;
    }


    // ========================= Events functions =========================
    public void OnGameReset()
    {
        StartCoroutine(ResetMachine());
    }

    // ========================= Public functions =========================
    // ------ Change state ------
    public void AddRating()
    {
        // Each win adds one goal-sized step. With a goal of 4 the bar goes 0.25, 0.5 and so on,
        // lighting stars as each threshold passes.
        ratingBar.localScale += new Vector3(0, 1f / goalMatch, 0);
        UpdateShowLights();
    }

    public IEnumerator ShowRating()
    {
        // Draining first means the refill starts from zero with every light off.
        yield return StartCoroutine(ResetMachine());

        machinePlayer.clip = ratingSound;
        machinePlayer.loop = true;
        machinePlayer.Play();

        givenMatchCount = 0f;
        // Copied so UpdateLabel can decrement it without touching the real win count.
        tempMatchCount = GameManager.WonMatchCount;
        // The bar fills to the won count: 42 wins gives 42/100 = 0.42, while exactly 100 wins gives
        // full height.
        Vector3 targetScale = Mathf.Approximately(tempMatchCount, goalMatch) ? Vector3.one :
            new(1, GameManager.WonMatchCount / goalMatch, 1);

        showRatingEvent.Invoke();
        yield return StartCoroutine(CountRating(UpdateShowLights, targetScale, SHOW_SPEED));

        // On a full win the end sound is started by PlayVictorySounds instead, once the bar
        // reaches the top.
        if (GameManager.WonMatchCount != GameManager.GOAL_MATCH_NUMBER)
        {
            yield return StartCoroutine(ChangeMachineSound(ratingEndSound));
        }
    }


    // ========================= Private functions =========================
    // ------ Change state ------
    private IEnumerator ResetMachine()
    {
        TurnVictory(false);

        var targetScale = new Vector3(1, 0, 1);
        yield return StartCoroutine(CountRating(UpdateHideLights, targetScale, HIDE_SPEED));
    }

    private IEnumerator CountRating(UpdateLights updateLights, Vector3 targetScale, float speed)
    {
        float progress = 0f;
        Vector3 startScale = ratingBar.localScale;

        while (!Mathf.Approximately(ratingBar.localScale.y, targetScale.y))
        {
            // Progress rises by speed per second, so a show at 0.2 takes five seconds and a reset
            // at 3 about a third of a second, whatever the distance. Lerp clamps progress at 1, so
            // the bar lands on the target and the loop ends.
            progress += speed * Time.deltaTime;
            ratingBar.localScale = Vector3.Lerp(startScale, targetScale, progress);
            updateLights();
            yield return null;
        }
    }

    private void UpdateShowLights()
    {
        // The show thresholds sit slightly below the hide ones (0.245 against 0.25, and so on), so
        // a bar that stops exactly on a quarter still lights its star.
        UpdateLabel();

        // 1st star
        if (ratingBar.localScale.y > .245f && !isFirstStarOn)
        {
            TurnBulb(bulbs[0], true);
            TurnBulb(bulbs[1], true);

            TurnStar(stars[0], true);

            PlayStarSound();
            isFirstStarOn = true;
            // Outside End, such as when AddRating runs during play, the lights and sound still
            // change but no event is raised.
            if (Global.State == GameState.End)
            {
                oneStarEvent.Invoke();
            }
        }
        // 2nd star
        if (ratingBar.localScale.y > .495f && !isSecondStarOn)
        {
            TurnBulb(bulbs[2], true);
            TurnBulb(bulbs[3], true);

            TurnStar(stars[1], true);

            PlayStarSound();
            isSecondStarOn = true;

            if (Global.State == GameState.End)
            {
                twoStarEvent.Invoke();
            }
        }
        // 3rd star
        if (ratingBar.localScale.y > .745f && !isThirdStarOn)
        {
            TurnBulb(bulbs[4], true);
            TurnBulb(bulbs[5], true);

            TurnStar(stars[2], true);

            PlayStarSound();
            isThirdStarOn = true;

            if (Global.State == GameState.End)
            {
                threeStarEvent.Invoke();
            }
        }
        // Victory
        if (Mathf.Approximately(ratingBar.localScale.y, 1) && !isVictoryOn)
        {
            // Victory needs the bar at about 1, which ShowRating provides by targeting exactly
            // Vector3.one when wins equal the goal.
            TurnBulb(bulbs[6], true);
            TurnBulb(bulbs[7], true);

            TurnVictory(true);
            StartCoroutine(PlayVictorySounds());

            isVictoryOn = true;

            if (Global.State == GameState.End)
            {
                victoryEvent.Invoke();
            }
        }
    }

    private void UpdateHideLights()
    {
        // Victory off
        if (ratingBar.localScale.y < 1 && isVictoryOn)
        {
            // Lights go off in reverse order, top first, as the bar shrinks below each exact
            // fraction.
            TurnBulb(bulbs[6], false);
            TurnBulb(bulbs[7], false);

            TurnVictory(false);
            isVictoryOn = false;
        }
        // 3rd star off
        if (ratingBar.localScale.y < .75f && isThirdStarOn)
        {
            TurnBulb(bulbs[4], false);
            TurnBulb(bulbs[5], false);

            TurnStar(stars[2], false);
            isThirdStarOn = false;
        }
        // 2nd star off
        if (ratingBar.localScale.y < .5f && isSecondStarOn)
        {
            TurnBulb(bulbs[2], false);
            TurnBulb(bulbs[3], false);

            TurnStar(stars[1], false);
            isSecondStarOn = false;
        }
        // 1st star off
        if (ratingBar.localScale.y < .25f && isFirstStarOn)
        {
            TurnBulb(bulbs[0], false);
            TurnBulb(bulbs[1], false);

            TurnStar(stars[0], false);
            isFirstStarOn = false;
        }
    }

    private void UpdateLabel()
    {
        // Returns at once when the countdown is already at zero, which includes the case of no
        // wins.
        if (tempMatchCount == 0)
        {
            return;
        }

        // The countdown moves at most one step per frame. With 3 wins the label reads 2 once the
        // bar passes 0, then 1 after 1/goal, then 0 after 2/goal, and then it hides.
        if (ratingBar.localScale.y > givenMatchCount / goalMatch)
        {
            tempMatchCount--;
            matchLabel.SetText(tempMatchCount.ToString());
            givenMatchCount += 1;
        }
        if (tempMatchCount == 0)
        {
            matchLabel.SetVisible(false);
        }
    }


    // ------ Update properties ------
    private void TurnBulb(SpriteRenderer bulb, bool value)
    {
        bulb.sprite = value ? lightOnSprite : lightOffSprite;
    }

    private void TurnStar(MeshRenderer star, bool value)
    {
        star.material = value ? lightOnMaterial : lightOffMaterial;
    }

    private void TurnVictory(bool value)
    {
        // Renderer.materials returns a copy, so the array is edited and assigned back. Slot 1 is
        // the one switched for victory.
        Material[] materials = meshRenderer.materials;
        materials[1] = value ? lightOnMaterial : lightOffMaterial;
        meshRenderer.materials = materials;
    }

    private void PlayStarSound()
    {
        int index = Random.Range(0, starSounds.Count);

        lightsPlayer.clip = starSounds[index];
        lightsPlayer.Play();
    }

    private IEnumerator PlayVictorySounds()
    {
        yield return StartCoroutine(ChangeMachineSound(ratingEndSound));

        foreach (var clip in victorySounds)
        {
            lightsPlayer.clip = clip;
            lightsPlayer.Play();

            // Each victory clip waits for the previous one to finish, so they play in list order.
            yield return new WaitUntil(() => !lightsPlayer.isPlaying);
        }
    }

    private IEnumerator ChangeMachineSound(AudioClip clip)
    {
        // Turning loop off lets the current machine clip run out. The swap then waits on the
        // lights player, so a star or victory clip finishes before the new machine clip starts.
        machinePlayer.loop = false;
        yield return new WaitUntil(() => !lightsPlayer.isPlaying);
        machinePlayer.clip = clip;
        machinePlayer.Play();
    }
    #endregion Functions
}
