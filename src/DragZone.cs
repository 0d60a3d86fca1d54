/*
 * Forwards the pointer delta of each drag on this UI element to the skin editor.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class DragZone : MonoBehaviour, IDragHandler {

	#region IDragHandler implementation

	public void OnDrag (PointerEventData eventData)
	{
		SkinEditor.instance.ProcessDrag (eventData.delta);
	}

	#endregion
}
