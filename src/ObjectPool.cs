/*
 * Pre-instantiates a fixed number of inactive copies of each prefab and hands them out on request,
 * so objects are recycled instead of created during play. ObjectsToPool and AmountsToPool are
 * parallel lists. ObjectPoolId values cast to int index them, so the enum order must match the
 * prefab order. An object is taken by activating it and returned only by deactivating it. No
 * copies are added when a pool runs out.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class ObjectPool : MonoBehaviour
{

    /// <summary>
    /// Set in Awake so other scripts can reach the pool early. However, pooledObjects exists only
    /// after Start.
    /// </summary>
    public static ObjectPool Instance;
    public List<GameObject> ObjectsToPool;
    public List<int> AmountsToPool;
    /* Private */
    private List<List<GameObject>> pooledObjects;
   
    void Awake() 
    {
        Instance = this;    
    }

    // Start is called before the first frame update
    void Start()
    {
        pooledObjects = new List<List<GameObject>>();
        
        if(ObjectsToPool.Count != AmountsToPool.Count) {
            throw new Exception("Custom Exception: ObjectsToPool and AmountsToPool must have same length.");
        }

        for(int i = 0; i < ObjectsToPool.Count; ++i) {
            pooledObjects.Add(new List<GameObject>());

            for(int j = 0; j < AmountsToPool[i]; ++j) {
                // Each copy starts at the pool's position, rotated a further 90° about X.
                GameObject temp = Instantiate(ObjectsToPool[i], transform.position, transform.rotation * Quaternion.Euler(90, 0, 0));
                // Example: the fourth copy of prefab 0 is named "0_<instance name>_3".
                temp.name = i + "_" + temp.name + "_" + j;
                temp.SetActive(false);
                pooledObjects[i].Add(temp);
            }
        }
    }

    public GameObject GetPooledObject(ObjectPoolId id) {
        for(int i = 0; i < pooledObjects[(int)id].Count; ++i) {
            // Linear scan for the first inactive copy. Destroyed copies fail Unity's null check
            // and are skipped. Returns null when every copy is active.
            if(pooledObjects[(int)id][i] && !pooledObjects[(int)id][i].activeInHierarchy) {
                return pooledObjects[(int)id][i];
            }
        }
        
        return null;
    }

    public GameObject ActivatePooledObject(ObjectPoolId id) {
        GameObject obj = GetPooledObject(id);
        if(obj != null) {
            obj.SetActive(true);
        }
        return obj;
    }
    
    public GameObject ActivatePooledObject(ObjectPoolId id, Vector3 pos, Quaternion rot) {
        GameObject obj = GetPooledObject(id);
        if(obj != null) {
            // The transform is set before activation, so components reacting to SetActive see the
            // new placement.
            obj.transform.position = pos;
            obj.transform.rotation = rot;
            obj.SetActive(true);
        }
        return obj;
    }
    
    public GameObject ActivatePooledObject(ObjectPoolId id, Vector3 pos, Quaternion rot, Vector3 scale) {
        GameObject obj = GetPooledObject(id);
        if(obj != null) {
            obj.transform.position = pos;
            obj.transform.rotation = rot;
            obj.transform.localScale = scale;
            obj.SetActive(true);
        }
        return obj;
    }
}
