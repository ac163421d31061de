/*
 * Moves a 2D arrow by hand on each physics step from a horizontal speed and a gravity-reduced
 * vertical speed, then in LateUpdate turns its sprite along that motion.
 */
using UnityEngine;


public class ArcherArrowCustomPhysic : MonoBehaviour
{

    
    [HideInInspector]
    public float GravityMultiplier = 1.0f;

    [HideInInspector]
    public float AppliedVerticalForce;

    [HideInInspector]
    public float AppliedHorizontalSpeed;

    private Vector3 ArrowLastPosition;
    private Vector3 ArrowDirectionVector;
    private float FiringAngle;
    private Vector3 ArrowOrientation;
    private Vector3 CrossProductResult;
    private Transform SpriteTransform;

    private Rigidbody2D rb2D;

    // Use this for initialization
    void Start()
    {
        // The rotation in ApplyRotation is applied to the first SpriteRenderer found on this
        // object or its children.
        SpriteTransform = GetComponentInChildren<SpriteRenderer>().transform;
        rb2D = GetComponent<Rigidbody2D>();
        ArrowLastPosition = transform.position;
    }

    void FixedUpdate()
    {

        Vector2 SpeedVector = new Vector2(AppliedHorizontalSpeed, AppliedVerticalForce);


        rb2D.MovePosition(rb2D.position + SpeedVector * Time.fixedDeltaTime);

        // Gravity lowers the vertical speed after the move. For example, gravity 10, multiplier 1
        // and a 0.02 s step take 0.2 off each step.
        AppliedVerticalForce = AppliedVerticalForce - (GamePlayVariables.Instance.WorldGravity * GravityMultiplier * Time.fixedDeltaTime);
    }

    void LateUpdate()
    {

        ApplyRotation();
    }

    public void ApplyRotation()
    {

        // Scaling by deltaTime does not change the angle, but a zero deltaTime or zero speeds skip
        // the rotation and keep the last heading.
        Vector2 newVelocity = Vector2.right * AppliedHorizontalSpeed * Time.deltaTime;
        newVelocity += Vector2.up * AppliedVerticalForce * Time.deltaTime;
        if (newVelocity != Vector2.zero)
        {
            float rotationCalculation = Mathf.Atan2(newVelocity.y, newVelocity.x) * Mathf.Rad2Deg;
            SpriteTransform.rotation = Quaternion.AngleAxis(rotationCalculation, Vector3.forward);
        }
    }

}
