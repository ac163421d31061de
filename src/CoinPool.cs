/*
 * Sets up a pool whose container is an instance of _uiCoinPoolPrefab parented under this object,
 * then prefills one list per entry in objectPrefabs.
 */
using UnityEngine;

public class CoinPool : AbstractObjectPool
{
    [SerializeField]
    private GameObject _uiCoinPoolPrefab;

    protected override void Start()
    {
        // Builds containerObject and pooledObjects here without calling base.Start.
        containerObject = GameObject.Instantiate(_uiCoinPoolPrefab);
        containerObject.name = GetPoolContainerObjectName();
        containerObject.transform.SetParent(gameObject.transform);

        pooledObjects = new System.Collections.Generic.List<PoolableObject>[objectPrefabs.Length];
        int i = 0;

        foreach (PoolableObject objectPrefab in objectPrefabs)
        {
            pooledObjects[i] = new System.Collections.Generic.List<PoolableObject>();
            int bufferAmount;
            // Prefabs past amountToBuffer's length fall back to defaultBufferAmount; with three
            // prefabs and amountToBuffer {10, 5}, the third gets defaultBufferAmount.
            if (i < amountToBuffer.Length)
            {
                bufferAmount = amountToBuffer[i];
            }
            else
            {
                bufferAmount = defaultBufferAmount;
            }
            for (int j = 0; j < bufferAmount; j++)
            {
                // newObject records the clone's slot and the pooled type is copied from the prefab,
                // so the clone goes back to its matching list.
                GameObject newObj = newObject(i);
                newObj.GetComponent<PoolableObject>().PrefabType = objectPrefab.PrefabType;
                PoolObject(newObj);
            }
            i++;
        }

    }

    protected override string GetPoolContainerObjectName()
    {
        return "CoinPool";
    }
}
