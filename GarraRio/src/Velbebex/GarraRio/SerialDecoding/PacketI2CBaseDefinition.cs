/*
 * Describes the I2C table row. Each entry in Columns pairs a header with one of the string
 * properties below. PacketDefinition uses these pairs to find a value by reflection, so each name
 * in the second column must match a property here exactly.
 */
namespace Velbebex.GarraRio.SerialDecoding
{
    /// <summary>
    /// One I2C transfer as a table row.
    /// </summary>
    internal class PacketI2CBaseDefinition : PacketDefinition
    {
        /// <summary>
        /// The header "Read/Write" maps to ReadWrite, "Data bytes" to DATA and "Acknowledge" to
        /// Ack. Changing a property name means changing its entry here too.
        /// </summary>
        private static readonly string[,] Columns =
        {
            { "No", "PacketNumber" }, { "Packet", "Frame" }, { "Address", "Address" }, { "Read/Write", "ReadWrite" },
            { "Data bytes", "DATA" }, { "Acknowledge", "Ack" }, { "Baud Rate", "CalculatedBaudRate" },
            { "Start Time", "CalculatedTimeStart" }, { "End Time", "CalculatedTimeEnd" }, { "Packet Time", "CalculatedTimeDiff" },
            { "Min Voltage", "CalculatedVoltMin" }, { "Max Voltage", "CalculatedVoltMax" }, { "Voltage Delta", "CalculatedVoltDiff" }
        };

        /// <summary>
        /// Keeps the packet it was built from and passes 5 as the protocol column count. Every
        /// property starts as null until it is set.
        /// </summary>
        public PacketI2CBaseDefinition(SerialPacket packet) : base(packet, Columns, 5)
        {
        }

        public string PacketNumber { get; set; }
        public string Frame { get; set; }
        public string Address { get; set; }
        public string ReadWrite { get; set; }
        public string DATA { get; set; }
        public string Ack { get; set; }
        public string CalculatedBaudRate { get; set; }
        public string CalculatedTimeStart { get; set; }
        public string CalculatedTimeEnd { get; set; }
        public string CalculatedTimeDiff { get; set; }
        public string CalculatedVoltMin { get; set; }
        public string CalculatedVoltMax { get; set; }
        public string CalculatedVoltDiff { get; set; }
    }
}
