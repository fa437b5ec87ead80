/*
 * Decodes one I2C transfer from its clocked bit values into bytes and acknowledge flags, then
 * sorts it as unknown, error or success. ProcessTransfer must run first. After that, Address,
 * ReadWrite, DATA and Ack format the stored bytes using the packetizer's display format for each
 * column. CreateRecord wraps the packet in a PacketI2CBaseDefinition row.
 */
using System.Collections.Generic;
using System.Text;

namespace Velbebex.GarraRio.SerialDecoding
{
    /// <summary>
    /// One I2C transfer from a start condition to a stop or repeated start: the address byte and
    /// the data bytes, each followed by its acknowledge bit (low = ACK).
    /// </summary>
    internal class PacketI2CBase : SerialPacket
    {
        private readonly SerialI2CAddressingType _addressingType;
        private readonly List<byte> _bytes = new List<byte>();
        private readonly List<bool> _acks = new List<bool>();

        public PacketI2CBase(PacketDecoderBase packetizer, bool isLAChannel, SerialI2CAddressingType addressingType)
            : base(packetizer, isLAChannel)
        {
            _addressingType = addressingType;
        }

        public string Address
        {
            get
            {
                if (_bytes.Count == 0)
                    return "-";
                // In 7-bit mode the read/write bit is shifted off: a first byte of 0xA1 gives
                // 0x50, shown as "1010000". In 8-bit mode the whole byte is shown, read/write bit
                // included.
                int address = _addressingType == SerialI2CAddressingType.BitAddress7 ? _bytes[0] >> 1 : _bytes[0];
                return FormatBits(System.Convert.ToString(address, 2).PadLeft(_addressingType == SerialI2CAddressingType.BitAddress7 ? 7 : 8, '0'), _packetizer.GetDisplayFormat("Address"), false);
            }
        }

        public string ReadWrite
        {
            // The lowest bit of the first byte decides the direction: 1 is Read, 0 is Write.
            get { return _bytes.Count == 0 ? "-" : (_bytes[0] & 1) != 0 ? "Read" : "Write"; }
        }

        public string DATA
        {
            get
            {
                // Every byte after the address byte is data. Their bits are joined most
                // significant first into one string before formatting.
                if (_bytes.Count < 2)
                    return "-";
                StringBuilder bits = new StringBuilder();
                for (int i = 1; i < _bytes.Count; i++)
                    bits.Append(System.Convert.ToString(_bytes[i], 2).PadLeft(8, '0'));
                return FormatBits(bits.ToString(), _packetizer.GetDisplayFormat("DATA"), true);
            }
        }

        public string Ack
        {
            get
            {
                // There is one entry per byte, the address byte included, in the order received.
                List<string> acks = new List<string>();
                foreach (bool ack in _acks)
                    acks.Add(ack ? "ACK" : "NACK");
                return acks.Count == 0 ? "-" : string.Join(" ", acks.ToArray());
            }
        }

        /// <summary>
        /// Takes the clocked bits of the transfer, nine per byte. A transfer whose address is not
        /// acknowledged is an error; one without a complete byte or not ended is unknown.
        /// </summary>
        public void ProcessTransfer(int packetNumber, int start, int end, List<bool> bits, bool ended, float bitRate)
        {
            PacketNumber = packetNumber;
            StartIndex = start;
            EndIndex = end;
            CalculatedBaudRate = bitRate;
            // Bits are taken in groups of nine: eight data bits, most significant first, then the
            // acknowledge bit. Leftover bits that do not fill a group are dropped, so 20 bits give
            // two bytes.
            for (int i = 0; i + 9 <= bits.Count; i += 9)
            {
                int value = 0;
                for (int b = 0; b < 8; b++)
                    value = (value << 1) | (bits[i + b] ? 1 : 0);
                _bytes.Add((byte)value);
                // A low acknowledge bit is stored as true (ACK).
                _acks.Add(!bits[i + 8]);
            }
            // Checks run in order. No complete byte or no proper end makes the packet unknown; a
            // NACK on the address byte makes it an error. NACKs on data bytes do not change the
            // result. A success with more than one byte is Data, otherwise Address.
            if (_bytes.Count == 0 || !ended)
            {
                Frame = "Unknown";
                Validity = SerialPacketValidity.Invalid;
            }
            else if (!_acks[0])
            {
                Frame = "Error";
                Validity = SerialPacketValidity.Error;
            }
            else
            {
                Frame = _bytes.Count > 1 ? "Data" : "Address";
                Validity = SerialPacketValidity.Success;
            }
        }

        protected override PacketRecord CreateRecord()
        {
            return new PacketI2CBaseDefinition(this);
        }
    }
}
