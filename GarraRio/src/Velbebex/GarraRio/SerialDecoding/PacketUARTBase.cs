using System;
using System.Text;

namespace Velbebex.GarraRio.SerialDecoding
{
    /// <summary>
    /// One UART word: start bit, data bits, optional parity, stop bits, each read in the middle of
    /// its bit time. The idle level is the stop level; the start bit is the other level.
    /// </summary>
    internal class PacketUARTBase : SerialPacket
    {
        private readonly float _sampleRate;
        private readonly SerialUARTParityDefinition _parity;
        private readonly SerialBitOrdering _bitOrder;
        private readonly SerialUARTIdleState _idleState;
        private string _data;

        public PacketUARTBase(PacketDecoderBase packetizer, float sampleRate, SerialUARTParityDefinition parity, SerialBitOrdering bitOrder, SerialUARTIdleState idleState)
            : base(packetizer, false)
        {
            _sampleRate = sampleRate;
            _parity = parity;
            _bitOrder = bitOrder;
            _idleState = idleState;
        }

        public string StartBit { get; private set; }
        public string ParityBit { get; private set; }
        public string StopBits { get; private set; }

        public string DATA
        {
            get { return string.IsNullOrEmpty(_data) ? "-" : FormatBits(_data, _packetizer.GetDisplayFormat("DATA"), true); }
        }

        private bool IdleLevel
        {
            get { return _idleState == SerialUARTIdleState.HigherVoltage; }
        }

        private float SamplesPerBit
        {
            get { return _packetizer.SamplesPerBit; }
        }

        /// <summary>
        /// The logical bit (true = 1) in the middle of bit number bit after start.
        /// </summary>
        private bool BitAt(int start, int bit)
        {
            int index = start + (int)((bit + 0.5f) * SamplesPerBit);
            return _packetizer.Level(Math.Min(index, _packetizer.SampleCount - 1), 0) == IdleLevel;
        }

        /// <summary>
        /// A start bit (the non-idle level) in the middle of its bit time, and room for the whole word.
        /// </summary>
        public bool IsValidPacketStartAndEnd(int startIndex, int totalPacketLength, int stopBits)
        {
            if (SamplesPerBit < 1 || startIndex < 0)
                return false;
            if (startIndex + totalPacketLength * SamplesPerBit > _packetizer.SampleCount)
                return false;
            return !BitAt(startIndex, 0);
        }

        /// <summary>
        /// True when startIndex is at the idle level (spacing between words); otherwise endIndex is
        /// the last sample of a word starting there.
        /// </summary>
        public bool IsTimeSpacingFound(int startIndex, out int endIndex, int idleStateStopBitCount)
        {
            if (startIndex >= _packetizer.SampleCount || _packetizer.Level(startIndex, 0) == IdleLevel)
            {
                endIndex = startIndex;
                return true;
            }
            endIndex = Math.Min(_packetizer.SampleCount - 1, startIndex + (int)(idleStateStopBitCount * SamplesPerBit) - 1);
            return false;
        }

        /// <summary>
        /// Reads the word from startIndex; a wrong parity bit or a stop bit at the start level is an
        /// error. endIndex is the middle of the last stop bit.
        /// </summary>
        public void ProcessWordPacket(int packetNumber, int startIndex, out int endIndex, SerialUARTParityDefinition parityDef, int stopBits, int idleStateStopBitCount)
        {
            int dataBits = idleStateStopBitCount - stopBits - 1 - (parityDef != SerialUARTParityDefinition.None ? 1 : 0);
            PacketNumber = packetNumber;
            StartIndex = startIndex;
            StartBit = "0";
            StringBuilder data = new StringBuilder();
            int ones = 0;
            for (int i = 0; i < dataBits; i++)
            {
                bool bit = BitAt(startIndex, 1 + i);
                if (bit)
                    ones++;
                if (_bitOrder == SerialBitOrdering.LSB)
                    data.Insert(0, bit ? '1' : '0');
                else
                    data.Append(bit ? '1' : '0');
            }
            _data = data.ToString();
            int next = 1 + dataBits;
            StringBuilder errors = new StringBuilder();
            if (parityDef != SerialUARTParityDefinition.None)
            {
                bool parity = BitAt(startIndex, next++);
                ParityBit = parity ? "1" : "0";
                bool expected = parityDef == SerialUARTParityDefinition.MarkParity
                    || (parityDef == SerialUARTParityDefinition.EvenParity && ones % 2 == 1)
                    || (parityDef == SerialUARTParityDefinition.OddParity && ones % 2 == 0);
                if (parity != expected)
                    errors.Append("Parity error");
            }
            else
                ParityBit = "-";
            StringBuilder stops = new StringBuilder();
            bool stopError = false;
            for (int i = 0; i < stopBits; i++)
            {
                bool stop = BitAt(startIndex, next + i);
                stops.Append(stop ? '1' : '0');
                stopError |= !stop;
            }
            StopBits = stops.ToString();
            if (stopError)
                errors.Append(errors.Length > 0 ? ", " : string.Empty).Append("Stop bit error");
            endIndex = Math.Min(_packetizer.SampleCount - 1, startIndex + (int)((next + stopBits - 0.5f) * SamplesPerBit));
            EndIndex = endIndex;
            Error = errors.Length > 0 ? errors.ToString() : "-";
            Frame = errors.Length > 0 ? "Error" : "Data";
            Validity = errors.Length > 0 ? SerialPacketValidity.Error : SerialPacketValidity.Success;
            CalculatedBaudRate = _sampleRate / SamplesPerBit;
        }

        protected override PacketRecord CreateRecord()
        {
            return new PacketUARTBaseDefinition(this);
        }
    }
}
