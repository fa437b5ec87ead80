/*
 * Stores the decoded fields of one packet as strings and lets a table consumer read them by name.
 * Each field has a plain get/set property. GetPropertyContentBasedOnColumnHeader maps visible
 * header text such as "Data bytes", and GetPropertyContentBasedOnDataProperty maps property names
 * such as "DATA", onto the same 23 fields. ContainsColumnHeader and ContainsDataProperty report
 * whether a name is one of those 23, so callers can test before reading. Callers must fill the
 * properties first; nothing here computes, parses or validates a value.
 */
using Velbebex.GarraRio.SerialDecoding;
using System.Windows.Forms;

namespace Velbebex.GarraRio.SerialDecoding
{
    /// <summary>
    /// Overrides PacketRecord's lookup methods; the four name-based methods share one list of 23
    /// fields in two spellings, so adding a field means editing both Get methods and both Contains
    /// methods together.
    /// </summary>
    internal class PacketCANBaseDefinition: PacketRecord
    {
        #region Private member variables
        /// <summary>
        /// Read only by GetPacketInfo; no member of this class writes it, and it has no property.
        /// </summary>
        SerialPacket _PacketInfo;
        /// <summary>
        /// Each string below is stored as given; a field never set stays null, and the Get methods
        /// return that null as is, unlike the empty string they return for an unknown name.
        /// </summary>
        private string _PacketNumber;
        private string _ID;
        private string _Frame;
        private string _RTR;
        private string _SRR;
        private string _IDE;
        private string _R0;
        private string _R1;
        private string _DLC;
        private string _DATA;
        private string _CRCSeq;
        private string _CRCDelim;
        private string _ACKSlot;
        private string _ACKDelim;
        private string _Error;
        private string _CalculatedStuffedBits;
        private string _CalculatedBaudRate;
        private string _CalculatedTimeStart;
        private string _CalculatedTimeEnd;
        private string _CalculatedTimeDiff;
        private string _CalculatedVoltMin;
        private string _CalculatedVoltMax;
        private string _CalculatedVoltDiff;
        #endregion Private member variables
        #region Public Properties
        /// <summary>
        /// Properties are plain pass-throughs with no checks, so any string, including null or
        /// empty, is stored and later returned unchanged.
        /// </summary>
        public string PacketNumber
        {
            get { return _PacketNumber; }
            set { _PacketNumber = value; }
        }
        public string ID
        {
            get { return _ID; }
            set { _ID = value; }
        }
        public string Frame
        {
            get { return _Frame; }
            set { _Frame = value; }
        }
        public string RTR
        {
            get { return _RTR; }
            set { _RTR = value; }
        }
        public string SRR
        {
            get { return _SRR; }
            set { _SRR = value; }
        }
        public string IDE
        {
            get { return _IDE; }
            set { _IDE = value; }
        }
        public string R0
        {
            get { return _R0; }
            set { _R0 = value; }
        }
        public string R1
        {
            get { return _R1; }
            set { _R1 = value; }
        }
        public string DLC
        {
            get { return _DLC; }
            set { _DLC = value; }
        }
        public string DATA
        {
            get { return _DATA; }
            set { _DATA = value; }
        }
        public string CRCSeq
        {
            get { return _CRCSeq; }
            set { _CRCSeq = value; }
        }
        public string CRCDelim
        {
            get { return _CRCDelim; }
            set { _CRCDelim = value; }
        }
        public string ACKSlot
        {
            get { return _ACKSlot; }
            set { _ACKSlot = value; }
        }
        public string ACKDelim
        {
            get { return _ACKDelim; }
            set { _ACKDelim = value; }
        }
        public string Error
        {
            get { return _Error; }
            set { _Error = value; }
        }
        /// <summary>
        /// The Calculated values are supplied from outside like the rest; nothing links them, so
        /// for example CalculatedTimeDiff is not recomputed when CalculatedTimeStart or
        /// CalculatedTimeEnd change.
        /// </summary>
        public string CalculatedStuffedBits
        {
            get { return _CalculatedStuffedBits; }
            set { _CalculatedStuffedBits = value; }
        }
        public string CalculatedBaudRate
        {
            get { return _CalculatedBaudRate; }
            set { _CalculatedBaudRate = value; }
        }
        public string CalculatedTimeStart
        {
            get { return _CalculatedTimeStart; }
            set { _CalculatedTimeStart = value; }
        }
        public string CalculatedTimeEnd
        {
            get { return _CalculatedTimeEnd; }
            set { _CalculatedTimeEnd = value; }
        }
        public string CalculatedTimeDiff
        {
            get { return _CalculatedTimeDiff; }
            set { _CalculatedTimeDiff = value; }
        }
        public string CalculatedVoltMin
        {
            get { return _CalculatedVoltMin; }
            set { _CalculatedVoltMin = value; }
        }
        public string CalculatedVoltMax
        {
            get { return _CalculatedVoltMax; }
            set { _CalculatedVoltMax = value; }
        }
        public string CalculatedVoltDiff
        {
            get { return _CalculatedVoltDiff; }
            set { _CalculatedVoltDiff = value; }
        }
        #endregion Public Properties

