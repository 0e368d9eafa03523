/*
 * Keeps a persistent pool of inactive GameObjects, grouped by tag. StartPooler instantiates
 * amountToPool copies of each ObjectPoolItem, tags them with objName, deactivates them and parents
 * them under the pooler. GetPooledObject hands out the first inactive object with a matching tag.
 * Callers activate it and return it by deactivating it and reparenting it here.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Random = UnityEngine.Random;

[Serializable]
public class ObjectPoolItem
{
    public string objName;
    public int amountToPool;
    public GameObject objectToPool; // to be setted in inspector

}
//object pooler use for pooling game objects
public class ObjectPooler : MonoBehaviour
{
    private static  ObjectPooler instance;
    public List<GameObject> pooledObjects;
    public List<ObjectPoolItem> itemsToPool;

    public static ObjectPooler Instance
    {
        get { return instance;}
    }

    void Awake()
    {
        if(Instance == null)
        {
            instance = this;
            DontDestroyOnLoad(this);
        }
        else
        {
            Destroy(gameObject);
        }
    }
    // Start is called before the first frame update
    void Start()
    {
        StartPooler();
    }


    public void StartPooler()
    {
        pooledObjects = new List<GameObject>();

        foreach (var item in itemsToPool)
        {
            for (int i = 0; i < item.amountToPool; i++)
            {
                GameObject obj = Instantiate(item.objectToPool);
                // objName must be a tag defined in the project, because GetPooledObject matches on
                // it.
                obj.tag = item.objName;
                obj.SetActive(false);
                pooledObjects.Add(obj);
                obj.transform.SetParent(transform);
            }
        }
    }

    /// <summary>
    /// A linear scan in creation order. It returns null when every object with that tag is active,
    /// and the pool never grows.
    /// </summary>
    public GameObject GetPooledObject(string objTag)
    {
        // get object that is not active
        for (int i = 0; i < pooledObjects.Count; i++)
        {
            if (!pooledObjects[i].activeInHierarchy)
            {
                if (pooledObjects[i].tag == objTag)
                {
                    return pooledObjects[i];
                }
            }
        }
        // no object left 
        return null;
    }
}
