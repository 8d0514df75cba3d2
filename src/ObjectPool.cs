/*
 * Keeps one prefab's inactive instances in a queue for reuse: Instanciate takes the oldest parked
 * instance, or makes a new one when the queue is empty, and Recycle deactivates an instance,
 * parents it under the pool and queues it again.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ObjectPool : MonoBehaviour
{
    private GameObject prefab;
    private Queue<GameObject> pool;


    public GameObject Prefab
    {
         set { prefab = value; }
         get { return prefab; }
    }

    public int Count
    {
        get { return pool.Count; }
    }

    public void Awake()
    {
        pool = new Queue<GameObject>();
    }

    public void OnDestroy()
    {
        pool = null;
    }

    public GameObject Instanciate(Vector3 position, Quaternion rotation)
    {
        GameObject instance;

        // Empty pool: a new copy of the prefab is made, so the queue holds only instances that
        // were recycled.
        if (pool.Count < 1)
        {
            instance = Object.Instantiate(prefab, position, rotation) as GameObject;
            instance.SetActiveRecursively(true);

            // Both paths send ObjectPoolReset so components can reinitialise; objects without a
            // receiver are accepted.
            instance.SendMessage("ObjectPoolReset", SendMessageOptions.DontRequireReceiver);
        }
        else
        {
            instance = pool.Dequeue();

            // Detached from the pool object before being placed in world space.
            instance.transform.parent = null;
            instance.transform.position = position;
            instance.transform.rotation = rotation;

            instance.SetActiveRecursively(true);
            instance.SendMessage("ObjectPoolReset", SendMessageOptions.DontRequireReceiver);
        }

        return instance;
    }

    public void Recycle(GameObject obj)
    {
        obj.SetActiveRecursively(false);
        obj.transform.parent = gameObject.transform;

        pool.Enqueue(obj);
    }
}
