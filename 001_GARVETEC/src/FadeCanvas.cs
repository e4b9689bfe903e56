/*
 * Runs a fade-out, a scene load and a fade-in using an animator on a prefab that survives scene
 * loads. TransitionToScene activates the canvas and, once the frame ends, fires the fade trigger.
 * Animation events then call OnFadeMidpoint to load the stored scene and OnFadeComplete to destroy
 * the canvas, which clears the singleton.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

namespace GARVETEC
{
	public class FadeCanvas : MonoBehaviour 
	{
		private string m_nextSceneName;
	
		private static FadeCanvas m_instance;
		public static FadeCanvas Instance
		{
			get
			{
				// The getter relies on the new instance's Awake to assign m_instance, which is the
				// value it returns.
				if(m_instance == null)
				{
					GameObject go = (GameObject)Instantiate(Resources.Load("Prefabs/FadeCanvas"));
				}
				
				return m_instance;
			}
		}
		
		public FadeCanvas()
		{
			
		}
		
		private void Awake()
		{
			m_instance = this; 
			
			this.gameObject.SetActive(false);
			
			DontDestroyOnLoad(this.gameObject);
		}
		
		private void Start()
		{
			
		}
		
		private void Update()
		{
			
		}
		
		public void TransitionToScene(string sceneName)
		{ 
			
			this.gameObject.SetActive(true);

			m_nextSceneName = sceneName;

			StartCoroutine(TransitionToSceneOneFrameLater());
		}

		private IEnumerator TransitionToSceneOneFrameLater()
		{
			yield return new WaitForEndOfFrame();
			
			Animator animator = GetComponent<Animator>();
			animator.SetTrigger("fade");
		}
		
		// called from animation
		public void OnFadeMidpoint()
		{
			Application.LoadLevel(m_nextSceneName);
		}
		
		public void OnFadeComplete()
		{
			Destroy(this.gameObject);
		}
		
		private void OnDestroy()
		{
			if(m_instance == this)
			{
				m_instance = null;
			}
		}
	}
}
