/// <summary>
/// A brush that sets itself on a GDI or GDI+ target; the owner disposes it.
/// </summary>
public interface Brush2 : ISettingsExporter, System.IDisposable
{
}
