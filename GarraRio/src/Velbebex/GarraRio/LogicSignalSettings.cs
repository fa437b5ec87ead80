/*
 * Holds HIGH and LOW voltage levels and a digit-string label for a logic signal, and turns the
 * label into an array of sampled voltages. A '1' in the label maps to the HIGH level and any other
 * character to LOW. The label is stretched or squeezed over the requested number of samples. The
 * binary and hex digit alphabets are filled in lazily on first request.
 */
namespace Velbebex.GarraRio
{
    internal class LogicSignalSettings
    {
        private float logicHighVoltage;
        private float logicLowVoltage;
        private string label;
        private string binaryDigits;
        private string hexDigits;

        public string GetLabel()
        {
            return label;
        }

        public void SetLabel(string value)
        {
            label = value;
        }

        public float LogicHIGHVoltage
        {
            get
            {
                return logicHighVoltage;
            }
            set
            {
                logicHighVoltage = value;
            }
        }

        public float LogicLOWVoltage
        {
            get
            {
                return logicLowVoltage;
            }
            set
            {
                logicLowVoltage = value;
            }
        }

        public LogicSignalSettings()
        {
            // With these defaults a fresh instance converts to an array of LOW values at 0.
            logicHighVoltage = 1f;
            logicLowVoltage = 0f;
            label = string.Empty;
        }

        public void ClearState()
        {
        }

        /// <summary>
        /// Cached after the first call; a null or empty field is replaced by the default alphabet.
        /// </summary>
        public string GetBinaryDigits()
        {
            if (!string.IsNullOrEmpty(binaryDigits))
            {
                return binaryDigits;
            }
            binaryDigits = "01";
            return binaryDigits;
        }

        public string GetHexDigits()
        {
            if (!string.IsNullOrEmpty(hexDigits))
            {
                return hexDigits;
            }
            hexDigits = "0123456789ABCDEF";
            return hexDigits;
        }

        /// <summary>
        /// Sample i reads label character i*length/count using integer division. E.g. label "10"
        /// with count 4 reads indices 0,0,1,1 and yields HIGH,HIGH,LOW,LOW. An empty label gives
        /// all LOW values, a count of 0 gives an empty array, and a negative count throws when the
        /// array is allocated.
        /// </summary>
        public float[] ConvertToVoltages(int count)
        {
            int length = this.GetLabel().Length;
            float[] voltages = new float[count];
            for (int i = 0; i < count; i++)
            {
                bool high = length > 0 && this.GetLabel()[i * length / count] == '1';
                voltages[i] = high ? logicHighVoltage : logicLowVoltage;
            }
            return voltages;
        }
    }
}
