/*
 * Makes a table row out of a two-column string array. Each row of _columns holds a header in
 * column 0 and a property name in column 1. Lookups by header are turned into property names, and
 * the value is then read by reflection from the subclass's public property of that name.
 * Subclasses supply the array and the protocol column count.
 */
using System.Reflection;

namespace Velbebex.GarraRio.SerialDecoding
{
    /// <summary>
    /// A table row whose columns are given as (header, data property) pairs of its string properties.
    /// </summary>
    internal abstract class PacketDefinition : PacketRecord
    {
        private readonly SerialPacket _packet;
        private readonly string[,] _columns;
        private readonly int _protocolColumns;

        protected PacketDefinition(SerialPacket packet, string[,] columns, int protocolColumns)
        {
            _packet = packet;
            _columns = columns;
            _protocolColumns = protocolColumns;
        }

        public override SerialPacket GetPacketInfo()
        {
            return _packet;
        }

        /// <summary>
        /// Scans from the top and returns column to of the first row whose column from equals key,
        /// or null if none matches. With the I2C columns, Find("Read/Write", 0, 1) returns
        /// "ReadWrite".
        /// </summary>
        private string Find(string key, int from, int to)
        {
            for (int i = 0; i < _columns.GetLength(0); i++)
                if (_columns[i, from] == key)
                    return _columns[i, to];
            return null;
        }

        public override string GetPropertyContentBasedOnColumnHeader(string columnHeaderText)
        {
            return GetPropertyContentBasedOnDataProperty(Find(columnHeaderText, 0, 1));
        }

        public override string GetPropertyContentBasedOnDataProperty(string dataPropertyName)
        {
            // A null or unlisted name gives an empty string. Every name in column 1 must be a
            // public string property of the subclass, because GetProperty looks it up by that
            // exact name and the result is cast to string.
            if (!ContainsDataProperty(dataPropertyName))
                return string.Empty;
            PropertyInfo property = GetType().GetProperty(dataPropertyName);
            return (string)property.GetValue(this, null);
        }

        public override bool ContainsDataProperty(string dataPropertyName)
        {
            // Searching column 1 for itself returns the key when it is listed, so a non-null
            // result means the name is present.
            return dataPropertyName != null && Find(dataPropertyName, 1, 1) != null;
        }

        public override bool ContainsColumnHeader(string columnHeaderName)
        {
            return Find(columnHeaderName, 0, 0) != null;
        }

        public override int GetProtocolRelatedColumnCount()
        {
            return _protocolColumns;
        }
    }
}
