using System.Collections.Generic;

partial class DigitalAdapter
{
    /// <summary>
    /// This is a transport class for storing user state settings for the DigitalAdapter.
    /// Note that all data is copied, and no references are retained.
    /// </summary>
    private class Memento
    {
        public readonly Dictionary<int, bool> Channels;
        public int SavedSourceIndex;
        /// <summary>
        /// The string reference is kept as it is, since strings cannot be changed.
        /// </summary>
        public string SavedSourceName;

        public Memento(DigitalAdapter adaptor)
        {
            // This is a fresh copy, so later changes to the adapter's channels do not reach a
            // saved memento.
            Channels = new Dictionary<int, bool>();
            foreach (KeyValuePair<int, bool> c in adaptor.bChannelState)
            {
                Channels[c.Key] = c.Value;
            }

            SavedSourceIndex = adaptor.SourceIndex;
            SavedSourceName = adaptor.SourceName;
        }
    }
}
