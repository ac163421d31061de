/*
 * Shows a power-up icon with a white gauge that drains as its remaining time counts down each
 * frame, and hides the icon at zero.
 */
using UnityEngine;
using UnityEngine.UI;

public class PowerUpIcon : MonoBehaviour
{
    public bool isActive;

    [SerializeField]
    private Image _whiteGage;

    private Animator _animator;

    private float _timeRemaining;
    private float _timeMax;

    void Start()
    {
        _animator = GetComponent<Animator>();
    }

    public void UpdatePowerUpIcon(float time, bool isBulletTime)
    {
		_timeRemaining = time;
		if (isBulletTime) {
			// Bullet time uses its own duration as the maximum, so each call starts full. Other
			// power-ups scale against the last powerUpsDuration entry: 5 s left of a 10 s maximum
			// starts half full.
			_timeMax = time;
		} else {
			_timeMax = GamePlayVariables.Instance.powerUpsDuration [GamePlayVariables.Instance.powerUpsDuration.Length - 1];
		}

        if(isActive)
        {
            _animator.SetTrigger("Update");
            // Moving to last sibling draws the most recently refreshed icon above its siblings.
            transform.SetAsLastSibling();
        }
        else
        {
            isActive = true;
            transform.SetAsLastSibling();
            _animator.SetTrigger("Show");
        }
    }

    public void ForceHidePowerUp()
    {
        isActive = false;
        _animator.SetTrigger("Hide");
    }

    void Update()
    {
        if(isActive)
        {
            _timeRemaining -= Time.deltaTime;
            if(_timeRemaining <= 0f)
            {
                isActive = false;
                _animator.SetTrigger("Hide");
                _whiteGage.fillAmount = 0f;
            }
            else
            {
                _whiteGage.fillAmount = _timeRemaining / _timeMax;
            }
        }
    }

    void DesactivateGameObjectWhenAnimationDoneEvent() {

    }
}
