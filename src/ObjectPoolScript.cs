using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A fixed set of inactive copies of objectPrefab, made in Awake. An active copy is in use; an
/// inactive one is free.
/// </summary>
public class ObjectPoolScript : MonoBehaviour
{
    public GameObject objectPrefab;
    public int poolSize = 10;

    private List<GameObject> objects = new List<GameObject>();

    void Awake()
    {
        for (int i = 0; i < poolSize; ++i)
        {
            AddObject();
        }
    }

    GameObject AddObject()
    {
        GameObject go = Instantiate(objectPrefab);
        go.SetActive(false);
        objects.Add(go);
        return go;
    }

    /// <summary>
    /// Hands out a free object, activated. When none is free the pool grows by one where grow is
    /// true, and returns null where it is false.
    /// </summary>
    public GameObject GetFreeObject(bool grow)
    {
        GameObject go = objects.Find(o => !o.activeSelf);
        if (go == null)
        {
            if (!grow)
            {
                return null;
            }
            go = AddObject();
        }
        go.SetActive(true);
        return go;
    }

    public void ReleaseObject(GameObject go)
    {
        go.SetActive(false);
    }

    public void ReleaseAllObjects()
    {
        objects.ForEach(ReleaseObject);
    }

    public GameObject[] GetAllObjects()
    {
        return objects.ToArray();
    }

    public List<GameObject> GetAllActiveObjectsList()
    {
        return objects.FindAll(o => o.activeSelf);
    }
}
