/*
 * Keeps a combo counter text placed over the player on screen and drives its animator. UpdateCombo
 * shows the new count, and ResetCombo plays the reset animation with a medium haptic pulse.
 */
using UnityEngine;
using UnityEngine.UI;

public class ComboFeedback : MonoBehaviour
{
    private Animator _comboAnimator;
    private Transform _playerTransform;

    private Text comboCountTxt;
    private Vector2 screenRes;
    private float scoringComboDamping;

    void Awake()
    {
        _comboAnimator = GetComponent<Animator>();
        comboCountTxt = transform.Find("count").GetComponent<Text>();
    }

    void Start() {
        screenRes = new Vector2(Screen.width, Screen.height);
        scoringComboDamping = GamePlayVariables.Instance.scoringComboDamping;
    }

    public void SetPlayerRef(Transform player)
    {
        _playerTransform = player;
    }

    public void SetFeedBackPosition()
    {
        // Until SetPlayerRef is called, the counter keeps its last position.
        if (_playerTransform != null)
        {
            Vector3 playerposition = Camera.main.WorldToViewportPoint(_playerTransform.position + GamePlayVariables.Instance.scoringComboOffset);
            // Viewport coordinates run from 0 to 1, so scaling them by the screen size captured in
            // Start gives pixels. For example, viewport (0.5, 0.25) on 1920x1080 gives (960, 270).
            Vector3 finalPos = new Vector3(screenRes.x * (playerposition.x), screenRes.y * (playerposition.y));
            transform.position = finalPos;
        }
    }

    public void UpdateCombo(int newCombo)
    {
        SetFeedBackPosition();
        comboCountTxt.text = "x" + newCombo;
        _comboAnimator.SetTrigger("Update");
    }

    public void ResetCombo()
    {
        SetFeedBackPosition();
        _comboAnimator.SetTrigger("Reset");
        HapticPlugin.PrepareAndPlay(HapticPlugin.Type.Medium);
    }
}
