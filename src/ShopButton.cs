/*
 * Forwards UI state changes to the Animator on the object tagged MeshUI, found on first use and
 * cached. Each setter clears a pending Disabled trigger before setting its own, so a queued
 * Disabled cannot override a later state.
 */
using UnityEngine;

public class ShopButton : MonoBehaviour
{
    #region Cached component
    private Animator _meshUIAnimator;
    #endregion


    public Animator MeshUIAnimator
    {
        get
        {
            if (_meshUIAnimator == null)
            {
                _meshUIAnimator = GameObject.FindGameObjectWithTag("MeshUI").GetComponent<Animator>();
            }
            return _meshUIAnimator;
        }
    }

    public void SetNormal()
    {
        MeshUIAnimator.ResetTrigger("Disabled");
        MeshUIAnimator.SetTrigger("Normal");
    }

    public void SetHighlighted()
    {
        MeshUIAnimator.ResetTrigger("Disabled");
        MeshUIAnimator.SetTrigger("Highlighted");
    }

    public void SetPressed()
    {
        MeshUIAnimator.ResetTrigger("Disabled");
        MeshUIAnimator.SetTrigger("Pressed");
    }

    /// <summary>
    /// Resetting first drops an earlier queued Disabled before it is set again.
    /// </summary>
    public void SetDisabled()
    {
        MeshUIAnimator.ResetTrigger("Disabled");
        MeshUIAnimator.SetTrigger("Disabled");
    }

    public void SetClicked()
    {
        MeshUIAnimator.ResetTrigger("Disabled");
        MeshUIAnimator.SetTrigger("Clicked");
    }
}
