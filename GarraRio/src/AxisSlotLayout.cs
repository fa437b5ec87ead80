using System.Collections.Generic;

/// <summary>
/// Puts the series' axes into the slots of a slot layout: one axis per slot, the left slots first,
/// then the right ones; with a shared axis every series goes into the first slots, as many as the
/// sibling graph's axes fill, so both plots start at one x. When the sibling graph's setting is on,
/// its channels take the first slots.
/// </summary>
internal class AxisSlotLayout
{
	private readonly SlotLayout slots;

	public AxisSlotLayout(SlotLayout slots, AppearanceProxy appearance)
	{
		this.slots = slots;
	}

	public AxisSlotLayout(AxisSlotLayout copyFrom)
	{
		slots = new SlotLayout(copyFrom.slots);
	}

	public void Assign(IEnumerable<Series> series, ChannelManager channels, bool sharedAxis, int siblingChannelCount, bool siblingSettingEnabled)
	{
		LayoutElement[] all = slots.AllSlots();
		foreach (LayoutElement element in all)
		{
			element.AxisIds().Clear();
		}
		int index = siblingSettingEnabled ? siblingChannelCount : 0;
		foreach (Series item in series)
		{
			if (sharedAxis)
			{
				for (int slot = 0; slot < System.Math.Max(1, siblingChannelCount) && slot < all.Length; slot++)
				{
					all[slot].AxisIds().Add(item.Id());
				}
			}
			else if (index < all.Length)
			{
				all[index++].AxisIds().Add(item.Id());
			}
		}
	}

	public void Arrange(float width)
	{
		slots.Arrange(width);
	}

	/// <summary>
	/// The slot index of the series' axis, left slots first; -1 when it has no slot.
	/// </summary>
	public int IndexOf(Series series)
	{
		LayoutElement[] all = slots.AllSlots();
		for (int index = 0; index < all.Length; index++)
		{
			if (all[index].AxisIds().Contains(series.Id()))
			{
				return index;
			}
		}
		return -1;
	}

	public SlotLayout Slots()
	{
		return slots;
	}
}
