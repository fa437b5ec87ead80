using System;
using System.Text;

namespace Velbebex.GarraRio.SerialDecoding
{
    /// <summary>
    /// One CAN frame read from the samples of one bus line. Bits are kept as captured ('1' = high
    /// level); the line classes say which captured bit is dominant and how fields are shown.
    /// Bits are read in the middle of each bit time, resynchronising on every edge, with bit
    /// stuffing removed from the start of frame to the end of the CRC sequence.
    /// </summary>
    internal abstract class PacketCANBase : SerialPacket
    {
        private class EndOfDataException : Exception
        {
        }

        protected string _id;
        protected string _rtr;
        protected string _srr;
        protected string _ide;
        protected string _r0;
        protected string _r1;
        protected string _dlc;
        protected string _data;
        protected string _transmittedCRC;
        protected string _generatedCRC;
        protected string _crcDelim;
        protected string _ackSlot;
        protected string _ackDelim;
        protected StringBuilder _dataForCRCGeneration = new StringBuilder();

        private double _bitStart;
        private int _lastBitEnd;
        private char _lastBit;
        private int _run;
        private bool _stuffError;

        protected PacketCANBase(PacketDecoderBase packetizer, bool isLAChannel) : base(packetizer, isLAChannel)
        {
        }

        public abstract string ID { get; }
        public abstract string RTR { get; }
        public abstract string SRR { get; }
        public abstract string IDE { get; }
        public abstract string R0 { get; }
        public abstract string R1 { get; }
        public abstract string DLC { get; }
        public abstract string DATA { get; }
        public abstract string CRCSeq { get; }
        public abstract string CRCDelim { get; }
        public abstract string ACKSlot { get; }
        public abstract string ACKDelim { get; }
        public abstract string Polynomial { get; }
        public abstract string GeneratedCRC { get; }

        public int CalculatedStuffedBits { get; private set; }

        /// <summary>
        /// The longest run, in samples, that bit stuffing allows: five bit times.
        /// </summary>
        public int NumberOfBitsStuffed
        {
            get { return (int)(5.5f * _packetizer.SamplesPerBit); }
        }

        public abstract bool IsBitDominant(char bit);
        public abstract bool IsBitDominant(DecodedSymbol bit);
        public abstract bool IsBitRecessive(char bit);
        public abstract bool IsBitRecessive(DecodedSymbol bit);
        protected abstract int GetDatalen();
        public abstract void ComputeCRC();
        public abstract string GetBinaryID();
        public abstract string GetBinaryDATA();
        public abstract string GetBinaryCRCSEQ();

        public bool IsBitDominant(int index)
        {
            return IsBitDominant(CharAt(index));
        }

        private char CharAt(int index)
        {
            return _packetizer.Level(index, 0) ? '1' : '0';
        }

        protected override PacketRecord CreateRecord()
        {
            return new PacketCANBaseDefinition();
        }

        /// <summary>
        /// Classifies the samples from index: a recessive run is interframe space, six or more
        /// dominant bit times an error flag (an overload flag right after a good frame), any other
        /// dominant level a start of frame. end is the last sample of what was found.
        /// </summary>
        public string GetPacketType(int index, int runEnd, SerialPacket lastPacket, out int end, out bool endOfErrorFrameCheck)
        {
            float spb = _packetizer.SamplesPerBit;
            endOfErrorFrameCheck = lastPacket != null && lastPacket.EndIndex >= index;
            end = runEnd;
            if (!IsBitDominant(index))
                return "Interframe";
            if (spb > 0 && runEnd - index + 1 >= 5.5f * spb)
            {
                end = Math.Min(_packetizer.GetFirstChangeInLevel(runEnd + 1, 0) - 1, runEnd + (int)(8 * spb));
                if (lastPacket != null && lastPacket.Validity == SerialPacketValidity.Success && (lastPacket.Frame == "Data" || lastPacket.Frame == "Remote")
                    && index - lastPacket.EndIndex <= 3 * spb)
                    return "Overload";
                return "Error";
            }
            end = index;
            return "Data";
        }

