/*
 * Declares the channel data contracts. A source, with its index, name, colours, GUID and
 * processing ticks, hands out buffer index sets for a capture signature, and each set pairs an
 * index buffer with a buffer number. A registry looks up and removes transforms by ChannelSource.
 * Sample settings report sample counts, extra samples and limits, and raise a completion event and
 * a query event.
 */
using System;
using System.Drawing;

/// <summary>
/// Handler receiving a captured sample signature
/// </summary>
internal delegate void SampleResultHandler(CaptureSignature result);

/// <summary>
/// A source of channel data; GetData maps a capture signature to the buffer indices that hold its
/// samples.
/// </summary>
internal interface IChannelSource
{
    int SourceIndex { get; }

    bool IsDevice { get; }

    bool IsConnected { get; }

    string Name { get; }

    Color Colour { get; }

    int[] PersistenceColours { get; }

    ChannelSource DataSource { get; }

    uint ProcessingTicks { get; }

    Guid Guid { get; }

    IBufferIndexSet GetData(CaptureSignature result);
}

internal interface IBufferIndexSet
{
    IBufferIndexSet Copy(IIndexBuffer<int> indices);

    IIndexBuffer<int> Indices { get; }

    uint BufferIndex { get; }
}

internal interface ITransformRegistry
{
    IProcessingTimed GetTransform(ChannelSource channelSource);

    IProcessingTimed GetMeasurementTransform(ChannelSource channel);

    void RemoveTransform(ChannelSource channelSource);
}

internal interface ISampleSettings : IConfigurationSource, DeviceComponent
{
    int CurrentMaxNumSamples { get; }

    int ExtraSamples { get; }

    bool ShowNumSamplesChoice { get; }

    /// <summary>
    /// The maximum is set as a signed int, but SetExtraSamples takes a uint, so a negative count of
    /// extra samples cannot be passed.
    /// </summary>
    void ConfigureMaxNumSamples(int result);

    int CurrentNumSamples { get; }

    bool NumSamplesLimited { get; }

    void SetExtraSamples(uint extraSamples);

    event ValueChangedHandler<bool> ConfigureComplete;

    event ValueQueryHandler<bool> ShouldLimit;

    void ValidateLimitSamples();

    void Reconfigure();
}
