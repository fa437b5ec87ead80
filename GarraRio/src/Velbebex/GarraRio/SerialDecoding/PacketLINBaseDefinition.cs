/*
 * Holds one row of a LIN packet table whose fields are all kept as formatted text, and answers
 * lookups of those fields by visible column header or by data property name. The four lookup
 * overrides work as pairs: each Contains method accepts exactly the 17 keys for which the matching
 * Get method returns a property. Any other key, including null, falls to the default case and
 * yields string.Empty or false, so the switches must be edited together when a column is added,
 * renamed or removed.
 */
using Velbebex.Common.Dal;
using Velbebex.GarraRio.SerialDecoding;


namespace Velbebex.GarraRio.SerialDecoding
{
    internal class PacketLINBaseDefinition : PacketRecord
    {
        private readonly SerialPacket parentCwPacketDefinition;

        /// <summary>
        /// Every value is assigned as text by whoever fills the row; an unset property stays null,
        /// so a known key can return null where an unknown key returns string.Empty.
        /// </summary>
        public string PacketNumber { get; set; }
        public string Frame { get; set; }
        public string Break { get; set; }
        public string Sync { get; set; }
        public string FrameIDBits { get; set; }
        public string ParityBits { get; set; }
        public string DataBytesLen { get; set; }
        public string DATA { get; set; }
        public string Checksum { get; set; }
        public string Error { get; set; }
        public string CalculatedChecksum { get; set; }
        public string CalculatedTimeStart { get; set; }
        public string CalculatedTimeEnd { get; set; }
        public string CalculatedTimeDiff { get; set; }
        public string CalculatedVoltMin { get; set; }
        public string CalculatedVoltMax { get; set; }
        public string CalculatedVoltDiff { get; set; }

        public override SerialPacket GetPacketInfo() { return parentCwPacketDefinition; }

        /// <summary>
        /// Header text is matched exactly and case-sensitively, and several headers differ from the
        /// property names: No gives PacketNumber, Frame ID gives FrameIDBits, Data bytes gives
        /// DATA, Packet Time gives CalculatedTimeDiff and Voltage Delta gives CalculatedVoltDiff.
        /// </summary>
        public override string GetPropertyContentBasedOnColumnHeader(string columnHeaderText)
        {
            switch (columnHeaderText)
            {
                case "No": return PacketNumber;
                case "Frame": return Frame;
                case "Break": return Break;
                case "Sync": return Sync;
                case "Frame ID": return FrameIDBits;
                case "Parity": return ParityBits;
                case "Data Count": return DataBytesLen;
                case "Data bytes": return DATA;
                case "Checksum": return Checksum;
                case "Error": return Error;
                case "Calculated Checksum": return CalculatedChecksum;
                case "Start Time": return CalculatedTimeStart;
                case "End Time": return CalculatedTimeEnd;
                case "Packet Time": return CalculatedTimeDiff;
                case "Min Voltage": return CalculatedVoltMin;
                case "Max Voltage": return CalculatedVoltMax;
                case "Voltage Delta": return CalculatedVoltDiff;
                default: break;
            }
            // Headers with no case here, such as a misspelled or differently cased one, come back
            // as an empty string rather than null.
            return string.Empty;
        }

        /// <summary>
        /// Keys here are the property names spelled verbatim, so renaming a property also means
        /// updating this switch and ContainsDataProperty, or the lookup silently returns an empty
        /// string.
        /// </summary>
        public override string GetPropertyContentBasedOnDataProperty(string dataPropertyName)
        {
            switch (dataPropertyName)
            {
                case "PacketNumber": return PacketNumber;
                case "Frame": return Frame; 
                case "Break": return Break;
                case "Sync": return Sync;
                case "FrameIDBits": return FrameIDBits;
                case "ParityBits": return ParityBits;
                case "DataBytesLen": return DataBytesLen;
                case "DATA": return DATA;
                case "Checksum": return Checksum;
                case "Error": return Error;
                case "CalculatedChecksum": return CalculatedChecksum;
                case "CalculatedTimeStart": return CalculatedTimeStart;
                case "CalculatedTimeEnd": return CalculatedTimeEnd;
                case "CalculatedTimeDiff": return CalculatedTimeDiff;
                case "CalculatedVoltMin": return CalculatedVoltMin;
                case "CalculatedVoltMax": return CalculatedVoltMax;
                case "CalculatedVoltDiff": return CalculatedVoltDiff;
                default: break;
            }

            return string.Empty;
        }

        /// <summary>
        /// Returns true for exactly the names GetPropertyContentBasedOnDataProperty maps, letting a
        /// caller tell an unknown name apart from a known property whose text is empty.
        /// </summary>
        public override bool ContainsDataProperty(string dataPropertyName)
        {
            switch (dataPropertyName)
            {
                case "PacketNumber": return true;
                case "Frame": return true;
                case "Break": return true;
                case "Sync": return true;
                case "FrameIDBits": return true;
                case "ParityBits": return true;
                case "DataBytesLen": return true;
                case "DATA": return true;
                case "Checksum": return true;
                case "Error": return true;
                case "CalculatedChecksum": return true;
                case "CalculatedTimeStart": return true;
                case "CalculatedTimeEnd": return true;
                case "CalculatedTimeDiff": return true;
                case "CalculatedVoltMin": return true;
                case "CalculatedVoltMax": return true;
                case "CalculatedVoltDiff": return true;
                default: break;
            }

            return false;
        }

        /// <summary>
        /// Mirrors the header cases of GetPropertyContentBasedOnColumnHeader; a header added there
        /// but not here is reported as absent even though its content lookup works.
        /// </summary>
        public override bool ContainsColumnHeader(string columnHeaderName)
        {
            switch (columnHeaderName)
            {
                case "No" :return true;
                case "Frame" : return true;
                case "Break" : return true;
                case "Sync" : return true;
                case "Frame ID": return true;
                case "Parity": return true;
                case "Data Count" : return true;
                case "Data bytes" : return true;
                case "Checksum" : return true;
                case "Error" : return true;
                case "Calculated Checksum" : return true;
                case "Start Time": return true;
                case "End Time" : return true;
                case "Packet Time" : return true;
                case "Min Voltage" : return true;
                case "Max Voltage" : return true;
                case "Voltage Delta" : return true;
                default: break;
            }

            return false;
        }

        /// <summary>
        /// A fixed count of six, independent of the 17 keys the lookups above recognise.
        /// </summary>
        public override int GetProtocolRelatedColumnCount()
        {
            return 6;
        }
    }
}
