using System.Collections.Generic;
using UnityEngine;

namespace JalvaTia
{
    /// <summary>
    /// Reuses instances of the prefabs in ListPrefabs, each pooled under its prefab's name.
    /// </summary>
    public class PoolManager : MonoBehaviour
    {
        public List<GameObject> ListPrefabs = new List<GameObject>();

        private Dictionary<string, List<GameObject>> pools = new Dictionary<string, List<GameObject>>();

        static PoolManager _instance;
        public static PoolManager SharedInstance
        {
            get { return _instance; }
        }

        void Awake()
        {
            _instance = this;
        }

        /// <summary>
        /// Returns an inactive instance of the named prefab, from the pool or newly made. The caller
        /// activates it. Returns null for a name no prefab has.
        /// </summary>
        public GameObject GetObject(string name)
        {
            List<GameObject> pool = GetPool(name);
            // Instances destroyed elsewhere are dropped from the pool.
            pool.RemoveAll(obj => obj == null);
            for (int i = 0; i < pool.Count; i++)
            {
                if (!pool[i].activeSelf)
                    return pool[i];
            }

            GameObject prefab = ListPrefabs.Find(p => p != null && p.name == name);
            if (prefab == null)
            {
                Debug.Log("PoolManager: no prefab named " + name);
                return null;
            }
            GameObject newObj = Instantiate(prefab);
            newObj.name = name;
            newObj.SetActive(false);
            pool.Add(newObj);
            return newObj;
        }

        /// <summary>
        /// Deactivates the object so GetObject hands it out again.
        /// </summary>
        public void Recycle(GameObject obj)
        {
            obj.SetActive(false);
            List<GameObject> pool = GetPool(obj.name);
            if (!pool.Contains(obj))
                pool.Add(obj);
        }

        private List<GameObject> GetPool(string name)
        {
            List<GameObject> pool;
            if (!pools.TryGetValue(name, out pool))
            {
                pool = new List<GameObject>();
                pools.Add(name, pool);
            }
            return pool;
        }
    }
}
