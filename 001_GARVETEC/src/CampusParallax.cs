/*
 * Moves a campus image layer sideways in proportion to the campus object's position, which gives a
 * parallax effect, and hides the image when it leaves a visibility rectangle. The position is
 * recomputed on enable and in both Update and LateUpdate, so the layer follows the campus wherever
 * in the frame it moves.
 */
using UnityEngine;
using UnityEngine.UI;

namespace GARVETEC
{
	public class CampusParallax : MonoBehaviour 
	{
		[SerializeField]
		private float m_parallaxMultiplier = 2.0f;
		public float ParallaxMultiplier
		{
			get { return m_parallaxMultiplier; }
			set { m_parallaxMultiplier = value; }
		}

		[SerializeField]
		private GameObject m_campus;
		
		[SerializeField]
		private Vector3 m_parallaxBaseOffset;
		
		[SerializeField]
		private RectTransform m_visibilityRect;

		private Image m_image;
		private Vector3 m_basePosition;
		private RectTransform m_rectTransform;
		private RectTransform m_canvasRectTransform;

		private void Awake ()
		{
			m_basePosition = this.transform.localPosition + m_parallaxBaseOffset;
			
			m_image = this.GetComponent<Image>();
			
			m_rectTransform = (RectTransform)this.transform;
			m_canvasRectTransform = (RectTransform)m_campus.transform;
		}

		private void Start () 
		{

		}

		private void OnEnable()
		{
			UpdatePosition();
		}
		
		private void Update () 
		{
			UpdatePosition();
		}

		private void LateUpdate()
		{
			UpdatePosition();
		}

		private void UpdatePosition()
		{
			Vector3 canvasPosition = m_canvasRectTransform.position;

			if(CampusLooper.Instance == null || CampusLooper.Instance.CampusWidth == 0.0f)
			{
				return;
			}

			// The campus x is wrapped before it is scaled. With width 1000 and multiplier 2, x
			// 2500 becomes 500 and gives an offset of 1000. A negative multiplier wraps by width
			// divided by the multiplier, so with -0.5, x 2500 wraps by -2000 to 500 and gives an
			// offset of -250.
			if(ParallaxMultiplier < 0.0f)
			{
				canvasPosition.x %= CampusLooper.Instance.CampusWidth / ParallaxMultiplier;
			}
			else
			{
				canvasPosition.x %= CampusLooper.Instance.CampusWidth;
			}
			
			Vector3 parallaxOffset = canvasPosition * ParallaxMultiplier;
			parallaxOffset.y = 0.0f;
			
			this.transform.localPosition = m_basePosition + parallaxOffset;
			
			if(m_visibilityRect != null)
			{
				if(m_visibilityRect.rect.Contains(m_rectTransform.anchoredPosition - m_visibilityRect.anchoredPosition))
				{
					if(m_image != null)
					{
						m_image.enabled = true;
					}
				}
				else
				{
					if(m_image != null)
					{
						m_image.enabled = false;
					}
				}
			}
		}
	}
}
