/*
 * Holds a graph's axis slot layout, its slot offsets and the channel store. ApplySeries assigns
 * series to slots and arranges them for a width. GetSeriesIndex and GetSlots then read the result
 * of the last ApplySeries. The copy constructor builds new layout and offset objects from the
 * source's but shares its channel store.
 */
using System;
using System.Collections.Generic;

using Velbebex;
using Velbebex.GarraRio;
using Velbebex.Common;

internal class GraphRenderOptions {
	public GraphRenderOptions(AppearanceProxy appearanceProxy, ChannelManager viewChannelStore, bool showAxes) {
		this.showAxes = showAxes;
		slotLayout = new AxisSlotLayout(new SlotLayout(), appearanceProxy);
		slotOffsets = new SlotOffsets();
		channels = viewChannelStore;
	}
	public GraphRenderOptions(GraphRenderOptions copyFrom) {
		slotLayout = new AxisSlotLayout(copyFrom.slotLayout);
		slotOffsets = new SlotOffsets(copyFrom.slotOffsets);
		channels = copyFrom.channels;
		showAxes = copyFrom.showAxes;
	}
	public void ApplySeries(IEnumerable<Series> series, float width, bool sharedAxis, int siblingChannelCount, bool siblingSettingEnabled) {
		// Assignment must come before Arrange, which places the assigned slots across the given
		// width.
		slotLayout.Assign(series, channels, sharedAxis, siblingChannelCount, siblingSettingEnabled);
		slotLayout.Arrange(width);
	}
	public int GetSeriesIndex(Series series) {
		return slotLayout.IndexOf(series);
	}
	public SlotLayout GetSlots() {
		if (slotLayout == null) {
			return null;
		}
		return slotLayout.Slots();
	}
	public SlotOffsets GetOffsets() {
		return slotOffsets;
	}

	private AxisSlotLayout slotLayout;
	private readonly SlotOffsets slotOffsets;
	private ChannelManager channels;
	private readonly bool showAxes = true;
}
