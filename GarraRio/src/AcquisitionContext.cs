using System;

/// <summary>
/// The window's buffer of captured waveforms, as the navigator, dispatcher and monitor see it.
/// </summary>
internal interface AcquisitionContext : IDisposable
{
    BufferElement CurrentElement { get; }

    uint ElementCount { get; }

    int NumElements { get; }

    BufferElement this[int index] { get; }

    int DisplayIndex { get; set; }

    void Goto(int index);

    void Seek(BufferPosition seekType);

    bool Cancel();

    BufferElement GetElement(uint elementId);

    void AddElement(BufferElement element);

    event Action DisplayChanged;
}
