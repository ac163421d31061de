using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Shows the unlocked character chosen by GamePlayVariables.CharacterToUnlockIndex, with smoke.
/// </summary>
public class VikingUnlockedAnimation : MonoBehaviour
{
    [SerializeField]
    private List<GameObject> _vikings;
    [SerializeField]
    private ParticleSystem _smoke = null;

    private Animator _animator;

    void Start ()
    {
        _animator = GetComponent<Animator>();
    }
	
	public void ShowUnlockViking()
    {
        _animator.SetTrigger("Show");
    }
    /// <summary>
    /// Called by an animation event of the Show clip; the index must be within _vikings or this throws.
    /// </summary>
    public void EnableRightViking()
    {
        _vikings[GamePlayVariables.Instance.CharacterToUnlockIndex].SetActive(true);
        _smoke.Play();
    }

    public void HideViking()
    {
        _animator.SetTrigger("Hide");
    }
}
