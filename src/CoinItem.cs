/*
 * Flies a pooled coin to hudTargetTransform. OnEnable resets its state and picks a random upward
 * direction. Each LateUpdate then moves it at a speed read from _speedCurve over
 * bullet-time-scaled time, and after 0.4 of that time it steers straight at the HUD. Within 10
 * units it sets the animator's closeToHud flag. An animation event then calls
 * OnArrivedOnHudAnimationEvent, which raises CoinGetToHudEvent and returns the coin to
 * SpawnableElementPool. hudTargetTransform must be set before the first LateUpdate.
 */
using UnityEngine;
using UnityEngine.Events;

public class CoinItem : MonoBehaviour
{
    [HideInInspector]
    public UnityEvent CoinGetToHudEvent = new UnityEvent();

	[HideInInspector]
	public Transform hudTargetTransform;

    [SerializeField]
    private AnimationCurve _speedCurve;

    private Animator _animator;
    private float _speed = 1f;
    private float _distanceToHud = 999;
    private float _currentTime;
    private Vector3 _direction;
    private TrailRenderer _trail;
    private SpriteRenderer _coinSprite;

    void Awake()
    {
        _animator = GetComponent<Animator>();
        _trail = GetComponent<TrailRenderer>();
        _coinSprite = GetComponent<SpriteRenderer>();
    }

    void OnEnable()
    {        
        _animator.SetBool("closeToHud", false);
        _coinSprite.color = Color.white;
        _trail.time = 0.1f;       
        _direction = new Vector2(Random.Range(-0.8f, 0.8f), Random.Range(0.5f, 1f));
        _currentTime = 0f;
    }

    void LateUpdate()
    {
        _distanceToHud = Vector3.Distance(hudTargetTransform.position, transform.position);
        _currentTime += Time.deltaTime * GamePlayVariables.Instance.CurrentBulletTimeCoef;
        _speed = _speedCurve.Evaluate(_currentTime);
        // Movement stops inside a radius scaled by the bullet-time coefficient, for example 0.5
        // units at coefficient 1.
        if (_distanceToHud > 0.5f * GamePlayVariables.Instance.CurrentBulletTimeCoef)
        {
            transform.Translate(_direction * _speed * 45f * GamePlayVariables.Instance.CurrentBulletTimeCoef * Time.deltaTime);
        }
        if (_currentTime > 0.4f)
        {
            _direction = hudTargetTransform.position - transform.position;
            _direction.Normalize();
            if (_distanceToHud < 10f && !_animator.GetBool("closeToHud"))
            {
                _animator.SetBool("closeToHud", true);
            }
        }
    }


    public void OnArrivedOnHudAnimationEvent()
    { 
        _animator.SetBool("closeToHud", false);
        CoinGetToHudEvent.Invoke();
        PoolManager.Instance.SpawnableElementPool.PoolObject(gameObject);
    }
}
