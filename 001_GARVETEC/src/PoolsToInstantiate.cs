/*
 * Registers each configured prefab pool with the pool manager whenever this is enabled. CreatePool
 * skips names that are already pooled, so enabling it again adds no duplicates.
 */
using UnityEngine;

namespace GARVETEC
{
	public class PoolsToInstantiate : MonoBehaviour 
	{
		[SerializeField]
		private PoolParams[] m_poolParams;

		private void OnEnable()
		{
			int numPools = m_poolParams.Length;
			for(int i = 0; i < numPools; ++i)
			{
				PoolParams param = m_poolParams[i];
				PoolManager.Instance.CreatePool(param.prefab, param.poolSize);
			}
		}

		private void Start () 
		{

		}
		
		private void Update () 
		{
		
		}
	}
}
