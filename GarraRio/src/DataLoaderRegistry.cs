/*
 * Holds paired loader callbacks in one shared instance and runs either the current set or the
 * legacy set over a file's data section. Register and Unregister change both lists together under
 * a lock on the instance. Load copies the list first, so the loop runs over a snapshot that later
 * registrations cannot change.
 */
using System;
using System.Collections.Generic;
using System.IO;

/// <summary>
/// The loaders that take the data section of an opened data file: current ones for layouts above
/// version 2, legacy ones for older files.
/// </summary>
internal sealed class DataLoaderRegistry
{
    public static readonly DataLoaderRegistry Instance = new DataLoaderRegistry();

    private readonly List<Action<Stream>> currentLoaders = new List<Action<Stream>>();
    private readonly List<Action<Stream>> legacyLoaders = new List<Action<Stream>>();

    public void Register(Action<Stream> currentLoader, Action<Stream> legacyLoader)
    {
        lock (this)
        {
            currentLoaders.Add(currentLoader);
            legacyLoaders.Add(legacyLoader);
        }
    }

    public void Unregister(Action<Stream> currentLoader, Action<Stream> legacyLoader)
    {
        lock (this)
        {
            currentLoaders.Remove(currentLoader);
            // List.Remove drops only the first matching delegate, so a pair registered twice needs
            // two calls.
            legacyLoaders.Remove(legacyLoader);
        }
    }

    public void LoadCurrent(Stream stream, long dataStart)
    {
        Load(currentLoaders, stream, dataStart);
    }

    public void LoadLegacy(Stream stream, long dataStart)
    {
        Load(legacyLoaders, stream, dataStart);
    }

    private void Load(List<Action<Stream>> loaders, Stream stream, long dataStart)
    {
        Action<Stream>[] registered;
        lock (this)
        {
            registered = loaders.ToArray();
        }
        foreach (Action<Stream> loader in registered)
        {
            // Each loader starts at dataStart, however far the previous loader read.
            stream.Position = dataStart;
            loader(stream);
        }
    }
}
