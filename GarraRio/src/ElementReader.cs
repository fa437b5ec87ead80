using System.Threading;

/// <summary>
/// Reads the samples of one buffer element for writing it out.
/// </summary>
internal class ElementReader
{
    private uint elementId;
    private CaptureData data;

    public void a(BufferElement element, uint id)
    {
        elementId = id;
        data = null;
    }

    /// <summary>
    /// Waits for the element's data and gives the number of samples read.
    /// </summary>
    public uint Read(BufferElement element)
    {
        ManualResetEvent done = new ManualResetEvent(false);
        element.a(new SampleRequest((uint)element.GetSize()), delegate(CaptureSignature result)
        {
            data = result.a() as CaptureData;
            done.Set();
        }, false);
        done.WaitOne();
        return element.GetId() == elementId && data != null ? data.GetSampleCount() : 0;
    }
}
