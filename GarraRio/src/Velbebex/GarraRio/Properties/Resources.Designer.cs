using System.Drawing;
using System.Globalization;
using System.Resources;

namespace Velbebex.GarraRio.Properties
{
    /// <summary>
    /// The program's strings and images; a string key that the resources lack comes back as itself.
    /// </summary>
    internal class Resources
    {
        private static ResourceManager resourceMan;
        private static CultureInfo resourceCulture;

        internal static ResourceManager ResourceManager
        {
            get { return resourceMan ?? (resourceMan = new ResourceManager("Velbebex.GarraRio.Properties.Resources", typeof(Resources).Assembly)); }
        }

        internal static CultureInfo Culture
        {
            get { return resourceCulture; }
            set { resourceCulture = value; }
        }

        private static string Get(string key)
        {
            return ResourceManager.GetString(key, resourceCulture) ?? key;
        }

        internal static Icon VelbebexIcon => (Icon)ResourceManager.GetObject("VelbebexIcon", resourceCulture);
        internal static Icon ShadedControlBox => (Icon)ResourceManager.GetObject("ShadedControlBox", resourceCulture);
        internal static Icon OpenControlBox => (Icon)ResourceManager.GetObject("OpenControlBox", resourceCulture);

        internal static string ACCapitalised => Get("ACCapitalised");
        internal static string Acknowledged => Get("Acknowledged");
        internal static string AppClosed => Get("AppClosed");
        internal static string ArbitraryWaveformDisplayName => Get("ArbitraryWaveformDisplayName");
        internal static string AutoDetecting => Get("AutoDetecting");
        internal static string BrowseProtocol => Get("BrowseProtocol");
        internal static string CPWizardHelp => Get("CPWizardHelp");
        internal static string Channel => Get("Channel");
        internal static string CsvSaveOption => Get("CsvSaveOption");
        internal static string DCCapitalised => Get("DCCapitalised");
        internal static string DecoderTitle => Get("DecoderTitle");
        internal static string DecodingPending => Get("DecodingPending");
        internal static string DecodingTitle => Get("DecodingTitle");
        internal static string DigitalTabTitle() => Get("DigitalTabTitle");
        internal static string FileSaveError => Get("FileSaveError");
        internal static string Identifier => Get("Identifier");
        internal static string ImportText => Get("ImportText");
        internal static string LogicSourceLabel() => Get("LogicSourceLabel");
        internal static string MinusButtonToolTip => Get("MinusButtonToolTip");
        internal static string MinusButtonToolTipTitle => Get("MinusButtonToolTipTitle");
        internal static string NewRowText => Get("NewRowText");
        internal static string NoProtocol => Get("NoProtocol");
        internal static string NotAcknowledged => Get("NotAcknowledged");
        internal static string NotRecognised => Get("NotRecognised");
        internal static string OffsetPanelToolTip => Get("OffsetPanelToolTip");
        internal static string OffsetPanelToolTipTitle => Get("OffsetPanelToolTipTitle");
        internal static string OffsetValueToolTip => Get("OffsetValueToolTip");
        internal static string OffsetValueToolTipTitle => Get("OffsetValueToolTipTitle");
        internal static string PleaseWait => Get("PleaseWait");
        internal static string PlusButtonToolTip => Get("PlusButtonToolTip");
        internal static string PlusButtonToolTipTitle => Get("PlusButtonToolTipTitle");
        internal static string PrintFooterFormat => Get("PrintFooterFormat");
        internal static string PrintVersionFormat => Get("PrintVersionFormat");
        internal static string PulseConditionDisabled() => Get("PulseConditionDisabled");
        internal static string PulseConditionGreaterThan() => Get("PulseConditionGreaterThan");
        internal static string PulseConditionInRange() => Get("PulseConditionInRange");
        internal static string PulseConditionLessThan() => Get("PulseConditionLessThan");
        internal static string RP_DEVICE_SMALL_OSCILLOSUCOPE => Get("RP_DEVICE_SMALL_OSCILLOSUCOPE");
        internal static string SERIALSETTINGSWRONGVALUES_Label => Get("SERIALSETTINGSWRONGVALUES_Label");
        internal static string SaveFileDialogFilter => Get("SaveFileDialogFilter");
        internal static string ScalingStepEditLookUpTableButton1 => Get("ScalingStepEditLookUpTableButton1");
        internal static string ScalingStepEditLookUpTableButton2 => Get("ScalingStepEditLookUpTableButton2");
        internal static string Script_Files() => Get("Script_Files");
        internal static string SerialSettingsErrorText => Get("SerialSettingsErrorText");
        internal static string SerialSettingsResetText => Get("SerialSettingsResetText");
        internal static string SettingsTitle => Get("SettingsTitle");
        internal static string SmartViewSerialByte => Get("SmartViewSerialByte");
        internal static string SpectrumTriggerEnabledStatusMessage() => Get("SpectrumTriggerEnabledStatusMessage");
        internal static string Time => Get("Time");
        internal static string aS() => Get("aS");
        internal static string aY() => Get("aY");
        internal static string applicationDirectoryBrwsr => Get("applicationDirectoryBrwsr");
        internal static string ax() => Get("ax");
        internal static string bP() => Get("bP");
        internal static string cA() => Get("cA");
        internal static string cB() => Get("cB");
        internal static string cC() => Get("cC");
        internal static string cE() => Get("cE");
        internal static string cF() => Get("cF");
        internal static string cG() => Get("cG");
        internal static string cI() => Get("cI");
        internal static string cN() => Get("cN");
        internal static string cO() => Get("cO");
        internal static string cP() => Get("cP");
        internal static string cQ() => Get("cQ");
        internal static string cS() => Get("cS");
        internal static string cT() => Get("cT");
        internal static string cU() => Get("cU");
        internal static string cV() => Get("cV");
        internal static string cX() => Get("cX");
        internal static string cZ() => Get("cZ");
        internal static string closeSyroVexApp => Get("closeSyroVexApp");
        internal static string cx() => Get("cx");
        internal static string cy() => Get("cy");
        internal static string cylinderLabel => Get("cylinderLabel");
        internal static string cz() => Get("cz");
        internal static string engineFamilyLabel => Get("engineFamilyLabel");
        internal static string ep => Get("ep");
        internal static string eq => Get("eq");
        internal static string er => Get("er");
        internal static string fuelTypeLabel => Get("fuelTypeLabel");
        internal static string hv() => Get("hv");
        internal static string kd => Get("kd");
        internal static string kj() => Get("kj");
        internal static string musView => Get("musView");
        internal static string my() => Get("my");
        internal static string nR => Get("nR");
        internal static string nS => Get("nS");
        internal static string nT => Get("nT");
        internal static string ne() => Get("ne");
        internal static string oF => Get("oF");
        internal static string operationLabel => Get("operationLabel");
        internal static string ox => Get("ox");
        internal static string partLabel => Get("partLabel");
        internal static string persistanceTip => Get("persistanceTip");
        internal static string ql() => Get("ql");
        internal static string qn() => Get("qn");
        internal static string qo() => Get("qo");
        internal static string qp() => Get("qp");
        internal static string rF() => Get("rF");
        internal static string rG() => Get("rG");
        internal static string rH() => Get("rH");
        internal static string rI() => Get("rI");
        internal static string rJ() => Get("rJ");
        internal static string rL() => Get("rL");
        internal static string rN() => Get("rN");
        internal static string rO() => Get("rO");
        internal static string removeReferenceWaveformCaption => Get("removeReferenceWaveformCaption");
        internal static string removeReferenceWaveformMessage => Get("removeReferenceWaveformMessage");
        internal static string rw() => Get("rw");
        internal static string rx() => Get("rx");
        internal static string sA() => Get("sA");
        internal static string settingRemovalNoAdminRights => Get("settingRemovalNoAdminRights");
        internal static string sj => Get("sj");
        internal static string spectrumIcon => Get("spectrumIcon");
        internal static string spectrumTip => Get("spectrumTip");
        internal static string st() => Get("st");
        internal static string sv() => Get("sv");
        internal static string sx() => Get("sx");
        internal static string syroVexCannotDelete => Get("syroVexCannotDelete");
        internal static string timebaseIcon => Get("timebaseIcon");
        internal static string timebaseTip => Get("timebaseTip");
        internal static string trigConditionAllCrossings => Get("trigConditionAllCrossings");
        internal static string vehicleLabel => Get("vehicleLabel");
        internal static string xyTip => Get("xyTip");
    }
}
