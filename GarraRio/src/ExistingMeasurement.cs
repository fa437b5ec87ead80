/// <summary>
/// A measurement already on a view, as the channel tree and the edit dialog see it.
/// </summary>
internal interface ExistingMeasurement
{
	MeasurementKind Type { get; }
}
