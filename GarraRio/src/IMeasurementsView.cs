/*
 * View contract for the measurements grid: font size, view type, and add, edit and delete dialogs,
 * each given the IMeasurementManager it acts on.
 */
using Velbebex.GarraRio;

internal interface IMeasurementsView
{
	System.Windows.Forms.DataGridView Grid { get; }

	void SetCurrentFontSize(float value);

	void ShowAddDialog(ChannelManager viewChannelStore, IMeasurementManager measurementStore);

	void ShowEditDialog(Measurement measurement, ChannelManager viewChannelStore, IMeasurementManager measurementStore);

	void DeleteMeasurement(Measurement measurement, IMeasurementManager measurementStore);

	void SetViewType(ViewType type);
}
