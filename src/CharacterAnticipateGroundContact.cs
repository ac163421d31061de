/*
 * Detects when the character is about to land by overlapping a small circle at a check point
 * against the ground layers on each physics step. Events fire only on changes: landing when
 * contact starts and far-from-landing when it ends.
 */
using UnityEngine;

public class CharacterAnticipateGroundContact : MonoBehaviour
{
    [SerializeField]
    private LayerMask groundLayer;
    [SerializeField]
    private Transform anticipatedGroundCheck;
    [SerializeField]
    private float groundCheckRadius = 0.1f;

    private bool isCharacterAlmostGrounded;

    [HideInInspector]
    public GameObjectUnityEvent OnCharacterAlmostLanding = new GameObjectUnityEvent();
    [HideInInspector]
    public GameObjectUnityEvent OnCharacterFarFromLanding = new GameObjectUnityEvent();

    void Start()
    {
        if (anticipatedGroundCheck == null)
        {
            throw new MissingReferenceException("anticipatedGroundCheck reference has not been set in the inspector");
        }
    }

    void FixedUpdate()
    {
        bool oldGroundedValue = isCharacterAlmostGrounded;
        Collider2D[] tmpGroundColliders = Physics2D.OverlapCircleAll(anticipatedGroundCheck.position, groundCheckRadius, groundLayer);
        isCharacterAlmostGrounded = tmpGroundColliders.Length > 0;
        // The previous value starts false, so if ground already overlaps on the first step, the
        // landing event fires once then.
        if (!oldGroundedValue && isCharacterAlmostGrounded)
        {
            OnCharacterAlmostLanding.Invoke(gameObject);
        }
        else if (oldGroundedValue && !isCharacterAlmostGrounded)
        {
            OnCharacterFarFromLanding.Invoke(gameObject);
        }
    }
}
