/*
 * Holds a collider that is on during a fade-out and off after a fade-in. Start sets the instance
 * and fades in. StartTransition runs the fade-out, waits fadeOutTime, fades in, then waits
 * fadeInTime.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TransitionController : MonoBehaviour
{
    public static TransitionController instance;

    public GameObject sprite;
    public BoxCollider collider;

    // Use this for initialization
    void Start()
    {
        instance = this;
        FadeIn(1.5f);
    }

    public void FadeOut(float duration)
    {
        collider.enabled = true;
    }

    public void FadeIn(float duration)
    {
        collider.enabled = false;
    }

    public void FinishFade()
    {
        collider.enabled = false;
    }

    public void StartTransition(float fadeOutTime, float fadeInTime)
    {
        StartCoroutine(TransitionRoutine(fadeOutTime, fadeInTime));
    }

    /// <summary>
    /// For example, StartTransition(0.5, 1) enables the collider for 0.5 s, then disables it, and
    /// the routine ends one second later.
    /// </summary>
    public IEnumerator TransitionRoutine(float fadeOutTime, float fadeInTime)
    {
        FadeOut(fadeOutTime);
        yield return new WaitForSeconds(fadeOutTime);
        FadeIn(fadeInTime);
        yield return new WaitForSeconds(fadeInTime);
    }
}
