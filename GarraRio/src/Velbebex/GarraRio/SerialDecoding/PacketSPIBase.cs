/*
 * Holds the words of one SPI transfer as bit strings, which the decoder passes in through
 * ProcessWords. The words are shown as DATA in the decoder's display format, and CreateRecord
 * wraps the packet for the table.
 */
using System.Collections.Generic;

namespace Velbebex.GarraRio.SerialDecoding
{
    /// <summary>
    /// The words of one SPI transfer on one data line.
    /// </summary>
    internal class PacketSPIBase : SerialPacket
    {
        /// <summary>
        /// Starts empty, so DATA shows "-" until ProcessWords supplies words.
        /// </summary>
        private List<string> _words = new List<string>();

        public PacketSPIBase(PacketDecoderBase packetizer, bool isLAChannel) : base(packetizer, isLAChannel)
        {
        }

        public string DATA
        {
            // All words are joined into one bit string. The bytes flag is set only when the first
            // word is 8 bits long; for example, "00010010" and "00110100" are formatted as 16 bits
            // in bytes.
            get { return _words.Count == 0 ? "-" : FormatBits(string.Concat(_words.ToArray()), _packetizer.GetDisplayFormat("DATA"), _words[0].Length == 8); }
        }

        public int WordCount
        {
            get { return _words.Count; }
        }

        /// <summary>
        /// A transfer that ends inside a word (leftoverBits clocked) is an error.
        /// </summary>
        public void ProcessWords(int packetNumber, int start, int end, List<string> words, int leftoverBits)
        {
            PacketNumber = packetNumber;
            StartIndex = start;
            EndIndex = end;
            // The caller's list is kept by reference, so later changes to it also change DATA and
            // WordCount.
            _words = words;
            // For example, two full words followed by 3 more clocked bits give leftoverBits 3,
            // which marks the transfer as an "Incomplete word" error.
            bool error = leftoverBits > 0;
            Frame = error ? "Error" : "Data";
            Error = error ? "Incomplete word" : "-";
            Validity = error ? SerialPacketValidity.Error : SerialPacketValidity.Success;
        }

        protected override PacketRecord CreateRecord()
        {
            return new PacketSPIBaseDefinition(this);
        }
    }
}
