using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Game object pool.
/// </summary>
public class GameObjectPool
{
    /// <summary>
    /// The original prefab.
    /// </summary>
    private GameObject prefab;

    /// <summary>
    /// The available object stack pool.
    /// </summary>
    private Stack<GameObject> available = new Stack<GameObject>();

    /// <summary>
    /// All the objects.
    /// </summary>
    private List<GameObject> all = new List<GameObject>();

    /// <summary>
    /// Initializes a new instance of the <see cref="GameObjectPool"/> class.
    /// </summary>
    /// <param name="prefab">Prefab.</param>
    public GameObjectPool(GameObject prefab)
    {
        // cache prefab
        this.prefab = prefab;
    }

    /// <summary>
    /// Pre-populates the pool.
    /// </summary>
    public void PrePopulate(GameObject instance)
    {
        // deactivate it
        instance.SetActive(false);

        // counter
        this.all.Add(instance);

        // pool
        this.available.Push(instance);
    }

    /// <summary>
    /// Spawn a new GameObject.
    /// </summary>
    public GameObject Spawn()
    {
        // local variables
        GameObject instance;

        // check
        if (this.available.Count == 0)
        {
            // lazy instantiate
            instance = GameObject.Instantiate(prefab);

            // counter
            this.all.Add(instance);
        }
        else
        {
            // swap
            instance = this.available.Pop();

            // activate
            instance.SetActive(true);
        }

        // return value
        return instance;
    }

    /// <summary>
    /// Stops the instance
    /// </summary>
    public void Unspawn(GameObject instance)
    {
        // check
        if (!this.available.Contains(instance))
        {
            // add to stack
            this.available.Push(instance);

            // deactivate
            instance.SetActive(false);
        }
    }

    /// <summary>
    /// Unspawns all.
    /// </summary>
    public void UnspawnAll()
    {
        // iterate
        for (int i = 0; i < this.all.Count; i++)
        {
            // check
            if (this.all[i].activeSelf)
            {
                // stop all that were not stopped previously
                this.Unspawn(this.all[i]);
            }
        }
    }
}
