using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine;

public class ObjectPoolManager : Base
{
    private static ObjectPoolManager m_instance = null;

    /// <summary>
    /// prefab2pool finds the pool to draw from. instance2pool lets DestroyPooled return an instance
    /// to the pool it came from.
    /// </summary>
    private Dictionary<GameObject, ObjectPool> prefab2pool;
    private Dictionary<GameObject, ObjectPool> instance2pool;


    public static ObjectPoolManager Instance
    {
        get
        {
            if (m_instance == null)
            {
                // Uses a manager already in the scene if there is one. Otherwise one is created on
                // demand.
                m_instance = FindObjectOfType(typeof(ObjectPoolManager)) as ObjectPoolManager;

                if (m_instance == null)
                {
                    // create a game object with this component
                    GameObject go = new GameObject("ObjectPoolManager");
                    m_instance = go.AddComponent<ObjectPoolManager>();
                }
            }

            return m_instance;
        }
    }

    // Called when the script instance is being loaded.
    public override void Awake()
    {
        base.Awake();
        
        prefab2pool = new Dictionary<GameObject, ObjectPool>();
        instance2pool = new Dictionary<GameObject, ObjectPool>();
    }

    // Called when the script object is about to be destroyed.
    public override void OnDestroy()
    {
        base.OnDestroy();

        prefab2pool = null;
        instance2pool = null;

        m_instance = null;
    }

    // Called when the quitting the application.
    private void OnApplicationQuit()
    {
        // Clears the static during quit so a late Instance call does not keep using a manager that
        // is being torn down.
        m_instance = null;
    }

    private ObjectPool CreatePool(GameObject prefab)
    {
        GameObject poolGameObject = new GameObject(prefab.name + " Pool");
        ObjectPool objectPool = poolGameObject.AddComponent<ObjectPool>();
        objectPool.Prefab = prefab;

        return objectPool;
    }

    // Creates a pooled instance.
    public GameObject CreatePooled(GameObject prefab)
    {
        return CreatePooled(prefab, Vector3.zero, Quaternion.identity);
    }

    // Creates a pooled instance.
    public GameObject CreatePooled(GameObject prefab, Vector3 position, Quaternion rotation)
    {
        ObjectPool objectPool;

        if (!prefab2pool.ContainsKey(prefab))
        {
            objectPool = CreatePool(prefab);

            // Pools are parented under the manager so they share its lifetime.
            objectPool.gameObject.transform.parent = gameObject.transform;

            prefab2pool[prefab] = objectPool;
        }
        else
        {
            objectPool = prefab2pool[prefab];
        }

        GameObject instance = objectPool.Instanciate(position, rotation);
        // Keeps the instance mapped after recycling, so a later DestroyPooled of the same object
        // still finds its pool.
        instance2pool[instance] = objectPool;

        return instance;
    }

    // Destroy the object.
    public void DestroyPooled(GameObject obj)
    {
        if (instance2pool.ContainsKey(obj))
        {
            ObjectPool pool = instance2pool[obj];
            pool.Recycle(obj);
        }
        else
        {
            Debug.LogWarning("Destroying non-pooled object " + obj.name);
            UnityEngine.Object.Destroy(obj);
        }
    }

    // Destroy the object after a certain amount of time.
    public void DestroyPooled(GameObject obj, float delay)
    {
        StartCoroutine(DestroyPooledCoroutine(obj, delay));
    }

    // Coroutine to destroy the object after a certain amount of time.
    private IEnumerator DestroyPooledCoroutine(GameObject obj, float delay)
    {
        yield return new WaitForSeconds(delay);

        DestroyPooled(obj);
    }
}
