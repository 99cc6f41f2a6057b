// Stand-in for the NGUI inventory example: InvEquipment, InvDatabase, UIItemSlot.
using System.Collections.Generic;
using UnityEngine;

public class InvEquipment : MonoBehaviour
{
	InvGameItem[] mItems = new InvGameItem[(int)InvBaseItem.Slot._LastDoNotUse];

	public InvGameItem Replace(InvBaseItem.Slot slot, InvGameItem item)
	{
		InvBaseItem bi = item != null ? item.baseItem : null;
		if (slot == InvBaseItem.Slot.None || (bi != null && bi.slot != slot)) return item;
		// Only the slot array changes; NGUI's InvEquipment also shows the item on its
		// InvAttachmentPoint children.
		InvGameItem prev = mItems[(int)slot - 1];
		mItems[(int)slot - 1] = item;
		return prev;
	}

	public bool Equip(InvGameItem item)
	{
		if (item == null || item.baseItem == null) return false;
		Replace(item.baseItem.slot, item);
		return GetItem(item.baseItem.slot) == item;
	}

	public InvGameItem GetItem(InvBaseItem.Slot slot)
	{
		return slot != InvBaseItem.Slot.None && slot < InvBaseItem.Slot._LastDoNotUse ? mItems[(int)slot - 1] : null;
	}
}

public class InvDatabase : MonoBehaviour
{
	static readonly List<InvDatabase> mList = new List<InvDatabase>();

	public int databaseID;
	public List<InvBaseItem> items = new List<InvBaseItem>();

	public static InvDatabase[] list { get { return mList.ToArray(); } }

	void OnEnable() { mList.Add(this); }

	void OnDisable() { mList.Remove(this); }

	public static InvBaseItem FindByID(int id32)
	{
		foreach (InvDatabase db in mList)
			if (db.databaseID == (id32 >> 16))
				foreach (InvBaseItem item in db.items)
					if (item.id16 == (id32 & 0xFFFF)) return item;
		return null;
	}
}

public abstract class UIItemSlot : MonoBehaviour
{
	protected abstract InvGameItem observedItem { get; }

	protected abstract InvGameItem Replace(InvGameItem item);
}
