/*
 * Checks and formats one LIN frame from the bytes read after its break. ProcessFrame stores the
 * bytes: sync, protected identifier, data and checksum. It then checks the sync byte, the
 * identifier parity and the checksum, and sets Frame, Error and Validity. The display properties
 * read slices of the stored list. The last byte is always taken as the checksum, and the bytes
 * from index 2 up to the last one are data. CreateRecord builds the table row.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace Velbebex.GarraRio.SerialDecoding
{
    /// <summary>
    /// One LIN frame: break, sync byte 0x55, protected identifier (6 ID bits, 2 parity bits), data
    /// bytes and checksum, each byte framed like a UART byte (start bit, 8 bits, stop bit).
    /// </summary>
    internal class PacketLINBase : SerialPacket
    {
        private readonly SerialLINChecksum _checksumType;
        /// <summary>
        /// ProcessFrame replaces this list with the caller's own list object.
        /// </summary>
        private List<int> _bytes = new List<int>();

        public PacketLINBase(PacketDecoderBase packetizer, SerialLINChecksum checksumType) : base(packetizer, false)
        {
            _checksumType = checksumType;
        }

        public string Break { get; private set; }

        public string Sync
        {
            get { return _bytes.Count > 0 ? Format(_bytes[0], "Sync") : "-"; }
        }

        public string FrameIDBits
        {
            // The identifier is the low six bits: 0x92 gives 0x12.
            get { return _bytes.Count > 1 ? Format(_bytes[1] & 0x3F, "FrameIDBits") : "-"; }
        }

        public string ParityBits
        {
            // Shows the top two bits, P1 then P0, as two binary digits.
            get { return _bytes.Count > 1 ? Convert.ToString(_bytes[1] >> 6, 2).PadLeft(2, '0') : "-"; }
        }

        public string DataBytesLen
        {
            // Sync, identifier and checksum are not counted: five bytes give 2. Fewer than three
            // bytes give 0.
            get { return Math.Max(0, _bytes.Count - 3).ToString(); }
        }

        public string DATA
        {
            get
            {
                // At least one data byte must lie between the identifier and the checksum.
                if (_bytes.Count < 4)
                    return "-";
                StringBuilder bits = new StringBuilder();
                for (int i = 2; i < _bytes.Count - 1; i++)
                    bits.Append(Convert.ToString(_bytes[i], 2).PadLeft(8, '0'));
                return FormatBits(bits.ToString(), _packetizer.GetDisplayFormat("DATA"), true);
            }
        }

        public string Checksum
        {
            // With exactly three bytes, the third one is the checksum and there is no data.
            get { return _bytes.Count > 2 ? Format(_bytes[_bytes.Count - 1], "Checksum") : "-"; }
        }

        public string CalculatedChecksum
        {
            get { return _bytes.Count > 2 ? Format(ComputeChecksum(), "Checksum") : "-"; }
        }

        private string Format(int value, string column)
        {
            return FormatBits(Convert.ToString(value, 2).PadLeft(8, '0'), _packetizer.GetDisplayFormat(column), false);
        }

        /// <summary>
        /// Inverted 8-bit sum with carry of the data bytes, and of the identifier for the enhanced checksum.
        /// </summary>
        private int ComputeChecksum()
        {
            // The enhanced checksum starts from the whole protected identifier byte, parity bits
            // included; the classic one starts at 0. Subtracting 0xFF when the sum goes over 0xFF
            // adds the carry back in. For example, 0xF0 + 0x20 = 0x110 becomes 0x11, and inverting
            // it gives 0xEE.
            int sum = _checksumType == SerialLINChecksum.Enhanced ? _bytes[1] : 0;
            for (int i = 2; i < _bytes.Count - 1; i++)
            {
                sum += _bytes[i];
                if (sum > 0xFF)
                    sum -= 0xFF;
            }
            return ~sum & 0xFF;
        }

        /// <summary>
        /// bytes holds the sync byte, identifier, data and checksum read after the break; byteErrors
        /// names stop bit errors found while reading them.
        /// </summary>
        public void ProcessFrame(int packetNumber, int breakStart, int breakBits, int end, List<int> bytes, string byteErrors)
        {
            PacketNumber = packetNumber;
            StartIndex = breakStart;
            EndIndex = end;
            Break = breakBits + " bits";
            _bytes = bytes;
            List<string> errors = new List<string>();
            if (!string.IsNullOrEmpty(byteErrors))
                errors.Add(byteErrors);
            if (bytes.Count < 2)
                errors.Add("Incomplete frame");
            else
            {
                int id = bytes[1];
                // P0 is ID0^ID1^ID2^ID4 and P1 is the inverse of ID1^ID3^ID4^ID5. For identifier
                // 0x3C both work out to 0, so a correct protected byte is 0x3C.
                bool p0 = (((id >> 0) ^ (id >> 1) ^ (id >> 2) ^ (id >> 4)) & 1) != 0;
                bool p1 = (((id >> 1) ^ (id >> 3) ^ (id >> 4) ^ (id >> 5)) & 1) == 0;
                // The sync byte must be 0x55.
                if (bytes[0] != 0x55)
                    errors.Add("Sync error");
                if (p0 != ((id >> 6 & 1) != 0) || p1 != ((id >> 7 & 1) != 0))
                    errors.Add("Parity error");
                // The checksum is checked only when a byte follows the identifier. A two-byte
                // frame is a header with no checksum.
                if (bytes.Count > 2 && ComputeChecksum() != bytes[bytes.Count - 1])
                    errors.Add("Checksum error");
            }
            // Errors are joined with ", ", with the byte errors passed in listed first.
            Error = errors.Count > 0 ? string.Join(", ", errors.ToArray()) : "-";
            // Checks run in order. Fewer than two bytes is Unknown, any error is Error, more than
            // two bytes is Data, and otherwise it is Header. Two correct bytes therefore give
            // Header.
            Frame = bytes.Count < 2 ? "Unknown" : errors.Count > 0 ? "Error" : bytes.Count > 2 ? "Data" : "Header";
            // An Unknown frame always has the "Incomplete frame" error, so its validity is Error.
            Validity = errors.Count > 0 ? SerialPacketValidity.Error : SerialPacketValidity.Success;
        }

        protected override PacketRecord CreateRecord()
        {
            return new PacketLINBaseDefinition();
        }
    }
}
