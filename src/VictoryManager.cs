/*
 * Drives the victory scene. Fillies and mums are brought in stage by stage through OneStar,
 * TwoStar, ThreeStar and Victory, and sent away by HideMares or HidePlayerFilly. The first filly's
 * active flag and the first mum's IsHide are read as the state of their whole group.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class VictoryManager : MonoBehaviour
{
    #region Fields
    [SerializeField] private List<Mare> mums = null;
    [SerializeField] private List<Animator> fillies = null;
    #endregion Fields

    #region Functions
    // ========================= Public functions =========================
    // ------ Animation events ------
    public void OneStar()
    {
        foreach (var animator in fillies)
        {
            // The object is activated first, because an inactive object's animator cannot play the
            // Show clip.
            animator.gameObject.SetActive(true);
            animator.Play("Show");
        }
    }

    public void TwoStar()
    {
        foreach (var animator in fillies)
        {
            animator.Play("Win");
        }

        foreach (var mum in mums)
        {
            // Each mum's Show coroutine runs on this component, so deactivating this object would
            // stop the animations midway.
            StartCoroutine(mum.Show());            
        }
    }

    public void ThreeStar()
    {
        foreach (var mum in mums)
        {
            mum.Win();
        }
    }

    public void Victory()
    {
        foreach (var animator in fillies)
        {
            animator.Play("Victory");
        }
    }


    // ------ Change state ------
    public void HideMares()
    {
        // Returns when the first filly is inactive, taking that as a sign the fillies were never
        // shown.
        if (!fillies[0].gameObject.activeSelf)
        {
            return;
        }

        foreach (var animator in fillies)
        {
            if (!animator.gameObject.activeSelf)
            {
                continue;
            }
            animator.Play("Idle");
            animator.Play("Hide");

            // Each filly is deactivated separately, once its own hide clip has played.
            StartCoroutine(Disable(animator));
        }

        if (!mums[0].IsHide)
        {
            foreach (var mum in mums)
            {
                mum.Idle();
                StartCoroutine(mum.Hide());
            }
        }
    }

    public void HidePlayerFilly()
    {
        if (!fillies[0].gameObject.activeSelf)
        {
            return;
        }

        string filly = Global.GetPlayer().GetFilly().name;
        // Index 1 is the fallback when the controller name matches none of the four checks.
        int fillyIndex = 1;
        if (filly.Contains("Applejack"))
        {
            fillyIndex = 0;
        }
        else if (filly.Contains("Fluttershy"))
        {
            fillyIndex = 1;
        }
        else if (filly.Contains("Pinkie"))
        {
            fillyIndex = 2;
        }
        else if (filly.Contains("Rarity"))
        {
            fillyIndex = 3;
        }

        Animator fillyAnimator = fillies[fillyIndex];
        fillyAnimator.Play("Idle");
        fillyAnimator.Play("Hide");
        StartCoroutine(Disable(fillyAnimator));

        if (!mums[0].IsHide)
        {
            foreach (var mum in mums)
            {
                mum.Idle();
                StartCoroutine(mum.Hide());
            }
        }

    }


    // ========================= Private functions =========================
    private IEnumerator Disable(Animator filly)
    {
        // normalizedTime above 1 means the current layer 0 state has played through once. The
        // condition is checked each frame until then.
        yield return new WaitUntil(() => filly.GetCurrentAnimatorStateInfo(0).normalizedTime > 1);
        filly.gameObject.SetActive(false);
    }
    #endregion Functions
}
