/*
 * Caches the processors made by the factory passed in, one per channel source in each of two
 * dictionaries. Each dictionary serves as its own lock, so view and measurement lookups do not
 * block each other. Creation happens under the lock, so concurrent first calls for a source all
 * get the same instance.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// The processors of one kind of view (scope or spectrum), one per channel source for the views and
/// one for the measurements, made on first use.
/// </summary>
internal class TransformRegistry : ITransformRegistry
{
    private readonly Func<ChannelSource, IProcessingTimed> create;
    private readonly Dictionary<ChannelSource, IProcessingTimed> transforms = new Dictionary<ChannelSource, IProcessingTimed>();
    private readonly Dictionary<ChannelSource, IProcessingTimed> measurementTransforms = new Dictionary<ChannelSource, IProcessingTimed>();

    public TransformRegistry(Func<ChannelSource, IProcessingTimed> create)
    {
        this.create = create;
    }

    public IProcessingTimed GetTransform(ChannelSource channelSource)
    {
        return Get(transforms, channelSource);
    }

    public IProcessingTimed GetMeasurementTransform(ChannelSource channel)
    {
        return Get(measurementTransforms, channel);
    }

    public void RemoveTransform(ChannelSource channelSource)
    {
        // Removing a source drops and disposes both its view processor and its measurement
        // processor; a source with neither is ignored.
        Remove(transforms, channelSource);
        Remove(measurementTransforms, channelSource);
    }

    private IProcessingTimed Get(Dictionary<ChannelSource, IProcessingTimed> store, ChannelSource source)
    {
        lock (store)
        {
            IProcessingTimed transform;
            if (!store.TryGetValue(source, out transform))
            {
                // The factory runs inside the lock; if it throws, nothing is stored and the next
                // call tries again.
                transform = create(source);
                store.Add(source, transform);
            }
            return transform;
        }
    }

    private static void Remove(Dictionary<ChannelSource, IProcessingTimed> store, ChannelSource source)
    {
        lock (store)
        {
            IProcessingTimed transform;
            if (store.TryGetValue(source, out transform))
            {
                // The entry leaves the store before Dispose runs, so no later Get can return a
                // disposed processor.
                store.Remove(source);
                transform.Dispose();
            }
        }
    }
}
