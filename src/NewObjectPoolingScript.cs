/*
 * Keeps four pools of prefab copies, one per obstacle kind, so GameScript can draw from them
 * instead of instantiating each spawn. Awake publishes the instance through the static current
 * field, and Start fills each pool with inactive copies. Each getter returns the first inactive
 * copy, or a new one when growth is enabled. An object counts as free once it is inactive, so
 * other scripts return objects just by deactivating them.
 */
using System.Collections.Generic;
using UnityEngine;

public class NewObjectPoolingScript : MonoBehaviour
{
    /// <summary>
    /// Assigned in Awake, so callers can use it from their Start or Update. If several instances
    /// exist, the last one to wake wins.
    /// </summary>
    public static NewObjectPoolingScript current;


    /// <summary>
    /// Prefab, starting count and growth switch for the blue circle pool. The other three kinds
    /// follow the same pattern.
    /// </summary>
    public GameObject blueCirclePooledObject;
    public int blueCirclePooledAmount;
    public bool willBlueCircleGrow;

    List<GameObject> blueCirclePooledObjects;

    public GameObject redCirclePooledObject;
    public int redCirclePooledAmount;
    public bool willRedCircleGrow;
    List<GameObject> redCirclePooledObjects;

     public GameObject blueCubePooledObject;
    public int blueCubePooledAmount;
    public bool willBlueCubeGrow;

    List<GameObject> blueCubePooledObjects;

    public GameObject redCubePooledObject;
    public int redCubePooledAmount;
    public bool willRedCubeGrow;
    List<GameObject> redCubePooledObjects;

    void Awake()
    {
        current = this;
    }

    /// <summary>
    /// The lists are created here, so the getters may only be used after this Start has run.
    /// </summary>
    void Start()
    {
        blueCirclePooledObjects = new List<GameObject>();
        GameObject tmpblue;
        for(int i = 0; i < blueCirclePooledAmount; i++)
        {
            // Each copy is deactivated at once so it counts as free. A count of 0 or less leaves
            // the pool empty until growth adds to it.
            tmpblue = Instantiate(blueCirclePooledObject);
            tmpblue.SetActive(false);
            blueCirclePooledObjects.Add(tmpblue);
        }

        redCirclePooledObjects = new List<GameObject>();
        GameObject tmpred;
        for(int i = 0; i < redCirclePooledAmount; i++)
        {
            tmpred = Instantiate(redCirclePooledObject);
            tmpred.SetActive(false);
            redCirclePooledObjects.Add(tmpred);
        }

        blueCubePooledObjects = new List<GameObject>();
        GameObject tmpbluecube;
        for(int i = 0; i < blueCubePooledAmount; i++)
        {
            tmpbluecube = Instantiate(blueCubePooledObject);
            tmpbluecube.SetActive(false);
            blueCubePooledObjects.Add(tmpbluecube);
        }

        redCubePooledObjects = new List<GameObject>();
        GameObject tmpredcube;
        for(int i = 0; i < redCubePooledAmount; i++)
        {
            tmpredcube = Instantiate(redCubePooledObject);
            tmpredcube.SetActive(false);
            redCubePooledObjects.Add(tmpredcube);
        }
    }

    /// <summary>
    /// Scans the list in order and returns the first copy that is not activeInHierarchy. For
    /// example, with copies 0 and 1 active and copy 2 inactive, it returns copy 2. The caller must
    /// activate the copy itself.
    /// </summary>
    public GameObject GetBlueCirclePooledObject()
    {
        for(int i = 0; i < blueCirclePooledObjects.Count; i++)
        {
            if(!blueCirclePooledObjects[i].activeInHierarchy)
            {
                return blueCirclePooledObjects[i];
            }
        }
        // Reached only when every copy is in use. With growth on, one new instance is added and
        // returned. Otherwise the result is null.
        if(willBlueCircleGrow)
        {
            GameObject obj = Instantiate(blueCirclePooledObject);
            blueCirclePooledObjects.Add(obj);
            return obj;
        }
        return null;
    }

    /// <summary>
    /// Same scan-then-grow rule as GetBlueCirclePooledObject, over the red circle pool.
    /// </summary>
    public GameObject GetRedCirclePooledObject()
    {
        for(int i = 0; i < redCirclePooledObjects.Count; i++)
        {
            if(!redCirclePooledObjects[i].activeInHierarchy)
            {
                return redCirclePooledObjects[i];
            }
        }
        if(willRedCircleGrow)
        {
            GameObject obj = Instantiate(redCirclePooledObject);
            redCirclePooledObjects.Add(obj);
            return obj;
        }
        return null;
    }
    /// <summary>
    /// Same scan-then-grow rule as GetBlueCirclePooledObject, over the blue cube pool.
    /// </summary>
    public GameObject GetBlueCubePooledObject()
    {
        for(int i = 0; i < blueCubePooledObjects.Count; i++)
        {
            if(!blueCubePooledObjects[i].activeInHierarchy)
            {
                return blueCubePooledObjects[i];
            }
        }
        if(willBlueCubeGrow)
        {
            GameObject obj = Instantiate(blueCubePooledObject);
            blueCubePooledObjects.Add(obj);
            return obj;
        }
        return null;
    }

    /// <summary>
    /// Same scan-then-grow rule as GetBlueCirclePooledObject, over the red cube pool.
    /// </summary>
    public GameObject GetRedCubePooledObject()
    {
        for(int i = 0; i < redCubePooledObjects.Count; i++)
        {
            if(!redCubePooledObjects[i].activeInHierarchy)
            {
                return redCubePooledObjects[i];
            }
        }
        if(willRedCubeGrow)
        {
            GameObject obj = Instantiate(redCubePooledObject);
            redCubePooledObjects.Add(obj);
            return obj;
        }
        return null;
    }
}
