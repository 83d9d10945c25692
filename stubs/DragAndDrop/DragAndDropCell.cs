// Stand-in for a drag-and-drop UI asset's cell and item, written for this project from its callers:
// a cell holds at most one item (a DragAndDropItem among its children). When something is dropped on
// it, it hands the drop to the control unit above it as the message "OnItemDrop" with a DropEvent.
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class DragAndDropItem : MonoBehaviour
{
}

public class DragAndDropCell : MonoBehaviour, IDropHandler
{
	/// <summary>What the control unit receives: the cell dropped on and the item dragged there.</summary>
	public class DropEvent
	{
		public DragAndDropCell Cell;
		public DragAndDropItem Item;
	}

	DragAndDropItem myItem;

	public DragAndDropItem GetItem()
	{
		return myItem != null ? myItem : null;
	}

	/// <summary>Takes the first item among the children as this cell's item.</summary>
	public void UpdateMyItem()
	{
		myItem = GetComponentInChildren<DragAndDropItem>(true);
	}

	/// <summary>Tints the cell's background by whether it holds an item.</summary>
	public void UpdateBackgroundState()
	{
		var background = GetComponent<Image>();
		if (background != null) background.color = GetItem() != null ? Color.white : new Color(1f, 1f, 1f, 0.5f);
	}

	public void RemoveItem()
	{
		foreach (var item in GetComponentsInChildren<DragAndDropItem>(true)) Destroy(item.gameObject);
		myItem = null;
		UpdateBackgroundState();
	}

	public void OnDrop(PointerEventData eventData)
	{
		var item = eventData.pointerDrag != null ? eventData.pointerDrag.GetComponent<DragAndDropItem>() : null;
		if (item == null || item == myItem) return;
		SendMessageUpwards("OnItemDrop", new DropEvent { Cell = this, Item = item }, SendMessageOptions.DontRequireReceiver);
	}
}
