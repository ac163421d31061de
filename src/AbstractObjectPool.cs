/*
 * Keeps a list of inactive clones for each entry of objectPrefabs, parented under one container
 * child, and hands them out or takes them back. Start builds the container and the per-slot lists
 * and prefills each slot, so GetObjectForType and PoolObject rely on Start having run first. A
 * request picks a random slot among those whose prefab has the requested type, then reuses that
 * slot's first stored clone or instantiates a new one. A returned object goes back to its own slot
 * through the PoolSlotIndex that newObject stamps on each clone.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class AbstractObjectPool : MonoBehaviour
{
    public PoolableObject[]             objectPrefabs;
    /// <summary>
    /// One list per prefab, at the same index as objectPrefabs; it stores only inactive, returned
    /// clones, and objects handed out are not tracked.
    /// </summary>
    protected List<PoolableObject>[]    pooledObjects;
    /// <summary>
    /// Prefill counts by prefab index; slots past its end use defaultBufferAmount, e.g. with three
    /// prefabs and {5}, slot 0 gets 5 clones and slots 1 and 2 get 3 each.
    /// </summary>
    public int[]                        amountToBuffer;
    public int                          defaultBufferAmount = 3;

    protected GameObject                containerObject;
	
	protected virtual void Start()
    {
        // Every pooled clone is parented under this child, so stored objects stay grouped beneath
        // the pool's own object.
        containerObject = new GameObject(GetPoolContainerObjectName());
        containerObject.transform.SetParent(gameObject.transform);

        pooledObjects = new List<PoolableObject>[objectPrefabs.Length];

        int i = 0;

        foreach(PoolableObject prefab in objectPrefabs)
        {
            pooledObjects[i] = new List<PoolableObject>();
            
            int bufferAmount;

            if(i < amountToBuffer.Length)
            {
                bufferAmount = amountToBuffer[i];
            }
            else
            {
                bufferAmount = defaultBufferAmount;
            }

            for(int n = 0 ; n < bufferAmount ; n++)
            {
                // newObject records the clone's slot and the PrefabType is copied onto it, so
                // PoolObject can route it back to the right slot.
                GameObject newObj = newObject(i);
                newObj.GetComponent<PoolableObject>().PrefabType = prefab.PrefabType;

                PoolObject(newObj);
            }

            i++;
        }
    }

    public GameObject GetObjectForType(PoolableObject.Types poolableObjectType, bool onlyPooled)
    {
        List<int> matchingIndicesInPool = GetObjectTypeMatchingIndicesInPool(poolableObjectType);

        if(matchingIndicesInPool.Count == 0)
        {
            throw new Exception("A brick type has been selected or required which has no prefab that can be instanciated: " + poolableObjectType);        
        }

        // Several prefabs can share a type, and one of their slots is chosen at random for each
        // request.
        int selectedIndex = matchingIndicesInPool[RandomNumberGenerator.GetRandomInt(0, matchingIndicesInPool.Count)];
        

        if(pooledObjects[selectedIndex].Count > 0)
        {
            // Takes the front of the list while PoolObject appends at the end, so a slot serves
            // clones in the order they came back.
            GameObject objectFromPool = pooledObjects[selectedIndex][0].gameObject;
            pooledObjects[selectedIndex].RemoveAt(0);

            // Detaching and activating reverses what PoolObject did when it stored the object.
            objectFromPool.transform.SetParent(null);
            objectFromPool.SetActive(true);

            return objectFromPool;
        }
        else if(!onlyPooled)
        {      
            // The fresh clone is handed out directly and not listed; it joins the slot only when
            // it is returned through PoolObject.
            return newObject(selectedIndex);
        }
        else
        {
            // With onlyPooled set and the chosen slot empty, the caller gets null and must handle
            // it.
            Debug.LogError("ATTENTION un element n'a pas été get de la pool :" + poolableObjectType);
            return null;
        }
    }
    
    /// <summary>
    /// Records the slot on the clone so that PoolObject later returns it to this same slot, even
    /// when other slots share its type.
    /// </summary>
    protected GameObject newObject(int selectedIndex)
    {
        GameObject newObj= GameObject.Instantiate(objectPrefabs[selectedIndex].gameObject);
        newObj.GetComponent<PoolableObject>().PoolSlotIndex = selectedIndex;
        return newObj;
    }

    /// <summary>
    /// Returns an object to the slot it was made for, or, for one made elsewhere, to the first slot
    /// whose prefab type matches. An object already in that slot is ignored, and one without
    /// PoolableObject is destroyed.
    /// </summary>
    public virtual void PoolObject(GameObject obj)
    {
        PoolableObject poolableObject = obj.GetComponent<PoolableObject>();

        if(poolableObject != null)
        {
            int ownSlot = poolableObject.PoolSlotIndex;
            // The recorded slot is used only when it is in range and still holds a prefab of the
            // object's type; otherwise the loop takes the first slot of that type.
            bool hasOwnSlot = ownSlot >= 0 && ownSlot < objectPrefabs.Length && objectPrefabs[ownSlot].PrefabType == poolableObject.PrefabType;
            for (int i = 0; i < objectPrefabs.Length; i++)
            {
                // With slots 0 and 2 both of type X, a clone made for slot 2 skips slot 0 and
                // lands in slot 2, while an object with PoolSlotIndex -1 lands in slot 0; if no
                // slot has the type, the loop ends and the object is left as it was.
                if (objectPrefabs[i].PrefabType == poolableObject.PrefabType && (!hasOwnSlot || i == ownSlot))
                {
                    // Without this check, an object returned twice would be listed twice and later
                    // handed out twice.
                    if (pooledObjects[i].Contains(poolableObject))
                    {
                        return;
                    }

                    obj.transform.SetParent(containerObject.transform);
                    obj.SetActive(false);

                    pooledObjects[i].Add(poolableObject);



                    // Listeners run only after the object has been parented, deactivated and
                    // listed.
                    poolableObject.OnObjectPooled();


                    return;
                }                    
            }
        }
        else
        {
            Destroy(obj);
        }          
    }

    /// <summary>
    /// Returns matching slot indices in ascending order; an empty result makes GetObjectForType
    /// throw.
    /// </summary>
    protected virtual List<int> GetObjectTypeMatchingIndicesInPool(PoolableObject.Types poolableObjectType)
    {
        List<int> indices = new List<int>();

        for(int i = 0 ; i < objectPrefabs.Length ; i++)
        {
            PoolableObject currentlyStudiedObject = objectPrefabs[i];
            
            if(currentlyStudiedObject.PrefabType == poolableObjectType)
            {
                indices.Add(i);
            }
        }

        return indices;
    }

    /// <summary>
    /// Name of the container object created in Start; subclasses can override it.
    /// </summary>
    protected virtual string GetPoolContainerObjectName()
    {
        return "AbstractObjectPool";
    }
}
