using System;
using Velbebex.GarraRio.ProcessingBlocks.Measurements;

/// <summary>
/// A kind of measurement as the registry lists it and the add/edit dialog offers it.
/// </summary>
internal interface MeasurementBase
{
	string GetMeasurementName { get; }

	string Name { get; }

	string FriendlyName { get; }

	Guid Guid { get; }

	MeasurementScope AvailableMeasurementScopes { get; }

	bool RequireCompleteCycles { get; }

	bool ThresholdApplicable { get; }

	bool LowpassApplicable { get; }

	Type[] GetDependances { get; }

	MeasurementKind MeasurementType { get; }
}
