/*
 * AttachDocument moves the DisplayChanged subscription to the new document's buffer. On each
 * display change, the settings of the buffer's current element are taken before UpdateProperties
 * runs. ShowSettings formats the three sampling values once per settings object, reuses those
 * strings while that object is shown, and then fills the port box. Dispose detaches only once.
 */
using System;
using System.Globalization;

/// <summary>
/// ScopePropertiesController's other half: it follows the active document's buffer and shows the
/// sampling of the capture on display (interval, rate, sample count) and, for a unit with logic
/// analyser ports, the ports.
/// </summary>
internal partial class ScopePropertiesController
{
    private readonly InterfaceManager documentProvider;
    private AcquisitionContext buffer;
    private CaptureWindow2 currentSettings;
    private CaptureWindow2 cachedSettings;
    private string[] cachedResult;
    private IPortStatsView portView;

    public ScopePropertiesController(InterfaceManager documentProvider)
    {
        this.documentProvider = documentProvider;
    }

    public void SetPortView(IPortStatsView portView)
    {
        this.portView = portView;
    }

    /// <summary> The active document may have changed: the view follows it </summary>
    public void DocumentChanged()
    {
        CheckDocumentChanged();
    }

    private void AttachDocument(IDocumentWindow document)
    {
        // The old buffer is unsubscribed first, so a replaced document no longer calls
        // OnDisplayChanged.
        if (buffer != null)
        {
            buffer.DisplayChanged -= OnDisplayChanged;
        }
        buffer = document == null || document.IsNull ? null : document.CircularBuffer;
        // Without a buffer the document's own settings are used; a buffer with a current element
        // overrides them below.
        currentSettings = document == null || document.IsNull ? null : document.DeviceModelAdapters;
        if (buffer != null)
        {
            buffer.DisplayChanged += OnDisplayChanged;
            if (buffer.CurrentElement != null)
            {
                currentSettings = buffer.CurrentElement.GetStorage();
            }
        }
    }

    private void OnDisplayChanged()
    {
        BufferElement element = buffer == null ? null : buffer.CurrentElement;
        if (element != null)
        {
            currentSettings = element.GetStorage();
        }
        UpdateProperties();
    }

    private void ShowSettings(CaptureWindow2 settings)
    {
        // Keyed by reference: the same settings object reuses the strings formatted before.
        if (!ReferenceEquals(settings, cachedSettings))
        {
            ISamplingConfig sampling = settings.a().SamplingConfig;
            // The interval in seconds: 20,000 ns becomes 2e-5 s, shown as 20 µs, with a rate of 50
            // kS/s.
            double interval = sampling.CurrentSamplingInterval.ToNanoseconds() * 1e-9;
            // A zero interval gives an empty rate rather than a division by zero.
            cachedResult = new[] { Engineering(interval, "s"), interval > 0 ? Engineering(1 / interval, "S/s") : "", sampling.CurrentNumSamples.ToString(CultureInfo.CurrentCulture) };
            cachedSettings = settings;
        }
        view.SetSampleInterval(cachedResult[0]);
        view.SetSampleRate(cachedResult[1]);
        view.SetNumSamples(cachedResult[2]);
        view.HideResEnhance();
        ShowPorts(settings.a());
    }

    /// <summary>
    /// Each port's inputs that are on (D0-D7 on port 0, D8-D15 on port 1) and its threshold; the box
    /// shows for a unit with ports only.
    /// </summary>
    private void ShowPorts(IDeviceModel model)
    {
        if (portView == null)
        {
            return;
        }
        portView.Visible = model != null && model.NumLogicAnalysers > 0;
        // At most two ports are listed; the loop does not run when the box is hidden, so a null
        // model is never read.
        for (int port = 0; portView.Visible && port < Math.Min(model.NumLogicAnalysers, 2); port++)
        {
            ILogicAnalyserPort settings = model.LogicAnalyser(port);
            string inputs = "Port " + port + ": ";
            if (!settings.Enabled)
            {
                inputs += "off";
            }
            else if (settings.EnabledBits.Count == settings.NumChannelsInPort)
            {
                // All channels on: with 8 per port, port 1 reads D8-D15.
                inputs += "D" + port * settings.NumChannelsInPort + "-D" + ((port + 1) * settings.NumChannelsInPort - 1);
            }
            else
            {
                // Enabled bits are offset by the port's first channel; bits 0 and 3 of port 1 with
                // 8 channels read D8 D11.
                inputs += string.Join(" ", settings.EnabledBits.ConvertAll(bit => "D" + (port * settings.NumChannelsInPort + bit)).ToArray());
            }
            string threshold = settings.IsCustomThresholdSetting ? "custom threshold" : "standard threshold";
            if (port == 0)
            {
                portView.SetPort0Stats(inputs, threshold);
            }
            else
            {
                portView.SetPort1Stats(inputs, threshold);
            }
        }
    }

    private static string Engineering(double value, string unit)
    {
        string[] prefixes = { "p", "n", "µ", "m", "", "k", "M", "G" };
        int index = 4;
        // Scaling down stops at the pico prefix and skips zero, so 0 stays 0 with no prefix.
        while (value != 0 && Math.Abs(value) < 1 && index > 0)
        {
            value *= 1000;
            index--;
        }
        // Scaling up stops at giga, so larger values keep more than three digits.
        while (Math.Abs(value) >= 1000 && index < prefixes.Length - 1)
        {
            value /= 1000;
            index++;
        }
        // Up to three decimals in the current culture; 1234567 with S/s gives 1.235 MS/s.
        return value.ToString("0.###", CultureInfo.CurrentCulture) + " " + prefixes[index] + unit;
    }

    public void Dispose()
    {
        if (!disposed)
        {
            // Passing null unsubscribes from the current buffer and clears the fields.
            AttachDocument(null);
            disposed = true;
        }
    }
}
