/// <summary>
/// Defines an object that exports its settings to a target.
/// </summary>
public interface ISettingsExporter
{
	/// <summary>
	/// Exports the settings to <paramref name="settable"/>.
	/// </summary>
	/// <param name="settable"></param>
	void ExportTo(IPenBrushTarget settable);
}
