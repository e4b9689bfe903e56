/*
 * Keeps a selection arrow level with whichever category button was last selected, in either the
 * costume list or the photo editor list. It listens to both static Select events only while
 * enabled. Each handler copies the button's world y onto the arrow and leaves x and z unchanged.
 */
using UnityEngine;
using UnityEngine.UI;

namespace GARVETEC
{
	public class CategoryButtonArrow : MonoBehaviour 
	{
		public CategoryButtonArrow()
		{
			
		}
		
		private void Start () 
		{

		}

		private void Update () 
		{

		}

		private void OnEnable()
		{
			CostumeCategoryButton.Select += OnCostumeCategoryButtonSelect;
			PhotoEditor.PhotoEditorCategoryButtons.Select += OnPhotoEditorCategoryButtonSelect;
		}

		private void OnDisable()
		{
			// Unsubscribing here stops the static events from holding on to a disabled or
			// destroyed arrow.
			CostumeCategoryButton.Select -= OnCostumeCategoryButtonSelect;
			PhotoEditor.PhotoEditorCategoryButtons.Select -= OnPhotoEditorCategoryButtonSelect;
		}

		private void OnCostumeCategoryButtonSelect(CostumeCategoryButton button)
		{
			RectTransform arrowRt = (RectTransform)this.transform;
			RectTransform buttonRt = (RectTransform)button.transform;

			Vector3 arrowPos = arrowRt.position;
			arrowPos.y = buttonRt.position.y;
			arrowRt.position = arrowPos;
		}

		private void OnPhotoEditorCategoryButtonSelect(PhotoEditor.PhotoEditorCategoryButtons button)
		{
			RectTransform arrowRt = (RectTransform)this.transform;
			RectTransform buttonRt = (RectTransform)button.transform;
			
			Vector3 arrowPos = arrowRt.position;
			arrowPos.y = buttonRt.position.y;
			arrowRt.position = arrowPos;
		}
	}
}
