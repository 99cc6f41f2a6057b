using UnityEngine;


/// <summary>
/// UI for an equipment slot, such as what's used to display the gear worn by the player in an RPG.
/// </summary>

[AddComponentMenu("NGUI/Examples/UI Equipment Slot")]
public class UIEquipmentSlot : UIItemSlot
{
	/// <summary>
	/// Equipment that will be observed.
	/// </summary>

	public InvEquipment equipment;

	/// <summary>
	/// Type of equipment it will accept.
	/// </summary>

	public InvBaseItem.Slot slot;

	/// <summary>
	/// Inventory that's used.
	/// </summary>
	protected override InvGameItem observedItem { get { return (equipment != null) ? equipment.GetItem(slot) : null; } }

	/// <summary>
	/// Replace the inventory item in the appropriate inventory.
	/// </summary>
	protected override InvGameItem Replace (InvGameItem item)
	{
		// Without equipment the offered item is handed back unchanged, so the caller keeps it.
		return (equipment != null) ? equipment.Replace(slot, item) : item;
	}
}
