/*
 * Describes the SPI table row. Each entry in Columns pairs a header with one of the string
 * properties below. PacketDefinition reads values through these pairs by reflection, so each name
 * in the second column must match a property name here exactly.
 */
namespace Velbebex.GarraRio.SerialDecoding
{
    /// <summary>
    /// One SPI transfer as a table row.
    /// </summary>
    internal class PacketSPIBaseDefinition : PacketDefinition
    {
        /// <summary>
        /// "Word Count" maps to WordCount and "Data bytes" to DATA. Renaming a property needs the
        /// same change here.
        /// </summary>
        private static readonly string[,] Columns =
        {
            { "No", "PacketNumber" }, { "Packet", "Frame" }, { "Data bytes", "DATA" }, { "Word Count", "WordCount" }, { "Error", "Error" },
            { "Start Time", "CalculatedTimeStart" }, { "End Time", "CalculatedTimeEnd" }, { "Packet Time", "CalculatedTimeDiff" },
            { "Min Voltage", "CalculatedVoltMin" }, { "Max Voltage", "CalculatedVoltMax" }, { "Voltage Delta", "CalculatedVoltDiff" }
        };

        /// <summary>
        /// Passes 5 as the protocol column count. Every property starts as null until it is set.
        /// </summary>
        public PacketSPIBaseDefinition(SerialPacket packet) : base(packet, Columns, 5)
        {
        }

        public string PacketNumber { get; set; }
        public string Frame { get; set; }
        public string DATA { get; set; }
        public string WordCount { get; set; }
        public string Error { get; set; }
        public string CalculatedTimeStart { get; set; }
        public string CalculatedTimeEnd { get; set; }
        public string CalculatedTimeDiff { get; set; }
        public string CalculatedVoltMin { get; set; }
        public string CalculatedVoltMax { get; set; }
        public string CalculatedVoltDiff { get; set; }
    }
}
