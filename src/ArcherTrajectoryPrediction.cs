/*
 * Draws a dotted preview of an arrow's flight while the bow is drawn, with extra fanned-out
 * previews when the multiple-shot power-up is active. Awake builds one main and several secondary
 * point containers, and the dots are created by ChangePointsVisibility the first time visibility
 * is updated, which OnEnable does. Each DrawPredictionTrajectories call turns the drag from
 * startDragPoint to the current input into a clamped launch vector, and DrawPrediction lays the
 * dots along a gravity curve. Enabling and disabling shows and hides the dots, and a coroutine
 * widens the secondary fan over time.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Assertions;
using SimpleInputManager;


public class ArcherTrajectoryPrediction : MonoBehaviour
{
    [SerializeField]
    private GameObject trajectoryPointPrefab;
    [SerializeField]
    private Transform trajectoryPointContainerParent;
    [SerializeField]
    private float _dotScaleFactor = 1.5f;

    private GameObject mainTrajectoryPointContainer;
    private List<GameObject> secondaryTrajectoryPointContainers;

    // Public interface
    [HideInInspector]
    public Vector3 startDragPoint;
    [HideInInspector]
    public Vector3 currentDragPoint; // le point de visée
    /// <summary>
    /// Launch vector of the last drawn main trajectory, after inversion and force clamping. It is
    /// zeroed when the preview is reset.
    /// </summary>
    public Vector3 arrowVector;

    // Attributes
    public Vector2 vectorShot
    {
        get
        {
            // The implicit conversion to Vector2 drops the z component.
            return arrowVector;
        }
    }


    float forceApplication;
    private bool isMultipleShotActive;
    private bool isGuidedShotActive;

    // Coroutine usage
    private float lerpValue;
    /// <summary>
    /// Spacing between successive dots in physics steps: dot k, counting from 0, sits 2(k+1) fixed
    /// steps along the flight.
    /// </summary>
    private int framesBetweenPoints = 2;
    /// <summary>
    /// True between OnEnable and OnDisable. The property setters use it to decide whether refreshed
    /// dots are shown.
    /// </summary>
    private bool predictionDeployed;

    // lerpValue gained per second while the preview deploys
    private float deployedMultiplier = 8f;

    // Reusables
    private Vector3 predictionPointPosition;
    private Vector3 predictionPointScale;

    /// <summary>
    /// While the preview is deployed, setting the flag refreshes visibility so secondary dots
    /// appear or vanish at once. Turning it on starts the fan-out coroutine from the current
    /// lerpValue. Turning it off resets the fan to 0, so the next activation spreads from the main
    /// aim again.
    /// </summary>
    public bool IsMultipleShotActive
    {
        set
        {
            isMultipleShotActive = value;
            if (predictionDeployed)
            {
                UpdateTrajectoryPointsVisibility(true);
            }

            if (value)
            {
                StartCoroutine(LerpIncrementation());
            }
            else
            {
                lerpValue = 0;
            }
        }
    }

    public bool IsGuidedShotActive
    {
        set
        {
            isGuidedShotActive = value;
            // Guided shot changes the alpha falloff, so the alphas are recomputed; the dots stay
            // shown only while the preview is deployed.
            UpdateTrajectoryPointsVisibility(predictionDeployed);
        }
    }

    // Unity methods
    private void Awake()
    {
        // The prefab is required because every dot is instantiated from it.
        if (trajectoryPointPrefab == null)
        {
            throw new MissingReferenceException("trajectoryPointPrefab has not been set");
        }

        if (mainTrajectoryPointContainer == null)
        {
            mainTrajectoryPointContainer = new GameObject("MainTrajectoryPointsContainer");
            mainTrajectoryPointContainer.transform.SetParent(trajectoryPointContainerParent);
        }

        // One secondary container is created per extra shot granted by the multiple-shot power-up,
        // and each starts empty.
        int numberOfAdditionalContainers = GamePlayVariables.Instance.MultipleShotPowerUpNbAdditionalShots;
        secondaryTrajectoryPointContainers = new List<GameObject>();
        for (int i = 0; i < numberOfAdditionalContainers; i++)
        {
            secondaryTrajectoryPointContainers.Add(new GameObject("SecondaryTrajectoryPointsContainer" + (i + 1)));
            secondaryTrajectoryPointContainers[i].transform.SetParent(trajectoryPointContainerParent);
        }
    }

    private void OnEnable()
    {
        // Unity runs Awake before OnEnable, so the containers exist here. This first call also
        // creates the dots.
        UpdateTrajectoryPointsVisibility(true);
        predictionDeployed = true;
    }

    private void OnDisable()
    {
        // Dots are moved away before being hidden, so a later enable starts from the reset layout.
        ResetDrawPrediction();
        UpdateTrajectoryPointsVisibility(false);
        predictionDeployed = false;
    }

    public void SetTrajectoryStartDragPoint()
    {
        startDragPoint = InputManager.StartPos;
    }


    /// <summary>
    /// With a zero vector and zero gravity, every dot lands at 9999 in both x and y. Secondary
    /// containers are moved only when multiple shot is active.
    /// </summary>
    private void ResetDrawPrediction()
    {
        arrowVector = Vector3.zero;
        DrawPrediction(mainTrajectoryPointContainer, arrowVector, 0f, 9999, 9999);
        if (isMultipleShotActive)
        {
            int numberOfAdditionalContainers = secondaryTrajectoryPointContainers.Count;
            for (int i = 0; i < numberOfAdditionalContainers; i++)
            {
                DrawPrediction(secondaryTrajectoryPointContainers[i], arrowVector, 0f, 9999, 9999);
            }
        }
    }

    public void DrawPredictionTrajectories(Vector2 forceMultiplier, float maxBowForce, float projectileGravityMultiplier, float arrowLaunchXOffset, float arrowLaunchYOffset)
    {
        // LerpedPos is taken as the aim point. The vector is start minus current, so dragging back
        // aims forward, and InvertShootDirection flips it.
        currentDragPoint = InputManager.LerpedPos;

        // Maybe debug line
        if (GamePlayVariables.Instance.debugMode && GamePlayVariables.Instance.debugShootTools != null)
        {
            GamePlayVariables.Instance.debugShootTools.endPoint = currentDragPoint;
        }

        // Main trajectory point
        arrowVector = startDragPoint - currentDragPoint;
        if (InputManager.InvertShootDirection)
        {
            arrowVector *= -1;
        }
        // The force multiplier scales each axis only to measure strength, and the direction comes
        // from the unscaled drag. For a drag of (3, 4), a multiplier of (2, 2) and maxBowForce 8,
        // the scaled length 10 is clamped to 8 and the vector becomes (4.8, 6.4).
        Vector2 internalArrowVector = new Vector2(arrowVector.x * forceMultiplier.x, arrowVector.y * forceMultiplier.y);
        forceApplication = Mathf.Min(internalArrowVector.magnitude, maxBowForce);
        arrowVector = arrowVector.normalized * forceApplication;
        DrawPrediction(mainTrajectoryPointContainer, arrowVector, projectileGravityMultiplier, arrowLaunchXOffset, arrowLaunchYOffset);

        // Additional trajectory points if multiple
        if (isMultipleShotActive)
        {
            int numberOfAdditionalContainers = secondaryTrajectoryPointContainers.Count;
            for (int i = 0; i < numberOfAdditionalContainers; i++)
            {
                // Secondary shots alternate sides with growing offsets: i = 0 gives +delta, i = 1
                // gives -delta, i = 2 gives +2·delta and i = 3 gives -2·delta.
                float deltaAngle = GamePlayVariables.Instance.MultipleShotPowerUpDeltaAngle * (Mathf.Floor(i / 2) + 1);
                deltaAngle *= (i % 2 != 0) ? -1 : 1;

                // The drag's unsigned angle takes the sign of its y part. The secondary angle is
                // lerped from the main aim toward the offset angle by lerpValue, so the fan is
                // closed at 0 and opens as the coroutine raises it.
                float startingAimAngle = Vector3.Angle(startDragPoint - currentDragPoint, Vector3.right) * Mathf.Sign(startDragPoint.y - currentDragPoint.y);
                float distanceFromCenter = Vector3.Distance(startDragPoint, currentDragPoint);
                Vector3 submultiProjectileVector = TrigonometryHelpers.CalculateVectorFromAngleAndDistance(Mathf.Lerp(startingAimAngle, startingAimAngle + deltaAngle, lerpValue), distanceFromCenter);
                if (InputManager.InvertShootDirection)
                {
                    submultiProjectileVector *= -1;
                }

                // Each secondary vector is clamped with the same per-axis measure as the main one,
                // so all shots share one strength cap.
                internalArrowVector = new Vector2(submultiProjectileVector.x * forceMultiplier.x, submultiProjectileVector.y * forceMultiplier.y);
                forceApplication = Mathf.Min(internalArrowVector.magnitude, maxBowForce);
                submultiProjectileVector = submultiProjectileVector.normalized * forceApplication;

                DrawPrediction(secondaryTrajectoryPointContainers[i], submultiProjectileVector, projectileGravityMultiplier, arrowLaunchXOffset, arrowLaunchYOffset);
            }
        }
    }

    /// <summary>
    /// Adds deltaTime times deployedMultiplier about every 0.02 s until lerpValue reaches 1. At 60
    /// fps each step adds about 0.13, so the fan opens in about eight steps. The last step can
    /// leave lerpValue just above 1, which Mathf.Lerp clamps.
    /// </summary>
    private IEnumerator LerpIncrementation()
    {
        while (lerpValue < 1)
        {
            lerpValue += Time.deltaTime * deployedMultiplier;
            yield return new WaitForSeconds(0.02f);
        }
    }

    private void DrawPrediction(GameObject trajectoryPointsContainer, Vector2 arrowVectorForEach, float projectileGravityMultiplier, float arrowLaunchXOffset, float arrowLaunchYOffset)
    {
        // Dot k, counting from 0, is placed at the launch offset plus velocity × 2(k+1) ×
        // fixedDeltaTime, with x further scaled by predictionPointsGapFactor. The z coordinate is
        // kept from this object.
        int frameGap = framesBetweenPoints;
        foreach (Transform trajectoryPoint in trajectoryPointsContainer.transform)
        {
            predictionPointPosition = transform.position;
            predictionPointPosition.x = arrowLaunchXOffset;
            predictionPointPosition.y = arrowLaunchYOffset;
            predictionPointPosition.x += GamePlayVariables.Instance.predictionPointsGapFactor * arrowVectorForEach.x * frameGap * Time.fixedDeltaTime;
            predictionPointPosition.y += arrowVectorForEach.y * frameGap * Time.fixedDeltaTime;

            trajectoryPoint.position = predictionPointPosition;

            float yDifferenceBetweenFrames = GamePlayVariables.Instance.WorldGravity * projectileGravityMultiplier * Time.fixedDeltaTime;
            // Gravity lowers the vertical velocity once per dot, and each dot uses the reduced
            // velocity times its whole frame count. With vy 10, fixedDeltaTime 0.02 and a
            // reduction of 1 per dot, dot 0 sits 0.4 up and dot 1 sits 9 × 4 × 0.02 = 0.72 up.
            arrowVectorForEach.y -= yDifferenceBetweenFrames;

            if (GamePlayVariables.Instance.debugMode && GamePlayVariables.Instance.debugShootTools != null)
            {
                // In debug mode the first dot positions the debug arrow and the second becomes its
                // look-at target.
                if (frameGap == 2)
                {
                    GamePlayVariables.Instance.debugShootTools.vectorFromCharacter.transform.position = predictionPointPosition;
                }
                else if (frameGap == 4)
                {
                    GamePlayVariables.Instance.debugShootTools.vectorFromCharacter.toLookAt = trajectoryPoint.gameObject;
                }
            }

            frameGap += framesBetweenPoints;
        }
    }

    /// <summary>
    /// The main container follows doShow. Secondary containers follow it only under multiple shot
    /// and are otherwise hidden, though their alphas are still recomputed.
    /// </summary>
    private void UpdateTrajectoryPointsVisibility(bool doShow)
    {
        ChangePointsVisibility(mainTrajectoryPointContainer.transform, doShow);

        int numberOfAdditionalContainers = secondaryTrajectoryPointContainers.Count;
        if (isMultipleShotActive)
        {
            for (int j = 0; j < numberOfAdditionalContainers; j++)
            {
                GameObject secondaryContainer = secondaryTrajectoryPointContainers[j];
                ChangePointsVisibility(secondaryContainer.transform, doShow);
            }
        }
        else
        {
            for (int j = 0; j < numberOfAdditionalContainers; j++)
            {
                GameObject secondaryContainer = secondaryTrajectoryPointContainers[j];
                ChangePointsVisibility(secondaryContainer.transform, false);
            }
        }
    }

    private void ChangePointsVisibility(Transform trajectoryPointsContainer, bool doShow)
    {
        // Alpha falls by baseTrajectoryPointAlpha / predictionPointsNumber per dot and is clamped
        // at 0, so with base 0.8 and 10 points, dot 3 gets 0.56. Under guided shot the step is 0
        // and every dot keeps the base alpha.
        float newAlphaGap = isGuidedShotActive ? 0f : GamePlayVariables.Instance.baseTrajectoryPointAlpha / GamePlayVariables.Instance.predictionPointsNumber;

        // Change existing child
        float newColorAlpha = 1f;
        int i = 0;
        for (; i < trajectoryPointsContainer.childCount; i++)
        {
            GameObject trajectoryPoint = trajectoryPointsContainer.GetChild(i).gameObject;
            trajectoryPoint.GetComponent<SpriteRenderer>().enabled = doShow;

            // alpha calculation
            newColorAlpha = Mathf.Max(GamePlayVariables.Instance.baseTrajectoryPointAlpha - i * newAlphaGap, 0) ;
            Color tmpColor = trajectoryPoint.GetComponent<SpriteRenderer>().color;
            tmpColor.a = newColorAlpha;
            trajectoryPoint.GetComponent<SpriteRenderer>().color = tmpColor;
        }

        // Instantiate new child if missing
        for (int j = i; j < GamePlayVariables.Instance.GuidedShotPowerUpNbPredicitonPoints; j++)
        {
            GameObject trajectoryPoint = Instantiate(trajectoryPointPrefab, transform.position, Quaternion.identity);
            trajectoryPoint.transform.SetParent(trajectoryPointsContainer.transform);
            trajectoryPoint.transform.localScale *= _dotScaleFactor;
            trajectoryPoint.GetComponent<SpriteRenderer>().enabled = doShow;

            // alpha calculation
            newColorAlpha = Mathf.Max(GamePlayVariables.Instance.baseTrajectoryPointAlpha - j * newAlphaGap, 0);
            Color tmpColor = trajectoryPoint.GetComponent<SpriteRenderer>().color;
            tmpColor.a = newColorAlpha;
            trajectoryPoint.GetComponent<SpriteRenderer>().color = tmpColor;
        }
    }
}
