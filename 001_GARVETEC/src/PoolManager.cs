using UnityEngine;
using System.Collections.Generic;
namespace GARVETEC
{
	/// <summary>
	/// Pools are keyed by prefab name alone. A duplicate name in the serialized list makes Awake
	/// throw on Dictionary.Add, while CreatePool silently ignores a duplicate.
	/// </summary>
	public class PoolManager : MonoBehaviour 
	{
		// serialized pool params
		[SerializeField]
		private List<PoolParams> m_prefabs = new List<PoolParams>();
		
		private Dictionary<string, GameObject> m_poolGroups;

		// singleton instance
		private static PoolManager m_instance;
		/// <summary>
		/// Singleton instance of this class
		/// </summary>
		/// <value>The instance.</value>
		public static PoolManager Instance
		{
			get
			{
				// AddComponent runs Awake at once, which sets m_instance and builds pools from an
				// empty m_prefabs list.
				if(m_instance == null)
				{
					GameObject temp = new GameObject() { name = "_PoolManager"};
					m_instance = temp.AddComponent<PoolManager>();
				}
				
				return m_instance;
			}
		}

		// list of spawned game objects currently active or inactive
		private List<GameObject> m_spawnedObjects;

		private void Awake()
		{
			// A PoolManager placed in the scene replaces any instance created earlier through the
			// Instance getter.
			m_instance = this;

			m_spawnedObjects = new List<GameObject>();
			m_poolGroups = new Dictionary<string, GameObject>();

			foreach(var entry in m_prefabs)
			{
				GameObject child = new GameObject() { name = entry.prefab.name };
				child.transform.parent = this.transform;
				
				// Add the container to the dictionary with the GameObject's name as the key
				m_poolGroups.Add(entry.prefab.name, child);
				
				// Cache some things for convenience
				int numInstances = entry.poolSize;
				
				// Instantiate and prime (initialize) the pooled objects. 
				CreateInPool(entry.prefab, numInstances);
			}
		}
		
		/// <summary>
		/// Adds a new pool at runtime, if necessary.
		/// </summary>
		/// <param name="prefab">New prefab.</param>
		/// <param name="numInstances">Number instances.</param>
		public void CreatePool(GameObject prefab, int numInstances)
		{
			PoolParams newPool = new PoolParams();
			newPool.prefab = prefab;
			newPool.poolSize = numInstances;
			
			// A pool that already exists under this name is left as is, and numInstances is not
			// added to it.
			if(m_poolGroups.ContainsKey(newPool.prefab.name))
			{
				return;
			}
			
			// Add new pool params
			m_prefabs.Add(newPool);
			
			// Create a container for this instance in the Object Pool
			GameObject container = new GameObject() { name = newPool.prefab.name };
			container.transform.parent = transform;
			
			// Add the container to the dictionary with the GameObject's name as the key
			m_poolGroups.Add(newPool.prefab.name, container);
			
			// Instantiate and prime (initialize) the pooled objects
			CreateInPool(newPool.prefab, numInstances);
		}

		/// <summary>
		/// Creates any number of this prefab instances in the pool.
		/// </summary>
		/// <param name="numInstances">Number instances.</param>
		private void CreateInPool(GameObject prefab, int numInstances)
		{
			for(int i = 0; i < numInstances; ++i)
			{
				GameObject obj = (GameObject)GameObject.Instantiate(prefab, Vector3.zero, Quaternion.identity);
				// Clones keep the prefab's exact name because ReturnToPool finds the container by
				// object name. Renaming a spawned object stops it from returning.
				obj.name = prefab.name;
				obj.transform.parent = m_poolGroups[prefab.name].transform;				
				obj.SetActive(false);
			}
		}
		
		/// <summary>
		/// Instantiate unspecified prefab at the position (pivot free)
		/// </summary>
		/// <param name="prefab">Prefab.</param>
		/// <param name="position">Position.</param>
		public GameObject Instantiate(GameObject prefab, Vector3 position)
		{
			return Instantiate(prefab, position, Quaternion.identity);
		}
		