        #region Methods
        #region Interface Implementation

        public override SerialPacket GetPacketInfo()
        {
            return _PacketInfo;
        }

        /// <summary>
        /// Matches header text exactly and case-sensitively, as a C# string switch does: "Data
        /// bytes" returns DATA, but "data bytes" or "DATA" fall to the default and return an empty
        /// string.
        /// </summary>
        public override string GetPropertyContentBasedOnColumnHeader(string columnHeaderText)
        {
            // A null header also lands in the default branch, so the method returns an empty
            // string rather than throwing.
            switch (columnHeaderText)
            {
                // Header text and property name differ for most entries ("No" reads PacketNumber,
                // "Frame Time" reads CalculatedTimeDiff); only the nine names ID, Frame, RTR, SRR,
                // IDE, R0, R1, DLC and Error are spelled the same in both lookups.
                case "No":
                    return PacketNumber;
                case "ID":
                    return ID;
                case "Frame":
                    return Frame;
                case "RTR":
                    return RTR;
                case "SRR":
                    return SRR;
                case "IDE":
                    return IDE;
                case  "R0":
                    return R0;
                case "R1":
                    return R1;
                case "DLC":
                    return DLC;
                // "Data bytes" is the only route to DATA in this method; renaming the visible
                // column means changing this string and the matching one in ContainsColumnHeader.
                case "Data bytes":
                    return DATA;
                case "CRC Sequence":
                    return CRCSeq;
                case "CRC Delimiter":
                    return CRCDelim;
                case "ACK Slot":
                    return ACKSlot;
                case "ACK Delimiter":
                    return ACKDelim;
                case "Error":
                    return Error;
                case "Stuffed Bits":
                    return CalculatedStuffedBits;
                case "Baud Rate":
                    return CalculatedBaudRate;
                case "Start Time":
                    return CalculatedTimeStart;
                case "End Time":
                    return CalculatedTimeEnd;
                case "Frame Time":
                    return CalculatedTimeDiff;
                case "Min Voltage":
                    return CalculatedVoltMin;
                case "Max Voltage":
                    return CalculatedVoltMax;
                case "Voltage Delta":
                    return CalculatedVoltDiff;
                // An unknown header gives an empty string, which a caller cannot tell apart from a
                // known field holding an empty string; ContainsColumnHeader separates the two
                // cases.
                default:
                    return "";
            }
        }