        /// <summary>
        /// Samples that belong to no frame: up to the next bus idle (ten recessive bit times) when
        /// stopAtIdle, else to the end of the data. Nothing is shown when the bus is idle at start.
        /// </summary>
        public void ProcessUnknownPacket(int packetNumber, int start, out int end, bool stopAtIdle)
        {
            int count = _packetizer.SampleCount;
            float spb = _packetizer.SamplesPerBit;
            end = count - 1;
            if (stopAtIdle && spb > 0)
            {
                for (int i = start; i < count; )
                {
                    int next = _packetizer.GetFirstChangeInLevel(i, 0);
                    if (IsBitRecessive(CharAt(i)) && (next - i >= 10 * spb || next >= count))
                    {
                        end = i - 1;
                        break;
                    }
                    i = next;
                }
            }
            PacketNumber = packetNumber;
            StartIndex = start;
            EndIndex = end;
            Frame = "Unknown";
            Error = "-";
            Validity = SerialPacketValidity.UnknownCAN;
            ShouldDisplay = end >= start;
        }

        public void ProcessSpecialPacket(int packetNumber, int start, int end, string packetType, bool isError)
        {
            PacketNumber = packetNumber;
            StartIndex = start;
            EndIndex = end;
            Frame = packetType;
            Error = isError ? packetType : "-";
            Validity = isError ? SerialPacketValidity.Error : SerialPacketValidity.Success;
        }

        public void ProcessErrorPacket(int packetNumber, int start, int end, string packetType, string errorType, int errorIndex)
        {
            ProcessSpecialPacket(packetNumber, start, end, packetType, true);
            Error = errorType;
            ErrorType = errorType;
            ErrorIndex = errorIndex;
        }

        /// <summary>
        /// Reads a data or remote frame from its start of frame. A stuff, CRC, form or ACK error
        /// makes it a possible error whose error flag is looked for after ErrorIndex; a frame cut off
        /// by the end of the data is unknown.
        /// </summary>
        public void ProcessDataPacket(int packetNumber, int start, out int end)
        {
            PacketNumber = packetNumber;
            StartIndex = start;
            Frame = "Data";
            Error = "-";
            _bitStart = start;
            _run = 0;
            try
            {
                ReadField(1, true);
                string id = ReadField(11, true);
                string bit12 = ReadField(1, true);
                _ide = ReadField(1, true);
                if (IsBitDominant(_ide[0]))
                {
                    _rtr = bit12;
                    _r0 = ReadField(1, true);
                    _id = id;
                }
                else
                {
                    _srr = bit12;
                    _id = id + ReadField(18, true);
                    _rtr = ReadField(1, true);
                    _r1 = ReadField(1, true);
                    _r0 = ReadField(1, true);
                }
                _dlc = ReadField(4, true);
                bool remote = IsBitRecessive(_rtr[0]);
                if (remote)
                    Frame = "Remote";
                _data = ReadField(remote ? 0 : 8 * GetDatalen(), true);
                _transmittedCRC = ReadField(15, false);
                if (_stuffError)
                {
                    SetPossibleError("Stuff Error");
                }
                else
                {
                    _crcDelim = ReadRaw().ToString();
                    int crcDelimEnd = _lastBitEnd;
                    _ackSlot = ReadRaw().ToString();
                    int ackEnd = _lastBitEnd;
                    _ackDelim = ReadRaw().ToString();
                    int ackDelimEnd = _lastBitEnd;
                    ComputeCRC();
                    if (!IsBitRecessive(_crcDelim[0]))
                        SetPossibleError("Form Error", crcDelimEnd);
                    else if (!IsBitDominant(_ackSlot[0]))
                        SetPossibleError("ACK Error", ackEnd);
                    else if (_generatedCRC != _transmittedCRC)
                        SetPossibleError("CRC Error", ackDelimEnd);
                    else if (!IsBitRecessive(_ackDelim[0]))
                        SetPossibleError("Form Error", ackDelimEnd);
                    else
                    {
                        for (int i = 0; i < 7 && Validity != SerialPacketValidity.PossibleError; i++)
                            if (!IsBitRecessive(ReadRaw()))
                                SetPossibleError("Form Error");
                        if (Validity != SerialPacketValidity.PossibleError)
                        {
                            EndIndex = _lastBitEnd;
                            Validity = SerialPacketValidity.Success;
                        }
                    }
                }
            }
            catch (EndOfDataException)
            {
                Frame = "Unknown";
                EndIndex = _packetizer.SampleCount - 1;
                Validity = SerialPacketValidity.UnknownCAN;
            }
            end = EndIndex;
            CalculatedBaudRate = _packetizer.SampleRate / ShortestRun();
        }

