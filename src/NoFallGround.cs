/*
 * Drives a temporary safety platform under a character through the Animator bool "active".
 * StartGroundActive shows the platform for five seconds. After that, it stays shown until the
 * character's ground checks touch a ground-layer collider that is not tagged NoFallGround. When
 * the global noFallGroundActivated setting is on, the platform keeps the state set in Start and
 * both public toggles do nothing.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class NoFallGround : MonoBehaviour {
    Animator _animator;
    bool _active;

    Transform[] groundCheckList;
    List<Collider2D> collidersDetected = new List<Collider2D>();

    bool isCharacterCurrentlyGrounded;

    [SerializeField]
    LayerMask groundLayer;

    float timer;

    // Use this for initialization
    void Start () {
        _animator = GetComponent<Animator>();
        _animator.SetBool("active", GamePlayVariables.Instance.noFallGroundActivated);

    }

    public void StartGroundActive()
    {
        if (!GamePlayVariables.Instance.noFallGroundActivated)
            StartCoroutine(GroundActiveCoroutine());
    }

    public void RemoveGroundActive()
    {
        // The timer counts down from 5, so removal is refused during the first four seconds and
        // allowed from the last second onward, including during the ground scan.
        if (!GamePlayVariables.Instance.noFallGroundActivated && timer <= 1)
        {
            // The coroutine is stopped before the platform is hidden, so its countdown or scan
            // does not keep running.
            StopAllCoroutines();
            _animator.SetBool("active", false);
        }
    }

    /// <summary>
    /// This must run before the coroutine reaches its ground scan, because the scan reads
    /// groundCheckList. It also moves the platform to the character's start x position.
    /// </summary>
    public void SetPosAndGroundChecker(GenericCharacterStateController character)
    {
        groundCheckList = character.characterStayOnGroundScript.groundCheckList;
        transform.position = new Vector3(character.startXPos, transform.position.y, 0);
    }

    IEnumerator GroundActiveCoroutine()
    {
        _animator.SetBool("active", true) ;
        bool realGroundDetected = false;

        timer = 5;
        while(timer > 0)
        {
            timer -= Time.deltaTime;
            yield return null;
        }

        while(!realGroundDetected)
        {
            collidersDetected.Clear();
            foreach (Transform groundCheck in groundCheckList)
            {
                // Hits from all check points go into one list within a 0.1 radius, so the tag test
                // below sees every collider touching any of them.
                collidersDetected.AddRange(Physics2D.OverlapCircleAll(groundCheck.position, 0.1f, groundLayer));
                isCharacterCurrentlyGrounded |= collidersDetected.Count > 0;
            }

            
            // The colliders found by every ground check are inspected for tags.
            if (isCharacterCurrentlyGrounded && collidersDetected.Count > 0)
            {
                bool allSnow = true;
                foreach (Collider2D detected in collidersDetected)
                {
                    if (detected.tag != "NoFallGround")
                    {
                        allSnow = false;
                    }
                }

                // The platform stays shown while every detected collider is tagged NoFallGround. A
                // single collider with another tag ends the loop and hides it.
                realGroundDetected = !allSnow;
            }
            yield return null;
        }

        _animator.SetBool("active", false);
    }
}
