/*
 * Slides a container of power-up icons sideways so its offset follows how many icons are active.
 * Each frame, Update recounts the active icons and eases the container toward a target.
 * UpdatePowerUpPanel refreshes one icon and, if the active count changed, nudges the container 120
 * units right before the easing pulls it to the target again.
 */
using UnityEngine;
using System.Collections.Generic;

public class PowerUpPanel : MonoBehaviour
{
    public enum PowerUpTypes { BulletTime, MultipleShot, Guide, Tnt }

    [SerializeField] Transform _containerTransform;
    RectTransform _containerRect;
    float _spacing;
    [SerializeField] List<PowerUpIcon> _powerUpIcons;
    int _powerUpActiveCount;
    [SerializeField] float _damp = 5f;

    void Start()
    {
        _containerRect = _containerTransform.GetComponent<RectTransform>();
    }
    public void UpdatePowerUpPanel(PowerUpTypes type, float duration)
    {
        int oldCount = _powerUpActiveCount;
        // The enum value indexes _powerUpIcons, so list order must match enum order; the flag is
        // true only for BulletTime.
        _powerUpIcons[(int)type].UpdatePowerUpIcon(duration, type == PowerUpTypes.BulletTime);
        CheckActivePowerUp();
        if (_powerUpActiveCount != oldCount)
            _containerRect.anchoredPosition -= Vector2.left * 120;
    }

    public void CheckActivePowerUp()
    {
        int activeCount = 0;
        foreach (PowerUpIcon p in _powerUpIcons)
        {
            if (p.isActive)
            {
                activeCount++;
            }
        }
        _powerUpActiveCount = activeCount;
    }

    public void HideAllPowerUp()
    {
        foreach (PowerUpIcon p in _powerUpIcons)
        {
            if (p.isActive)
            {
                p.ForceHidePowerUp();
            }
        }
    }

    void Update()
    {
        CheckActivePowerUp();
        if (_powerUpActiveCount >= 0)
        {
            // Target x is -60 per inactive slot out of four: one active gives -60*3 = -180, all
            // four give 0.
            Vector2 newPos = new Vector2(-(int)(120 * 0.5f) * (4 - _powerUpActiveCount), -8.7f);
            _containerRect.anchoredPosition = Vector2.Lerp(_containerRect.anchoredPosition, newPos, Time.deltaTime * _damp);
        }
    }
}
