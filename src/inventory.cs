/*
 * Stores picked-up items, up to one per HUD image slot, and shows them as a ring of images that
 * the switch input rotates. The item at selectedIndex always has its image in slot 0. The info
 * input toggles a description panel for that item, and LookAround stays disabled while the panel
 * is open.
 */
using UnityEngine;
using UnityEngine.InputSystem;
using System.Collections.Generic;

[RequireComponent(typeof(HeadsUpDisplay))]
public class Inventory : MonoBehaviour
{
	private int selectedIndex;
	private readonly List<ItemDescription> items = new List<ItemDescription>();

	private HeadsUpDisplay hud;
	private LookAround lookAround;
	private int size;

	void Start()
	{
		hud = GetComponent<HeadsUpDisplay>();
		lookAround = GetComponent<LookAround>();

		// The slot count sets the capacity; zero slots would make every % size below divide by
		// zero, hence the throw.
		size = hud.ItemImages.Length;
		if (size == 0)
		{
			throw new System.InvalidOperationException("The inventory must have at least one slot.");
		}
	}

	public void ShowDescription()
	{
		lookAround.enabled = false;

		var item = items[selectedIndex];

		hud.ItemName.text = item.Name;
		hud.ItemDescription.text = item.Description;
		hud.ItemPanel.SetActive(true);
	}

	public void HideDescription()
	{
		hud.ItemPanel.SetActive(false);
		lookAround.enabled = true;
	}

	public void ToggleDescription()
	{
		if (hud.ItemPanel.activeSelf)
		{
			HideDescription();
		}
		else
		{
			ShowDescription();
		}
	}

	public void PickUpItem(PickableItem pickable)
	{
		if (items.Count >= size)
		{
			Debug.LogWarning("Inventory is full!");
			return;
		}

		Debug.Log($"Item '{pickable}' picked up");
		items.Add(pickable.Item);
		// An item's slot is its index minus selectedIndex, modulo size. Example: with size 3,
		// selectedIndex 2 and a second item (index 1), the slot is (2 - 1 - 2 + 3) % 3 = 2.
		var image = hud.ItemImages[(items.Count - 1 - selectedIndex + size) % size];
		image.color = Color.white;
        image.sprite = pickable.Item.UIImage;
	}

	private void OnSwitch(InputValue value)
	{
		var delta = value.Get<float>();

		if (delta == 0)
		{
			return;
		}

		// Only the sign of a nonzero delta is used, so each event moves the ring by exactly one
		// slot.
		if (Mathf.Sign(delta) > 0)
		{
        	RotateForward();
		}
		else
		{
			RotateBackward();			
		}
		Debug.Log($"Item {selectedIndex} selected.");
	}

	private void OnInfo(InputValue value)
	{
		// selectedIndex can point at an empty slot, for example 2 when only two items are held;
		// this guard stops ShowDescription from indexing past the list.
		if (value.Get<float>() <= 0 || selectedIndex >= items.Count)
		{
			return;
		}
		ToggleDescription();
	}

	private void RotateForward()
	{
		// Every image moves one slot up, and the last one wraps to slot 0. Example with size 3:
		// [a,b,c] becomes [c,a,b], and selectedIndex goes from 0 to 2, which keeps item 0 at (0 -
		// 2 + 3) % 3 = 1.
		selectedIndex = (selectedIndex + size - 1) % size;
		for (var i = size - 1; i > 0 ; --i)
		{
			var sprite = hud.ItemImages[(i + 1) % size].sprite;
			var color = hud.ItemImages[(i + 1) % size].color;
			hud.ItemImages[(i + 1) % size].sprite = hud.ItemImages[i].sprite;
			hud.ItemImages[(i + 1) % size].color = hud.ItemImages[i].color;
			hud.ItemImages[i].sprite = sprite;
			hud.ItemImages[i].color = color;
		}
	}

	private void RotateBackward()
	{
		// Mirror of RotateForward: [a,b,c] becomes [b,c,a], and selectedIndex rises by one,
		// wrapping at size.
		selectedIndex = (selectedIndex + 1) % size;
		for (var i = 0; i < size - 1 ; ++i)
		{
			var sprite = hud.ItemImages[(i + size - 1) % size].sprite;
			var color = hud.ItemImages[(i + size - 1) %size].color;
			hud.ItemImages[(i + size - 1) % size].sprite = hud.ItemImages[i].sprite;
			hud.ItemImages[(i + size - 1) % size].color = hud.ItemImages[i].color;
			hud.ItemImages[i].sprite = sprite;
			hud.ItemImages[i].color = color;
		}
	}
}
