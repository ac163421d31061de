/*
 * Plays the Attacking state on the Animator of the child named Charset.
 */
using UnityEngine;

public class BerserkAttack : MonoBehaviour
{
    public void PlayAttackAnimation()
    {
        transform.Find("Charset").GetComponent<Animator>().Play("Attacking");
    }
}
