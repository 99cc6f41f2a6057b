using UnityEngine;


/// <summary>
/// Simple script showing a quick way to create and equip items.
/// </summary>

[AddComponentMenu("NGUI/Examples/Equip Items")]
public class EquipItems : MonoBehaviour
{
	/// <summary>
	/// List of item IDs that you want to create and equip when this script starts.
	/// </summary>

	public int[] itemIDs;

	void Start ()
	{
		// With an empty or null list nothing is equipped, but the component is still removed.
		if (itemIDs != null && itemIDs.Length > 0)
		{
			InvEquipment eq = GetComponent<InvEquipment>();
			if (eq == null) eq = gameObject.AddComponent<InvEquipment>();

			// Random.Range excludes the max for ints, so quality is 0–11.
			int maxQuality = 12;

			for (int i = 0, imax = itemIDs.Length; i < imax; ++i)
			{
				int id = itemIDs[i];
				// Unknown IDs are logged and skipped. The rest are still equipped.
				InvBaseItem template = InvDatabase.FindByID(id);

				if (template != null)
				{
					InvGameItem item			= new InvGameItem(id, template);
					item.quality				= (InvGameItem.Quality)Random.Range(0, maxQuality);
					item.itemLevel				= NGUITools.RandomRange(template.minItemLevel, template.maxItemLevel);
					eq.Equip(item);
				}
				else Debug.LogWarning("Can't resolve the item ID of " + id);
			}
		}

		// Removes only this component, once the equipping is done.
		Destroy(this);
	}
}
