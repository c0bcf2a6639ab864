/*
 * Runs the game loop: it resets a game, generates each match with difficulty rising by the
 * won-match count, and routes collisions with mums to a win or a loss. Only the target mum, the
 * one matching the current filly, has its collision event wired to WinMatch; the others are wired
 * to Lose. sceneObjects holds the Hideables in play so they can be shown, hidden and awaited
 * together. A win increments the count and generates the next match until the goal of 100. A timer
 * timeout ends the game, while touching another mum knocks the player down for three seconds.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;

public class GameManager : MonoBehaviour
{
    public const int GOAL_MATCH_NUMBER = 100;

    [Header("Match")]
    [SerializeField] private Timer timer;
    [SerializeField] private ComplexLabel matchLabel;
    [SerializeField] private HintsManager hintsManager;
    public UnityEvent resetGameEvent;
    public UnityEvent matchEndEvent;
    public UnityEvent gameEndEvent;

    [Header("Mares")]
    [SerializeField] private MareEnum defaultMare;
    [SerializeField] private CameraController cameraController;
    [SerializeField] private List<RuntimeAnimatorController> fillies;
    [SerializeField] private List<Mum> mums;

    [Header("Spawners")]
    [SerializeField] private MumSpawner mumSpawner;
    [SerializeField] private BonusSpawner bonusSpawner;
    [SerializeField] private BarrierSpawner barrierSpawner;
    [SerializeField] private BarrierSpawner puddleSpawner;

    [Header("Environment")]
    [SerializeField] private LightManager lightManager;

    private readonly List<Hideable> sceneObjects = new();
    private Mum targetMum;

    public static int WonMatchCount { get; private set; }

    private Player player => Global.GetPlayer();

    private void Awake()
    {
        // Caps the target frame rate at 60.
        Application.targetFrameRate = 60;
    }

    private void Start()
    {
        // Every mum starts wired to Lose before ChangeMareTo swaps the target's listener to
        // WinMatch; in the other order the target would end up holding both.
        timer.timeOutEvent.AddListener(Lose);
        foreach (var mum in mums) mum.collisionEvent.AddListener(Lose);
        ChangeMareTo(defaultMare);
        // ChangeMareTo must run first so the spawner receives the target mum it set.
        mumSpawner.Initialize(targetMum, mums);
    }

    public IEnumerator ResetGame()
    {
        // Already-hidden objects are dropped by HideSceneObjects; the loop then waits for each
        // remaining one to finish hiding.
        HideSceneObjects();
        foreach (var sceneObject in sceneObjects)
            yield return new WaitUntil(() => sceneObject.IsHide);

        sceneObjects.Clear();
        player.ResetPlayer();
        ChangeMareTo(defaultMare);
        // The camera returns to the player's anchor before the player is shown and the first match
        // is generated.
        yield return StartCoroutine(cameraController.GoToPlayer());
        yield return StartCoroutine(player.Show());

        // With zero wins the first match has one mum and no timer, bonuses, puddles, barriers or
        // filly change.
        SetMatchCount(0);
        timer.ResetTimer();
        hintsManager.OnGameEnd();
        matchLabel.SetVisible(true);
        bonusSpawner.ResetAvailableBonuses();
        // The first match is generated without delay, and resetGameEvent fires only once it is
        // fully generated.
        yield return StartCoroutine(GenerateMatch(false));
        resetGameEvent.Invoke();
    }

    public void ExitGame()
    {
        hintsManager.OnGameEnd();
        matchLabel.SetVisible(false);
        timer.SetVisible(false);
    }

    public void ShowVictorySceneObjects()
    {
        foreach (var sceneObject in sceneObjects)
        {
            // Every mare in play switches to its win state, and any hidden object is shown again.
            if (sceneObject is Mare mare) mare.Win();
            if (sceneObject.IsHide) StartCoroutine(sceneObject.Show());
        }
    }

    public void ShowSceneObjects()
    {
        foreach (var sceneObject in sceneObjects)
            if (sceneObject.IsHide)
                StartCoroutine(sceneObject.Show());
    }

    public void HideSceneObjects()
    {
        // Hidden entries are removed in place, and stepping the index back keeps the element
        // shifted into slot i from being skipped. Visible entries start hiding and stay listed so
        // callers can wait on them.
        for (var i = 0; i < sceneObjects.Count; i++)
        {
            if (!sceneObjects[i].IsHide)
            {
                StartCoroutine(sceneObjects[i].Hide());
            }
            else
            {
                sceneObjects.RemoveAt(i);
                i--;
            }
        }
    }

    /// <summary>
    /// The new object replaces the old one in sceneObjects, so it is hidden and awaited with the
    /// rest.
    /// </summary>
    public void SwapSceneObject(Hideable oldObject, Hideable newObject)
    {
        sceneObjects.Remove(oldObject);
        sceneObjects.Add(newObject);
    }

    public IEnumerator Attraction()
    {
        // The target mum keeps attracting until the attraction flag is cleared, for example by
        // OnBonusEnd or OnGameEnd in BonusesManager.
        targetMum.StartAttraction();
        yield return new WaitUntil(() => !BonusesManager.IsAttraction);
        targetMum.StopAttraction();
    }

    public void StopAttraction()
    {
        targetMum.StopAttraction();
    }

    /// <summary>
    /// Timer timeout: the player loses, the state becomes End, lights turn on and gameEndEvent is
    /// raised.
    /// </summary>
    private void Lose()
    {
        player.Lose();
        Global.State = GameState.End;
        hintsManager.OnGameEnd();
        lightManager.LightOn();
        gameEndEvent.Invoke();
    }

    private void Lose(Mum mum)
    {
        // During coolness, touching a non-target mum hides that mum instead of knocking the player
        // down.
        if (BonusesManager.IsCoolness && mum != targetMum)
        {
            StartCoroutine(mum.Hide());
            return;
        }

        // Player and mum face each other and play their lose states; Resurrect returns both to
        // normal after three seconds.
        player.Lose(mum.transform);
        mum.Lose(player.transform);
        StartCoroutine(Resurrect(mum));
    }

    private IEnumerator Resurrect(Mum mum)
    {
        yield return new WaitForSeconds(3f);
        player.Resurrect();
        mum.Idle();
    }

    private void WinMatch(Mum mum)
    {
        // Ticking stays paused through generation until GenerateMatch resumes it at the end.
        timer.SetPauseTicking(true);
        var winTime = timer.AddWinTime();
        player.Win();
        mum.Win(player.transform);
        mum.ShowInfo(winTime);
        lightManager.LightOn();
        hintsManager.OnGameEnd();

        // Example: a win at 99 reaches 100 and ends the game instead of generating another match.
        SetMatchCount(WonMatchCount + 1);
        if (WonMatchCount == GOAL_MATCH_NUMBER) WinGame();
        else
        {
            matchEndEvent.Invoke();
            StartCoroutine(GenerateMatch(true));
        }
    }

    private void WinGame()
    {
        Global.State = GameState.End;
        timer.SetVisible(false);
        gameEndEvent.Invoke();
    }

    private IEnumerator GenerateMatch(bool delay)
    {
        // The Generating state stops bonus and puddle triggers, which act only during Match, while
        // the camera still accepts rotate input.
        Global.State = GameState.Generating;
        hintsManager.ShowHint();

        if (delay) yield return new WaitForSeconds(1f);
        // The player is taken out so HideSceneObjects leaves it visible; it is added back once the
        // match is ready.
        sceneObjects.Remove(player);
        HideSceneObjects();

        // From five wins on, each match swaps to a random different filly, which also moves
        // WinMatch to the matching mum. The camera is detached while the player hides and is
        // reattached afterwards.
        if (WonMatchCount > 4)
        {
            yield return StartCoroutine(cameraController.ChangeParent(null));
            yield return StartCoroutine(player.Hide());

            ChangeMareTo(MareEnum.Random);

            yield return StartCoroutine(player.Show());
            yield return StartCoroutine(cameraController.ChangeParent(player.cameraPos));
        }

        foreach (var sceneObject in sceneObjects)
            yield return new WaitUntil(() => sceneObject.IsHide);

        sceneObjects.Clear();
        player.Idle();
        // Example: with 0 or 1 wins one mum spawns, and with 2 wins two. After that there is one
        // per win up to the number of mums, so 7 wins and 5 mums gives 5.
        var mumsCount = WonMatchCount >= 2 ? Mathf.Min(WonMatchCount, mums.Count) : 1;
        yield return StartCoroutine(mumSpawner.Spawn(mumsCount));
        sceneObjects.AddRange(mumSpawner.GetSpawnedObjects());

        if (WonMatchCount >= 3) timer.SetVisible(true);

        // From 25 wins one bonus spawns per match; coolness unlocks at 25, attraction at 50 and
        // apple at 75.
        if (WonMatchCount >= 25)
        {
            bonusSpawner.UnlockBonus(BonusType.Coolness);
            if (WonMatchCount >= 50) bonusSpawner.UnlockBonus(BonusType.Attraction);
            if (WonMatchCount >= 75) bonusSpawner.UnlockBonus(BonusType.Apple);

            yield return StartCoroutine(bonusSpawner.Spawn(1));
            sceneObjects.AddRange(bonusSpawner.GetSpawnedObjects());
        }

        if (WonMatchCount >= 10)
        {
            // From 10 wins, three puddles spawn each match through a second BarrierSpawner.
            yield return StartCoroutine(puddleSpawner.Spawn(3));
            sceneObjects.AddRange(puddleSpawner.GetSpawnedObjects());
        }

        if (WonMatchCount >= 15)
        {
            // Example: 15 wins gives 1 barrier, 20 gives 6, and from 24 wins on the count stays at
            // 10.
            var barrierCount = Mathf.Clamp(WonMatchCount - 14, 1, 10);
            yield return StartCoroutine(barrierSpawner.Spawn(barrierCount));
            sceneObjects.AddRange(barrierSpawner.GetSpawnedObjects());
        }

        // Mares return to idle before showing, and all spawned objects start showing at once.
        foreach (var sceneObject in sceneObjects)
        {
            if (sceneObject is Mare mare) mare.Idle();
            StartCoroutine(sceneObject.Show());
        }

        // Waits until each object's Y scale is approximately 1 before the match starts.
        foreach (var sceneObject in sceneObjects)
            yield return new WaitUntil(() =>
                Mathf.Approximately(sceneObject.transform.localScale.y, 1f));

        sceneObjects.Add(player);
        // Attraction still active from an earlier match restarts on the possibly new target mum.
        if (BonusesManager.IsAttraction) targetMum.StartAttraction();

        // From 50 wins the lights go off on even counts; WinMatch turns them on at each win, so
        // odd-count matches stay lit.
        if (WonMatchCount >= 50 && WonMatchCount % 2 == 0) lightManager.LightOff();
        timer.SetPauseTicking(false);
        Global.State = GameState.Match;
    }

    private void SetMatchCount(int value)
    {
        WonMatchCount = value;
        matchLabel.SetText(WonMatchCount.ToString());
    }

    /// <summary>
    /// For Random, the current filly is removed from a copy of the list and the pick is mapped back
    /// to its index in the full list; otherwise the enum value is the index. The same index selects
    /// both the filly and the target mum, so both lists must share one order.
    /// </summary>
    private void ChangeMareTo(MareEnum mare)
    {
        int i;
        if (mare == MareEnum.Random)
        {
            var fillies = new List<RuntimeAnimatorController>();
            fillies.AddRange(this.fillies);
            fillies.Remove(player.GetFilly());
            var chosenFilly = Random.Range(0, fillies.Count);
            i = this.fillies.IndexOf(fillies[chosenFilly]);
        }
        else
        {
            i = (int)mare;
        }

        player.ChangeFilly(fillies[i]);
        SetTargetMum(mums[i]);
    }

    /// <summary>
    /// The previous target goes back to Lose, and the new target swaps Lose for WinMatch. Removing
    /// before adding keeps any mum from holding both listeners.
    /// </summary>
    private void SetTargetMum(Mum newTargetMum)
    {
        if (targetMum)
        {
            targetMum.collisionEvent.RemoveListener(WinMatch);
            targetMum.collisionEvent.AddListener(Lose);
        }

        newTargetMum.collisionEvent.RemoveListener(Lose);
        newTargetMum.collisionEvent.AddListener(WinMatch);
        targetMum = newTargetMum;
    }
}
