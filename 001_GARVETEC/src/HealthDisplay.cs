/*
 * Draws a row of health slots from a value and a maximum. Slots at or past the maximum are hidden,
 * the first value slots show the filled sprite, and the rest show the empty sprite. For example,
 * value 2 and max 4 with six slots gives slots 0 and 1 filled, 2 and 3 empty, and 4 and 5 hidden.
 * Calling again with the same value fires no new drop animations.
 */
using UnityEngine;
using UnityEngine.UI;

namespace GARVETEC
{
	public class HealthDisplay : MonoBehaviour
	{
		[SerializeField] private Image[] m_healthSprites;
		[SerializeField] private Sprite m_healthFillSprite;
		[SerializeField] private Sprite m_healthEmptySprite;

        public void UpdateHealth(int value, int maxValue)
        {
            var length = m_healthSprites.Length;
            for (int i = 0; i < length; i++)
            {
                var healthSprite = m_healthSprites[i];
                if (i >= maxValue)
                {
                    healthSprite.gameObject.SetActive(false);
                }
                else
                {
                    if (i < value)
                    {
                        healthSprite.gameObject.SetActive(true);
                        healthSprite.sprite = m_healthFillSprite;
                    }
                    else
                    {
                        healthSprite.gameObject.SetActive(true);
                        // This must be read before the next line overwrites the sprite. A slot
                        // that was already empty on the previous call keeps the same sprite, and
                        // its Animator is not triggered again.
                        bool wasEmpty = healthSprite.sprite == m_healthEmptySprite;
                        healthSprite.sprite = m_healthEmptySprite;

                        // add a drop animation
                        var animator = healthSprite.gameObject.GetComponent<Animator>();
                        // Only a slot that just emptied drops.
                        if (!wasEmpty)
                        {
                            animator.SetTrigger("drop");
                        }
                    }
                }
            }
        }

        private void Start()
		{

		}

		private void Update ()
		{

		}
	}
}
