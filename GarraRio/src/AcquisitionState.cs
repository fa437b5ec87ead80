/*
 * Holds an immutable snapshot of one acquisition update, built by DataDispatcher and handed to
 * each data receiver. The constructor fixes the capture window, timestamp and flags for view,
 * captured, progressive and loaded data, plus a running flag. Only IsSpectralEnabled is computed
 * on each call.
 */
using System;
using System.Windows.Forms;
using Velbebex.GarraRio.Properties;
using Velbebex.GarraRio.Gui;

internal class AcquisitionState {
    private readonly CaptureWindow2 deviceModel;
    private readonly DateTime timeStamp;
    private readonly bool isProgressive;
    private readonly bool newViewData;
    private readonly bool newlyCapturedData;
    private readonly bool running;
    private readonly bool newProgressive;
    private readonly bool loaded;

    public AcquisitionState(
        CaptureWindow2 deviceModelAdapters,
        DateTime timeStamp,
        bool isProgressive,
        bool newViewData,
        bool newlyCapturedData,
        bool running,
        bool newProgressive,
        bool loaded) {
        this.deviceModel = deviceModelAdapters;
        this.timeStamp = timeStamp;
        this.isProgressive = isProgressive;
        this.newViewData = newViewData;
        this.newlyCapturedData = newlyCapturedData;
        this.running = running;
        this.newProgressive = newProgressive;
        this.loaded = loaded;
    }

    public bool NewProgressive {
        get { return newProgressive; }
    }

    public bool IsRunning {
        get { return running; }
    }

    public CaptureWindow2 DeviceModel {
        get { return deviceModel; }
    }

    public bool IsProgressive {
        get { return isProgressive; }
    }

    public DateTime TimeStamp {
        get { return timeStamp; }
    }

    public bool HasNewViewData {
        get { return newViewData; }
    }

    public bool HasNewlyCapturedData {
        get { return newlyCapturedData; }
    }

    /// <summary>
    /// Asks the stored capture window for its type on each call, so the answer follows that
    /// window's current type rather than the moment the snapshot was taken.
    /// </summary>
    public bool IsSpectralEnabled {
        get { return deviceModel.GetWindowType() == CaptureWindowType.Spectrum; }
    }

    public bool IsLoaded {
        get { return loaded; }
    }
}