        private void SetPossibleError(string errorType)
        {
            SetPossibleError(errorType, _lastBitEnd);
        }

        private void SetPossibleError(string errorType, int errorIndex)
        {
            ErrorType = errorType;
            Error = errorType;
            ErrorIndex = errorIndex;
            EndIndex = errorIndex;
            Validity = SerialPacketValidity.PossibleError;
        }

        private int ShortestRun()
        {
            int shortest = Math.Max(1, EndIndex - StartIndex + 1);
            for (int i = StartIndex; i <= EndIndex; )
            {
                int next = _packetizer.GetFirstChangeInLevel(i, 0);
                if (next <= EndIndex)
                    shortest = Math.Min(shortest, next - i);
                i = next;
            }
            return shortest;
        }

        /// <summary>
        /// One bit read in the middle of its bit time; the next bit starts at an edge found near its
        /// nominal start.
        /// </summary>
        private char ReadRaw()
        {
            float spb = _packetizer.SamplesPerBit;
            int centre = (int)(_bitStart + spb / 2);
            if (spb < 1 || centre >= _packetizer.SampleCount)
                throw new EndOfDataException();
            char bit = CharAt(centre);
            double nominal = _bitStart + spb;
            int edge = _packetizer.GetFirstChangeInLevel(centre, 0);
            _bitStart = edge < nominal + spb / 2 ? edge : nominal;
            _lastBitEnd = (int)_bitStart - 1;
            return bit;
        }

        /// <summary>
        /// Reads count bits, dropping stuff bits; a sixth equal bit is a stuff error and ends the field.
        /// </summary>
        private string ReadField(int count, bool forCRC)
        {
            StringBuilder bits = new StringBuilder();
            for (int i = 0; i < count && !_stuffError; i++)
            {
                char bit = ReadRaw();
                bits.Append(bit);
                if (forCRC)
                    _dataForCRCGeneration.Append(bit);
                _run = bit == _lastBit ? _run + 1 : 1;
                _lastBit = bit;
                if (_run == 5)
                {
                    char stuff = ReadRaw();
                    if (stuff == bit)
                        _stuffError = true;
                    CalculatedStuffedBits++;
                    _lastBit = stuff;
                    _run = 1;
                }
            }
            return bits.ToString().PadRight(count, '-');
        }

        protected string Invert(string bits)
        {
            if (bits == null)
                return null;
            StringBuilder inverted = new StringBuilder(bits.Length);
            foreach (char bit in bits)
                inverted.Append(bit == '1' ? '0' : bit == '0' ? '1' : bit);
            return inverted.ToString();
        }

        public static string ConvertToHex(string bits, bool bytes = false)
        {
            return FormatBits(bits, "Hex", bytes);
        }

        public static string ConvertToAscii(string bits, bool bytes = false)
        {
            return FormatBits(bits, "ASCII", bytes);
        }

        public static string ConvertToDecimal(string bits, bool bytes = false)
        {
            return FormatBits(bits, "Decimal", bytes);
        }

        /// <summary>
        /// Exclusive or of two bit characters, where one is the character standing for 1.
        /// </summary>
        public static char EXOR(char a, char b, char one)
        {
            char zero = one == '1' ? '0' : '1';
            return (a == one) != (b == one) ? one : zero;
        }

        public static StringBuilder SwapMSBToLSB(StringBuilder bits)
        {
            StringBuilder swapped = new StringBuilder(bits.Length);
            for (int i = bits.Length - 1; i >= 0; i--)
                swapped.Append(bits[i]);
            return swapped;
        }
    }
}
