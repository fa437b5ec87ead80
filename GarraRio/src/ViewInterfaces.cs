/*
 * Declares the view contracts that presenters drive: slow sampling display, file date and time
 * stamps, waveform fields, FFT settings, packet binding lists, input settings pages, threshold and
 * condition trigger panels, the advanced trigger window, device model access, and a buffer strip
 * with its renderer. Many setters take ready-made strings or list indices, so formatting and
 * lookup happen outside the views.
 */
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Velbebex.Common.Dal;
using Velbebex.GarraRio.DeviceConfiguration.Adapters.TriggerAdapters;

internal interface ISlowSamplingView
{
    void SetSlowSamplingDisplay(bool enabled);

    void SetSlowSamplingTransition(int transition);

    /// <summary>
    /// One overload takes raw milliseconds-per-division values, and the per-device one takes labels
    /// that are already formatted.
    /// </summary>
    void PopulateSlowSampTransChoices(int[] msPerDivision);

    void PopulateSlowSampTransForCurrentDevice(string[] labels);
}

internal interface IFileStampView
{
    void SetDateStamp(string dateStamp);

    void SetTimeStamp(string timeStamp);

    bool Visible { get; set; }

    void SetSavedFileDeviceId(string variant, string serial);

    void SetAlarmsEnabled(bool alarmsEnabled);
}

internal interface IWaveformView
{
    /// <summary>
    /// Every property here has only a setter, so a presenter can push values to this view but
    /// cannot read them back.
    /// </summary>
    string Amplitude { set; }

    string Frequency { set; }

    string Offset { set; }

    string WaveType { set; }

    bool Visible { set; }
}

internal interface IFftSettingsView
{
    void SetWindowFunction(string window);

    void SetNumBins(string numBins);

    void SetBinWidth(string binWidth);

    void SetTimeGate(string timeGate);

    bool Visible { get; set; }
}

internal interface IPacketBindingList
{
    /// <summary>
    /// RaiseListChanged is write-only, so callers cannot ask whether change notification is
    /// currently on.
    /// </summary>
    bool RaiseListChanged { set; }

    void AddPackets(IBindingList newList);

    void AppendPackets(IBindingList appendList);

    void ResetBindingMessage();

    void ApplyTrigger(int triggeredIndex);

    void ApplyFilter(string propertyName, string[] values);

    /// <summary>
    /// Filters arrive either as one property with its allowed values, or as a dictionary keyed by
    /// string that holds DictionaryEntry values.
    /// </summary>
    void ApplyFilter(Dictionary<string, DictionaryEntry> filters);
}

internal interface IInputSettingsView
{
    IController CreateSourceSettingsPage(int source, string sourceName, bool isInputChannel, IDeviceModelProvider modelProvider);

    IController CreateLogicAnalyserSourceSettingsPage(IDeviceModelProvider modelProvider);

    void SetLogicOperation(SimpleLogicOperation logicOperation);

    void SetAnalogSourceIsTested(int source, bool isUsed);

    bool Enabled { get; set; }

    void ClearTabs();
}

internal interface IThresholdTriggerView
{
    TriggerThresholdPresenter Controller { get; }

    void PopulateDirections(IEnumerable<string> directions);

    void SetThresholdMode(TriggerThresholdMode thresholdMode);

    void SetDirection(int index);

    bool Threshold1Readonly { get; set; }

    bool Threshold2Visible { get; set; }

    bool HysteresisVisible { get; set; }

    /// <summary>
    /// These Has flags are get-only, unlike the Visible and Readonly flags above, which callers can
    /// also set.
    /// </summary>
    bool HasThresholdMode { get; }

    bool HasThreshold2 { get; }

    bool HasHysteresis { get; }

    void BindControls(bool reset);
}

internal interface ITriggerConditionView
{
    void PopulateSources(IEnumerable<string> sources);

    void PopulateDirections(IEnumerable<string> directions);

    void PopulateConditions(IEnumerable<string> choices);

    void SetSource(int sourceIndex);

    void SetDirection(int index);

    void SetSmartView(IPulseWidthHost smartView);

    void SetAdditionalSmartView(PulseWidthController smartView);

    void SetDirectionLabel(string directionLabelText);

    void SetTriggerDiagramAndDescription(TriggerDiagram.Elements.Diagram diagram, string description);

    void SetCondition(int index);

    bool Enabled { get; set; }

    bool PwqTypeVisible { get; set; }

    bool DirectionVisible { get; set; }

    bool Threshold1Readonly { get; set; }

    bool Threshold2Visible { get; set; }

    bool HysteresisVisible { get; set; }

    bool Time1Visible { get; set; }

    bool Time2Visible { get; set; }

    void SuspendControlStateUpdates();

    void ResumeControlStateUpdates();

    void BindControls(bool reset);
}

internal interface IAdvancedTriggerView
{
    void Close();

    void SetTriggerType(int typeIndex);

    void ReplaceSubGui(object gui);

    /// <summary>
    /// Trigger types come as a list, and their images come in a dictionary keyed by the same
    /// AdvancedTriggerType values.
    /// </summary>
    void PopulateAdvTriggerTypes(List<AdvancedTriggerType> triggerTypes, ChannelSettings triggerNames, Dictionary<AdvancedTriggerType, Image> images);

    void SuspendControlStateUpdates();

    void ResumeControlStateUpdates();
}

internal interface IDeviceModelProvider
{
    CaptureWindow2 DeviceModelAdapters { get; }

    void Refresh();
}

internal interface IBufferStrip
{
    /// <summary>
    /// Images are fetched by index at a requested size, and the refresh flag is passed along with
    /// each request.
    /// </summary>
    Image GetImage(int index, Size size, bool refresh);

    int CurrentIndex { get; }

    int NumBuffers { get; }
}

internal interface IStripRenderer
{
    void Render(IBufferStrip strip, int animationOffset, PaintEventArgs args);

    /// <summary>
    /// Maps a mouse event on the strip to a buffer index, using the same strip object that Render
    /// draws.
    /// </summary>
    int GetSelectedIndex(IBufferStrip strip, MouseEventArgs args);

    /// <summary>
    /// Returns an int offset from the previous and new indices and the clip rectangle, the same
    /// type that Render takes as its animation offset.
    /// </summary>
    int GetAnimationOffset(int previousIndex, int newIndex, Rectangle clipRectangle);
}
