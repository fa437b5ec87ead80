/*
 * Owns three view parts and forwards graph and window-state changes to them: a SectionController
 * built over the MSO store, a ViewportHost2 built over the serial decoding store, and the
 * MeasurementView passed in. ApplyUpdate binds all three to one GraphView2. Each private Open
 * method pushes the window state to two parts and passes the third as the argument. Disposal
 * follows the usual Dispose/finalizer pattern, and the finalizer path releases nothing.
 */
using Velbebex.Common.Dal.Settings;
using Velbebex.GarraRio.SerialDecoding;
using System;
using System.Windows.Forms;
using Velbebex.GarraRio;

internal class DeviceStateSynchroniser : IDisposable
{
    private readonly ViewportHost2 rgbLedStore;
    private readonly MeasurementView measurements;
    private readonly SectionController digitalSerialIOControl;
    private readonly Control topLevelComponent;

    public Control TopLevelControl()
    {
        return topLevelComponent;
    }

    public DeviceStateSynchroniser(MeasurementView measurements, Control topLevelComponent, ChannelStore serialDecodingStore, MsoStore msoStore)
    {
        this.topLevelComponent = topLevelComponent;
        this.digitalSerialIOControl = new SectionController(msoStore);
        this.rgbLedStore = new ViewportHost2(serialDecodingStore);
        this.measurements = measurements;
    }

    ~DeviceStateSynchroniser()
    {
        Dispose(false);
    }

    /// <summary>
    /// Only an explicit Dispose releases the parts. On the finalizer path (disposing false) other
    /// managed objects may already be finalized, so none is touched. The MeasurementView is
    /// disposed here even though it was passed in, so the caller must not use it afterwards.
    /// </summary>
    private void Dispose(bool disposing)
    {
        if (disposing)
        {
            digitalSerialIOControl.Dispose();
            rgbLedStore.Dispose();
            measurements.Dispose();
        }
    }

    /// <summary>
    /// The three parts are bound in a fixed order: the serial I/O section, then the viewport, then
    /// the measurements layout.
    /// </summary>
    public void ApplyUpdate(GraphView2 graphView)
    {
        digitalSerialIOControl.AttachTo(graphView);
        rgbLedStore.SetContent(graphView);
        measurements.ApplyLayout(graphView);
    }

    private void OpenMeasurements(bool guiDisabled, FormWindowState formWindowState)
    {
        digitalSerialIOControl.ApplyState(guiDisabled, formWindowState, rgbLedStore);
        measurements.ApplyWindowState(guiDisabled, formWindowState, rgbLedStore);
    }

    private void OpenRgbLed(bool guiDisabled, FormWindowState formWindowState)
    {
        rgbLedStore.ApplyWindowState(guiDisabled, formWindowState, digitalSerialIOControl);
        measurements.ApplyWindowState(guiDisabled, formWindowState, digitalSerialIOControl);
    }

    private void OpenSerialIO(bool guiDisabled, FormWindowState formWindowState)
    {
        digitalSerialIOControl.ApplyState(guiDisabled, formWindowState, measurements);
        rgbLedStore.ApplyWindowState(guiDisabled, formWindowState, measurements);
    }

    public void Dispose()
    {
        Dispose(true);
        // Skips the finalizer, since the parts have already been released.
        GC.SuppressFinalize(this);
    }
}
