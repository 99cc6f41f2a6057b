using UnityEngine;


/// <summary>
/// Simple script showing how to create a random item and equip it.
/// </summary>

[AddComponentMenu("NGUI/Examples/Equip Random Item")]
public class EquipRandomItem : MonoBehaviour
{
	/// <summary>
	/// Equipment component that will receive the newly created items.
	/// </summary>

	public InvEquipment equipment;

	void OnClick ()
	{
		// The script won't work without a valid equipment reference
		if (equipment == null) return;

		// Get the item database
		var items = InvDatabase.list[0].items;
		// Random.Range(0, 0) returns 0, and items[0] would throw on an empty list.
		if (items.Count == 0) return;

		int maxQuality = 12;

		// Pick a random base item
		int id = Random.Range(0, items.Count);
		InvBaseItem baseItem = items[id];

		// Create an item using the base item
		InvGameItem item = new InvGameItem(id, baseItem);

		// Randomize its quality number
		item.quality = (InvGameItem.Quality)Random.Range(0, maxQuality);

		// Set its item level to the specified range
		item.itemLevel = NGUITools.RandomRange(baseItem.minItemLevel, baseItem.maxItemLevel);

		// Equip it
		equipment.Equip(item);
	}
}