        /// <summary>
        /// Same lookup keyed by property name: "PacketNumber" here returns the same value as header
        /// "No" in the method above, and the match is again exact and case-sensitive, so "Data"
        /// misses while "DATA" hits.
        /// </summary>
        public override string GetPropertyContentBasedOnDataProperty(string dataPropertyName)
        {
            switch (dataPropertyName)
            {
                // Keys are the property names written out as literals, so renaming a property also
                // requires renaming its case label here and in ContainsDataProperty; the compiler
                // will not catch a mismatch.
                case "PacketNumber":
                    return PacketNumber;
                case "ID":
                    return ID;
                case "Frame":
                    return Frame;
                case "RTR":
                    return RTR;
                case "SRR":
                    return SRR;
                case "IDE":
                    return IDE;
                case "R0":
                    return R0;
                case "R1":
                    return R1;
                case "DLC":
                    return DLC;
                case "DATA":
                    return DATA;
                case "CRCSeq":
                    return CRCSeq;
                case "CRCDelim":
                    return CRCDelim;
                case "ACKSlot":
                    return ACKSlot;
                case "ACKDelim":
                    return ACKDelim;
                case "Error":
                    return Error;
                case "CalculatedStuffedBits":
                    return CalculatedStuffedBits;
                case "CalculatedBaudRate":
                    return CalculatedBaudRate;
                case "CalculatedTimeStart":
                    return CalculatedTimeStart;
                case "CalculatedTimeEnd":
                    return CalculatedTimeEnd;
                case "CalculatedTimeDiff":
                    return CalculatedTimeDiff;
                case "CalculatedVoltMin":
                    return CalculatedVoltMin;
                case "CalculatedVoltMax":
                    return CalculatedVoltMax;
                case "CalculatedVoltDiff":
                    return CalculatedVoltDiff;
                // Unknown or null names return an empty string, while a known name whose field was
                // never set returns null.
                default:
                    return "";
            }
        }

        /// <summary>
        /// Returns true for exactly the 23 names GetPropertyContentBasedOnDataProperty handles; the
        /// two lists must stay identical, or a caller that checks first will read an empty string
        /// for a name reported as present.
        /// </summary>
        public override bool ContainsDataProperty(string dataPropertyName)
        {
            switch (dataPropertyName)
            {
                case "PacketNumber":
                    return true;
                case "ID":
                    return true;
                case "Frame":
                    return true;
                case "RTR":
                    return true;
                case "SRR":
                    return true;
                case "IDE":
                    return true;
                case "R0":
                    return true;
                case "R1":
                    return true;
                case "DLC":
                    return true;
                case "DATA":
                    return true;
                case "CRCSeq":
                    return true;
                case "CRCDelim":
                    return true;
                case "ACKSlot":
                    return true;
                case "ACKDelim":
                    return true;
                case "Error":
                    return true;
                case "CalculatedStuffedBits":
                    return true;
                case "CalculatedBaudRate":
                    return true;
                case "CalculatedTimeStart":
                    return true;
                case "CalculatedTimeEnd":
                    return true;
                case "CalculatedTimeDiff":
                    return true;
                case "CalculatedVoltMin":
                    return true;
                case "CalculatedVoltMax":
                    return true;
                case "CalculatedVoltDiff":
                    return true;
                // Any other name, null included, is reported absent.
                default:
                    return false;
            }
        }

        /// <summary>
        /// Header-text counterpart of ContainsDataProperty, mirroring the cases of
        /// GetPropertyContentBasedOnColumnHeader one for one, including the exact, case-sensitive
        /// match.
        /// </summary>
        public override bool ContainsColumnHeader(string columnHeaderName)
        {
            switch (columnHeaderName)
            {
                case "No":
                    return true;
                case "ID":
                    return true;
                case "Frame":
                    return true;
                case "RTR":
                    return true;
                case "SRR":
                    return true;
                case "IDE":
                    return true;
                case "R0":
                    return true;
                case "R1":
                    return true;
                case "DLC":
                    return true;
                case "Data bytes":
                    return true;
                case "CRC Sequence":
                    return true;
                case "CRC Delimiter":
                    return true;
                case "ACK Slot":
                    return true;
                case "ACK Delimiter":
                    return true;
                case "Error":
                    return true;
                case "Stuffed Bits":
                    return true;
                case "Baud Rate":
                    return true;
                case "Start Time":
                    return true;
                case "End Time":
                    return true;
                case "Frame Time":
                    return true;
                case "Min Voltage":
                    return true;
                case "Max Voltage":
                    return true;
                case "Voltage Delta":
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Returns a fixed 12 that is not derived from the 23 names the methods above recognise, so
        /// adding or removing a column does not change it.
        /// </summary>
        public override int GetProtocolRelatedColumnCount()
        {
            return 12;
        }

        #endregion
        #endregion
    }
}
