/*
 * Describes the UART word table row. Each entry in Columns pairs a header with one of the string
 * properties below. PacketDefinition reads values through these pairs by reflection, so each name
 * in the second column must match a property name here exactly.
 */
namespace Velbebex.GarraRio.SerialDecoding
{
    /// <summary>
    /// One UART word as a table row.
    /// </summary>
    internal class PacketUARTBaseDefinition : PacketDefinition
    {
        /// <summary>
        /// Headers and properties differ in places: "Stop Bit" maps to StopBits, "Parity Bit" to
        /// ParityBit and "Data bytes" to DATA.
        /// </summary>
        private static readonly string[,] Columns =
        {
            { "No", "PacketNumber" }, { "Packet", "Frame" }, { "Start Bit", "StartBit" }, { "Data bytes", "DATA" },
            { "Parity Bit", "ParityBit" }, { "Stop Bit", "StopBits" }, { "Error", "Error" },
            { "Start Time", "CalculatedTimeStart" }, { "End Time", "CalculatedTimeEnd" }, { "Packet Time", "CalculatedTimeDiff" },
            { "Min Voltage", "CalculatedVoltMin" }, { "Max Voltage", "CalculatedVoltMax" }, { "Voltage Delta", "CalculatedVoltDiff" }
        };

        /// <summary>
        /// Passes 6 as the protocol column count. Every property starts as null until it is set.
        /// </summary>
        public PacketUARTBaseDefinition(SerialPacket packet) : base(packet, Columns, 6)
        {
        }

        public string PacketNumber { get; set; }
        public string Frame { get; set; }
        public string StartBit { get; set; }
        public string DATA { get; set; }
        public string ParityBit { get; set; }
        public string StopBits { get; set; }
        public string Error { get; set; }
        public string CalculatedTimeStart { get; set; }
        public string CalculatedTimeEnd { get; set; }
        public string CalculatedTimeDiff { get; set; }
        public string CalculatedVoltMin { get; set; }
        public string CalculatedVoltMax { get; set; }
        public string CalculatedVoltDiff { get; set; }
    }
}