		public GameObject Instantiate(GameObject prefab, Vector3 position,Quaternion rotation)
		{
			GameObject instance = GetFromPool(prefab);
			// Unparenting takes the object out of its container, so the container's children are
			// the ones not handed out.
			instance.transform.parent = null;
			instance.transform.position = position;
			instance.transform.rotation = rotation;
			instance.SetActive(true);
			
			// Finally, add the instantiated object their reference array
			m_spawnedObjects.Add(instance);
			return instance;
		}
		
		/// <summary>
		/// Gets an object from the pool or creates some more and return one if we've used them all
		/// </summary>
		/// <returns>GameObject</returns>
		/// <param name="prefab">Prefab.</param>
		private GameObject GetFromPool(GameObject prefab)
		{
			// An unknown prefab gets a pool of one created on demand, with a warning.
			if(!m_poolGroups.ContainsKey(prefab.name))
			{
				Debug.LogWarning("Prefab by name of "+prefab.name+" not found in pool.");
				
				CreatePool(prefab, 1);
			}
			
			GameObject container = m_poolGroups[prefab.name];
			
				// Check number of container's children
				int childCount = container.transform.childCount;
				GameObject candidate = null;
				// The first inactive child is used, so the scan is linear in pool size.
				for(int i = 0; i < childCount; ++i)
				{
					GameObject inactiveChild = container.transform.GetChild(i).gameObject;
					if(inactiveChild.activeInHierarchy == false)
					{
						candidate = inactiveChild;
						break;
					}
				}
				
				// Attempt to provide an object one last time
				if(candidate == null)
				{
					// The pool grows by one. The recursive call then finds that new inactive
					// clone, so it recurses only once.
					CreateInPool(prefab, 1);
					return GetFromPool(prefab);
				}
				
				// Finally, return object
				return candidate;
		}
		
		/// <summary>
		/// Public method: Returns a pooled object back into its pool with matching object name (so that the next GetFromPool() call may reuse it)
		/// </summary>
		/// <param name="gameObject">Game object.</param>
		public void ReturnToPool(GameObject gameObject)
		{
			if(gameObject == null)
			{
				return;
			}

			// An object whose name has no pool stays active where it is and stays in
			// m_spawnedObjects.
			if(!m_poolGroups.ContainsKey(gameObject.name))
			{
				Debug.LogWarning("Prefab by name of " + gameObject.name + " not found in pool.");
				return;
			}

			// Look up its container by its name
			GameObject container = m_poolGroups[gameObject.name];
			
			// Re-parent, reset the position/rotation, and make it inactive
			gameObject.transform.parent = container.transform;
			gameObject.transform.position = Vector3.zero;
			gameObject.transform.rotation = Quaternion.identity;
			gameObject.SetActive(false);

			// Remove it from the internal reference array
			m_spawnedObjects.Remove(gameObject);
		}

		public void ReturnAllObjectsToPools()
		{
			int numObjects = m_spawnedObjects.Count;

			// Iterate backwards on purpose as we are modifying the collection of objects, as we iterate through it
			for(int i = numObjects - 1; i >= 0; --i)
			{
				ReturnToPool(m_spawnedObjects[i]);
			}
		}

		public void DestroyAllPools()
		{
			var enumerator = m_poolGroups.GetEnumerator();
			while(enumerator.MoveNext())
			{
				// Destroying a container also destroys the idle objects under it. Spawned objects
				// are not under a container.
				Destroy(m_poolGroups[enumerator.Current.Key]);
			}

			// Clear pool groups and pool parameters of every prefab
			m_poolGroups = new Dictionary<string, GameObject>();
			m_prefabs = new List<PoolParams>();
		}

		private void Start ()
		{
		
		}
		
		private void Update () 
		{

		}

		private void OnDestroy()
		{
			// Only the current singleton clears the static reference, so destroying a duplicate
			// leaves the live one registered.
			if(m_instance == this)
			{
				m_instance = null;
			}
		}
		
		private void OnApplicationQuit()
		{
			Destroy(gameObject);
		}
	}
}
