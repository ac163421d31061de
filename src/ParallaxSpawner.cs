/*
 * Fills a strip of the screen with randomly chosen parallax sprites at startup and keeps it filled
 * by moving them around. Awake lays prefab instances side by side from the left screen edge, each
 * with a random gap, depth offset, child tilt and optional flip, until one starts past the right
 * edge. Each instance moves itself through its ParallaxLayer. Once a second, any child fully off
 * the left of the screen is moved just right of lastInPosition, the rightmost piece, which both
 * phases share.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ParallaxSpawner : MonoBehaviour {

    /// <summary>
    /// Every prefab needs a SpriteRenderer and a ParallaxLayer on its root, since spacing, sorting
    /// and speed are read there.
    /// </summary>
    public GameObject[] ParallaxObjectPrefabList;

    /// <summary>
    /// Multiplies the world speed: 0.5 with a world speed of 8 gives each layer a MovementSpeed of
    /// 4.
    /// </summary>
    public float EffectSpeed = 1.0f;
    /// <summary>
    /// Minimum number of instances made in Awake; Awake raises it while the newest instance still
    /// starts left of the right screen edge.
    /// </summary>
    public int bufferValue = 1;

    public float minGap;
    public float maxGap;

    public float minZOffset;
    public float maxZOffset;

    public float minRot;
    public float maxRot;

    public bool randomFlipX;

    /// <summary>
    /// Its x is added to both screen edges and then replaced by the left edge; its z is the base
    /// depth of every instance.
    /// </summary>
    [SerializeField] private Vector3 spawnStartPosition;

    private GameObject mainCamera;
    private float yDifference;
    private Vector3 planeNewPos;
    private GameObject spawnedObj;

    private float ZPosFromCamera;
    private Vector3 checkXMinPoint;

    /// <summary>
    /// Running sorting counter, moved up or down by one for each instance placed in Awake.
    /// </summary>
    private int orderInLayer;
    private Vector3 ChildNewPos;
    private SpriteRenderer childRenderer;

    /// <summary>
    /// Rightmost piece; new and recycled pieces are placed from its right bound.
    /// </summary>
    private GameObject lastInPosition;

    void Awake()
    {
        // Depth of the spawn plane in front of the camera, needed so the screen edges are
        // projected at that depth.
        ZPosFromCamera = spawnStartPosition.z - Camera.main.gameObject.transform.position.z;
        float minX = Camera.main.ScreenToWorldPoint(new Vector3(0, 0, ZPosFromCamera)).x + spawnStartPosition.x;
        float maxX = Camera.main.ViewportToWorldPoint(new Vector3(1, 0, ZPosFromCamera)).x + spawnStartPosition.x;

        spawnStartPosition.x = minX;

        Vector3 spawnPos = spawnStartPosition;
        Quaternion childRotation = new Quaternion(0, 0, 0, 0);

        for (int i = 0; i < bufferValue; i++)
        {
           
            int objectIndex = RandomNumberGenerator.GetRandomInt(0, ParallaxObjectPrefabList.Length);
            
            spawnedObj = Instantiate(ParallaxObjectPrefabList[objectIndex], spawnPos, Quaternion.identity);
            spawnedObj.transform.SetParent(transform);
            
            spawnedObj.GetComponent<ParallaxLayer>().MovementSpeed = EffectSpeed * GamePlayVariables.Instance.WorldSpeed;
            spawnedObj.GetComponent<ParallaxLayer>().MovementDirection = GamePlayVariables.Instance.WorldMoveDirection;


            // The first instance stays at spawnStartPosition; later ones start at the previous
            // right bound plus half their own width and a random gap, e.g. previous max x 10,
            // width 4, gap 1 gives a centre at 13 and a left edge at 11.
            if (i > 0)
            {
                float gap = RandomNumberGenerator.GetRandomFloat(minGap, maxGap);

                spawnPos.x = lastInPosition.GetComponent<SpriteRenderer>().bounds.max.x;
                spawnPos.x += spawnedObj.GetComponent<SpriteRenderer>().bounds.size.x / 2;
                spawnPos.x += gap;

                float zOffset = RandomNumberGenerator.GetRandomFloat(minZOffset, maxZOffset);

                spawnPos.z = spawnStartPosition.z + zOffset;
            }
                

            spawnedObj.transform.position = spawnPos;


            // Tilt and flip go to the first child when there is one; otherwise only the root
            // sprite may be flipped.
            if (spawnedObj.transform.childCount != 0)
            {
                float rot = UnityEngine.Random.Range(minRot, maxRot);
                childRotation.eulerAngles = new Vector3(0, 0, rot);
                spawnedObj.transform.GetChild(0).rotation = childRotation;

                if (randomFlipX)
                    spawnedObj.transform.GetChild(0).GetComponent<SpriteRenderer>().flipX = UnityEngine.Random.value > 0.5f;
            }
            else
            {
                if (randomFlipX)
                    spawnedObj.GetComponent<SpriteRenderer>().flipX = UnityEngine.Random.value > 0.5f;
            }

            // sort layers
            if (lastInPosition != null)
            {
                // A smaller z than the previous piece gives the next higher order, otherwise the
                // next lower: from 0, the first gets -1, a nearer second 0, a farther third -1.
                if (spawnedObj.transform.position.z < lastInPosition.transform.position.z)
                    spawnedObj.GetComponent<SpriteRenderer>().sortingOrder = ++orderInLayer;
                else
                    spawnedObj.GetComponent<SpriteRenderer>().sortingOrder = --orderInLayer;
            }
            else
            {
                spawnedObj.GetComponent<SpriteRenderer>().sortingOrder = --orderInLayer;
            }

            // check for move buffer value
            checkXMinPoint = spawnedObj.GetComponent<SpriteRenderer>().bounds.min;

            // Growing the loop count here keeps spawning until a piece's left bound reaches maxX,
            // so the row spans the whole screen.
            if (checkXMinPoint.x < maxX)
                bufferValue++;

            lastInPosition = spawnedObj;
        }

        StartCoroutine(ParallaxLayerRoutine());
    }

    private void CheckLayersPositions()
    {
        foreach (Transform child in transform)
        {
            childRenderer = child.GetComponent<SpriteRenderer>();

            float layerPosition = Camera.main.WorldToViewportPoint(childRenderer.bounds.max).x;

            // A right bound below viewport x 0 means the sprite lies wholly left of the screen.
            if (layerPosition < 0)
            {
                // The moved piece takes the y and z of lastInPosition and keeps its own rotation,
                // flip and sorting order.
                ChildNewPos = lastInPosition.transform.position;

                float gap = RandomNumberGenerator.GetRandomFloat(minGap, maxGap);
                ChildNewPos.x = lastInPosition.GetComponent<SpriteRenderer>().bounds.max.x + childRenderer.bounds.size.x / 2 + gap;

                child.transform.position = ChildNewPos;

                lastInPosition = child.gameObject;
            }
        }
    }

    IEnumerator ParallaxLayerRoutine()
    {
        while (true)
        {
            CheckLayersPositions();
            yield return new WaitForSeconds(1);
        }
    }

    public void StopLayersMovement()
    {
        // Children without a ParallaxLayer are skipped; StartLayersMovement does the same.
        for(int i=0;i< transform.childCount; ++i)
        {
            ParallaxLayer layer = transform.GetChild(i).GetComponent<ParallaxLayer>();

            if(layer != null)
            {
                layer.IsAbleToMove = false;
            }
        }
    }

    public void StartLayersMovement()
    {
        for (int i = 0; i < transform.childCount; ++i)
        {
            ParallaxLayer layer = transform.GetChild(i).GetComponent<ParallaxLayer>();

            if (layer != null)
            {
                layer.IsAbleToMove = true;
            }
        }
    }
}
