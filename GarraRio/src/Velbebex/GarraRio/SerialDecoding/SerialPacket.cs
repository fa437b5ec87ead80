/*
 * Holds one decoded packet's sample range, status and error text. Times and voltages are worked
 * out from those indices by the decoder on each read. The table row is built once, on first read
 * of PacketInfo, by copying every same-named property into the record as text. After that, only
 * UpdatePacketNumber re-copies a field, so other setters change the packet but not an existing
 * row. FormatBits is a static helper that turns bit strings into display text.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Text;

namespace Velbebex.GarraRio.SerialDecoding
{
    /// <summary>
    /// One decoded packet: its sample span, number, validity and the text row shown in the table.
    /// </summary>
    internal abstract class SerialPacket : FilterablePacket
    {
        /// <summary>
        /// The decoder that owns this packet; it supplies sample times, voltage extremes and the
        /// column set.
        /// </summary>
        protected readonly PacketDecoderBase _packetizer;
        protected readonly bool _isLAChannel;
        /// <summary>
        /// Cached row; null until PacketInfo is first read.
        /// </summary>
        private PacketRecord _record;

        protected SerialPacket(PacketDecoderBase packetizer, bool isLAChannel)
        {
            _packetizer = packetizer;
            _isLAChannel = isLAChannel;
            // New packets start visible and Invalid until a subclass or one of the Mark methods
            // sets their validity.
            ShouldDisplay = true;
            Validity = SerialPacketValidity.Invalid;
        }

        public PacketDecoderBase Packetizer { get { return _packetizer; } }
        public int PacketNumber { get; protected set; }
        public int StartIndex { get; protected set; }
        public int EndIndex { get; protected set; }
        public int ErrorIndex { get; protected set; }
        public string ErrorType { get; protected set; }
        public SerialPacketValidity Validity { get; protected set; }
        public bool ShouldDisplay { get; protected set; }
        public string Frame { get; protected set; }
        public string Error { get; protected set; }
        public float CalculatedBaudRate { get; protected set; }

        /// <summary>
        /// These six values are not stored; each read asks the decoder again for the current
        /// StartIndex and EndIndex.
        /// </summary>
        public float CalculatedTimeStart { get { return _packetizer.TimeAt(StartIndex); } }
        public float CalculatedTimeEnd { get { return _packetizer.TimeAt(EndIndex); } }
        public float CalculatedTimeDiff { get { return CalculatedTimeEnd - CalculatedTimeStart; } }
        public float CalculatedVoltMin { get { return _packetizer.GetExtreme(StartIndex, EndIndex, false); } }
        public float CalculatedVoltMax { get { return _packetizer.GetExtreme(StartIndex, EndIndex, true); } }
        public float CalculatedVoltDiff { get { return CalculatedVoltMax - CalculatedVoltMin; } }

        /// <summary>
        /// The table row of this packet, made on first use from the fields of the same names.
        /// </summary>
        public PacketRecord PacketInfo
        {
            get
            {
                if (_record == null)
                {
                    // Every public property of the record is tried, and CopyField skips names the
                    // packet lacks. Record properties that are not writable strings keep whatever
                    // CreateRecord put there.
                    _record = CreateRecord();
                    foreach (PropertyInfo property in _record.GetType().GetProperties())
                        CopyField(_record, property.Name);
                }
                return _record;
            }
        }

        protected abstract PacketRecord CreateRecord();

        public void UpdatePacketNumber(int packetNumber)
        {
            PacketNumber = packetNumber;
            // With no row yet, nothing is copied, because the first PacketInfo read will take the
            // new number anyway.
            if (_record != null)
                CopyField(_record, "PacketNumber");
        }

        /// <summary>
        /// Writes this packet's field as text into the record's string property of the same name.
        /// </summary>
        internal void CopyField(PacketRecord record, string name)
        {
            PropertyInfo to = record.GetType().GetProperty(name);
            // The lookup uses the runtime type, so properties declared by subclasses are copied
            // too.
            PropertyInfo from = GetType().GetProperty(name);
            if (to == null || from == null || !to.CanWrite || to.PropertyType != typeof(string))
                return;
            object value = from.GetValue(this, null);
            string text;
            if (value is float)
            {
                float number = (float)value;
                // "Time" is tested before "Volt". Seconds are shown in microseconds, so 0.0000125
                // becomes "12.5 us", and 1.23456 V becomes "1.235 V". Any other float, such as a
                // baud rate of 9599.6, is rounded to "9600".
                if (name.Contains("Time"))
                    text = (number * 1e6f).ToString("0.###") + " us";
                else if (name.Contains("Volt"))
                    text = number.ToString("0.###") + " V";
                else
                    text = number.ToString("0");
            }
            else
                text = value == null ? null : value.ToString();
            // A null value leaves the record property null; enums such as Validity appear as their
            // names.
            to.SetValue(record, text, null);
        }

        protected override string GetFieldText(string dataPropertyName)
        {
            // Filters read the same text the table shows, so a match follows the formatted value,
            // not the raw one.
            return PacketInfo.GetPropertyContentBasedOnDataProperty(dataPropertyName);
        }

        /// <summary>
        /// The visible columns of the decoder as "header: value" lines.
        /// </summary>
        public string GetTooltipContent()
        {
            // If the decoder has no column set yet, a fresh one is made for this call.
            Dictionary<string, GridColumn> columns = _packetizer.ColumnProperties ?? _packetizer.CreateColumnProperties();
            StringBuilder text = new StringBuilder();
            foreach (KeyValuePair<string, GridColumn> column in columns)
                if (column.Value.IsVisible)
                    text.AppendLine(column.Value.GetHeaderText() + ": " + PacketInfo.GetPropertyContentBasedOnDataProperty(column.Key));
            return text.ToString();
        }

        public int GetFirstChangeInLevel(int index)
        {
            return _packetizer.GetFirstChangeInLevel(index, 0);
        }

        public void MarkAsErrorPacket(int start, int errorIndex)
        {
            StartIndex = start;
            EndIndex = errorIndex;
            Validity = SerialPacketValidity.Error;
            // The current ErrorType becomes the shown error text, and the packet now ends at the
            // error sample.
            Error = ErrorType;
        }

        /// <summary>
        /// No error frame followed the suspect packet, so it stands; its error text stays shown.
        /// </summary>
        public void MarkAsNonErrorPacket(int start, int end)
        {
            StartIndex = start;
            EndIndex = end;
            Validity = SerialPacketValidity.Success;
        }

        public void TrimPacket(int start, int end)
        {
            StartIndex = start;
            EndIndex = end;
        }

        /// <summary>
        /// Bits as text ('0'/'1', first bit most significant) in the column's display format; grouped
        /// gives one value per byte.
        /// </summary>
        public static string FormatBits(string bits, string format, bool grouped)
        {
            // Binary format and null or empty input come back unchanged.
            if (string.IsNullOrEmpty(bits) || format == "Binary")
                return bits;
            List<string> parts = new List<string>();
            // Chunks are taken from the left, so 10 bits give one 8-bit part and one 2-bit part.
            if (grouped)
                for (int i = 0; i < bits.Length; i += 8)
                    parts.Add(bits.Substring(i, Math.Min(8, bits.Length - i)));
            else
                parts.Add(bits);
            StringBuilder text = new StringBuilder();
            foreach (string part in parts)
            {
                // Characters other than '0' and '1' make Convert throw. So does an ungrouped
                // string longer than 64 bits.
                ulong value = Convert.ToUInt64(part, 2);
                // ASCII characters are joined without spaces; every other format separates values
                // with one space.
                if (text.Length > 0 && format != "ASCII")
                    text.Append(' ');
                // Hex width is the bit count divided by four, rounded up. So "0100000101000010"
                // grouped gives "41 42" in Hex, "65 66" in decimal and "AB" as ASCII.
                if (format == "Hex")
                    text.Append(value.ToString("X" + ((part.Length + 3) / 4)));
                else if (format == "ASCII")
                    text.Append((char)value);
                else
                    text.Append(value);
            }
            return text.ToString();
        }
    }
}
