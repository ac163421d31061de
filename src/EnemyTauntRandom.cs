/*
 * Plays a one-shot taunt after idle has run for a random whole number of seconds, from 2 to 4 (the
 * integer Range excludes its maximum). It then returns to looping idle, and disabling the
 * component draws a new delay.
 */
using Spine;
using Spine.Unity;
using System;
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// Random taunt animation with interval bounds.
/// </summary>
public class EnemyTauntRandom : MonoBehaviour
{
    private SkeletonAnimation skeleton;
    private float timer;

    private void Start()
    {
        skeleton = GetComponent<SkeletonAnimation>();
        skeleton.state.Complete += OnSpineComplete;

        timer = UnityEngine.Random.Range(2, 5);
    }

    private void OnDisable()
    {
        ResetTimer();
    }

    private void Update()
    {
        // The countdown only runs while track 0 plays idle, so an attack or damage pauses it
        // without resetting it.
        if (skeleton.state.GetCurrent(0).Animation.Name == "idle")
        {
            if (this.enabled)
            {
                if (timer > 0)
                {
                    timer -= Time.deltaTime;
                }
                else
                {
                    timer = UnityEngine.Random.Range(2, 5);
                    skeleton.state.SetAnimation(0, "taunt", false);
                }
            }
        }
    }

    private void ResetTimer()
    {
        timer = UnityEngine.Random.Range(2, 5);
    }

    private void OnSpineComplete(TrackEntry entry)
    {
        if (entry.Animation.Name == "taunt" && this.enabled)
        {
            skeleton.state.SetAnimation(0, "idle", true);
        }
    }
}
