/*
 * Wraps one plotted channel source under a Guid identity. Equality and the hash code go by the
 * Guid alone, so a clone, or the Guid itself, compares equal to the series. Name, colour, index
 * and connection state come straight from the source. Values, limits and ranges come through the
 * source's data object when it is a built-in reference or a channel node, and from the device
 * model's channel configuration for device sources. The render state is a cached drawable that is
 * set to null to force a rebuild.
 */
using System;
using System.Drawing;

using Velbebex;

internal class Series {
	public Series(Guid guid, DeviceModelSelector deviceModelProxy, AppearanceProxy graphAppearanceProxy) {
		id = guid;
		deviceModel = deviceModelProxy;
		appearance = graphAppearanceProxy;
	}
	public Series(Guid guid, DeviceModelSelector deviceModelProxy, IChannelSource sourceReference, AppearanceProxy graphAppearanceProxy) : this(guid, deviceModelProxy, graphAppearanceProxy) {
		source = sourceReference;
	}
	/// <summary>
	/// A fresh Guid means this series equals no existing one.
	/// </summary>
	public Series(DeviceModelSelector deviceModelProxy, IChannelSource sourceReference, AppearanceProxy graphAppearanceProxy) : this(Guid.NewGuid(), deviceModelProxy, sourceReference, graphAppearanceProxy) {
	}
	/// <summary>
	/// The copy keeps the id and so equals the original; the source and render-state references are
	/// shared rather than duplicated.
	/// </summary>
	private Series(Series copyFrom) : this(copyFrom.id, copyFrom.deviceModel, copyFrom.appearance) {
		this.CopyStateFrom(copyFrom);
	}
	public void CopyStateFrom(Series other) {
		renderState = other.renderState;
		source = other.source;
	}
	public Series Clone() {
		return new Series(this);
	}
	public Guid Id() {
		return id;
	}
	public int Index() {
		return this.SourceIndex();
	}
	public int SourceIndex() {
		return source.SourceIndex;
	}
	public bool IsSourceOf(IChannelSource channel) {
		// False when either side is null; otherwise the source's own Equals decides.
		return source != null && channel != null && source.Equals(channel);
	}
	public IDrawable RenderState() {
		return renderState;
	}
	public void SetRenderState(IDrawable state) {
		renderState = state;
	}
	public string Name() {
		return source.Name;
	}
	public int SourceNumber() {
		return source.SourceIndex;
	}
	public Color Colour() {
		return source.Colour;
	}
	public int[] PersistenceColours() {
		return source.PersistenceColours;
	}
	public bool IsConnected() {
		return source.IsConnected;
	}
	public float DataValue() {
		// Only a built-in reference holds a value here; other sources give 0, and SetDataValue
		// leaves them unchanged.
		BuiltInReference reference = source.DataSource as BuiltInReference;
		if (reference != null) {
			return reference.Value();
		}
		return 0.0f;
	}
	public void SetDataValue(float value) {
		BuiltInReference reference = source.DataSource as BuiltInReference;
		if (reference != null) {
			reference.SetValue(value);
		}
	}
	public ValueLimits<float> DataLimits() {
		// Null when the source is not a built-in reference.
		BuiltInReference reference = source.DataSource as BuiltInReference;
		if (reference != null) {
			return reference.GetLimits();
		}
		return null;
	}
	/// <summary>
	/// The input coupling of a device channel; -1 for any other source.
	/// </summary>
	public Velbebex.Common.DalDefinitions.Coupling Coupling {
		get {
			if (source == null || !source.IsDevice || deviceModel.CurrentModel == null) {
				return (Velbebex.Common.DalDefinitions.Coupling)(-1);
			}
			return deviceModel.CurrentModel.a().ChannelConfig(source.SourceIndex).CouplingMode;
		}
	}
	/// <summary>
	/// The channel's range (±volts, probe-scaled) of a device channel, a maths channel's calculated range; 0 (no span) for any other source.
	/// </summary>
	public float Range() {
		// A channel-node data source is checked before the device test, so its range is used even
		// when the source is a device.
		if (source != null && source.DataSource is ChannelNode) {
			return ((ChannelNode)source.DataSource).GetRange();
		}
		if (source == null || !source.IsDevice || deviceModel.CurrentModel == null) {
			return 0f;
		}
		return deviceModel.CurrentModel.a().ChannelConfig(source.SourceIndex).ProbeRange.ScaledRange.Max.GetValueOrDefault();
	}
	public bool IsBuiltInReference() {
		return source.DataSource is BuiltInReference;
	}
	public override int GetHashCode() {
		// The hash follows the id, matching Equals, so clones hash alike as dictionary or set
		// keys.
		return id.GetHashCode();
	}

	public bool HasId(Guid otherId) {
		return id.Equals(otherId);
	}

	public bool IsSameSeries(Series other) {
		return id.Equals(other.id);
	}

	public override bool Equals(object obj) {
		if (this == obj) {
			return true;
		}
		Series other = obj as Series;
		if (other != null) {
			return IsSameSeries(other);
		}
		// A boxed Guid also counts as equal when it matches the id.
		return obj is Guid && HasId((Guid)obj);
	}

	private readonly Guid id;
	private IDrawable renderState;
	/// <summary>
	/// Null when built with the constructor that takes no source; Coupling, Range and IsSourceOf
	/// check for that.
	/// </summary>
	private IChannelSource source;
	private DeviceModelSelector deviceModel;
	private readonly AppearanceProxy appearance;
}
