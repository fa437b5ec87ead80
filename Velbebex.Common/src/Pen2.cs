/// <summary>
/// A pen that sets itself on a GDI or GDI+ target; the owner disposes it.
/// </summary>
public interface Pen2 : ISettingsExporter, System.IDisposable
{
    float Width { get; }
}
