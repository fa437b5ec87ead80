using System;
using System.Globalization;

/// <summary>
/// ScopePropertiesController's other half: it follows the active document's buffer and shows the
/// sampling of the capture on display (interval, rate, sample count).
/// </summary>
internal partial class ScopePropertiesController
{
    private readonly InterfaceManager documentProvider;
    private AcquisitionContext buffer;
    private CaptureWindow2 currentSettings;
    private CaptureWindow2 cachedSettings;
    private string[] cachedResult;

    public ScopePropertiesController(InterfaceManager documentProvider)
    {
        this.documentProvider = documentProvider;
    }

    /// <summary> The active document may have changed: the view follows it </summary>
    public void DocumentChanged()
    {
        CheckDocumentChanged();
    }

    private void AttachDocument(IDocumentWindow document)
    {
        if (buffer != null)
        {
            buffer.DisplayChanged -= OnDisplayChanged;
        }
        buffer = document == null || document.IsNull ? null : document.CircularBuffer;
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
        if (!ReferenceEquals(settings, cachedSettings))
        {
            ISamplingConfig sampling = settings.a().SamplingConfig;
            double interval = sampling.CurrentSamplingInterval.ToNanoseconds() * 1e-9;
            cachedResult = new[] { Engineering(interval, "s"), interval > 0 ? Engineering(1 / interval, "S/s") : "", sampling.CurrentNumSamples.ToString(CultureInfo.CurrentCulture) };
            cachedSettings = settings;
        }
        view.SetSampleInterval(cachedResult[0]);
        view.SetSampleRate(cachedResult[1]);
        view.SetNumSamples(cachedResult[2]);
        view.HideResEnhance();
    }

    private static string Engineering(double value, string unit)
    {
        string[] prefixes = { "p", "n", "µ", "m", "", "k", "M", "G" };
        int index = 4;
        while (value != 0 && Math.Abs(value) < 1 && index > 0)
        {
            value *= 1000;
            index--;
        }
        while (Math.Abs(value) >= 1000 && index < prefixes.Length - 1)
        {
            value /= 1000;
            index++;
        }
        return value.ToString("0.###", CultureInfo.CurrentCulture) + " " + prefixes[index] + unit;
    }

    public void Dispose()
    {
        if (!disposed)
        {
            AttachDocument(null);
            disposed = true;
        }
    }
}
