/*
 * Relays its Button's click to the static ClickedEvent, which the photo editor uses to start a
 * reset; with no subscriber a click does nothing.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Guarantees the GetComponent&lt;Button&gt; call in Awake finds a button.
/// </summary>
[RequireComponent(typeof(Button))]
public class PhotoEditorRecycleButton : MonoBehaviour {

    public static Action ClickedEvent;

    private void Awake()
    {
        var button = GetComponent<Button>();
        button.onClick.AddListener(OnClicked);
    }

	private void OnClicked()
	{
        if (ClickedEvent != null)
        {
            ClickedEvent();
        }
	}
}
