using System;
using Velbebex.Common.Dal;

/// <summary> Receives captured data, keeps statistics on the reading and sample rates and tunes the number of samples to the reading rate </summary>
partial class CaptureRateMonitor : IDataReceiver
{
    private float readingRate;
    private float sampleRate;
    private int TickCount;
    private float readingCount;
    private int sampleCount;
    private ushort _doubleScopeSamples;
    private long lastTick;
    private bool EditFinished;
    private ushort _nextScopeSamples;
    private bool tuningLocked;
    private ushort _aggregateScopeSamples;
    private readonly AcquisitionContext acquisitionContext;

    private DebugInfoHandler<float, float, int> statsChanged;

    /// <summary> Called when new data is received from the device </summary>
    public void ReceiveData(AcquisitionState info, BufferSynchroniser.SyncNode parentFrame)
    {
        // Events without new data are not counted, so they do not lower the measured rates.
        if (!info.HasNewlyCapturedData)
        {
            return;
        }

        //calculate how many samples were generated since the last event 
        int sa = (this.Context.SamplingConfig.UseRapidCapture) ? this.Context.MemoryConfig.MaxElements : 1;
        int currentSampleCount = sa;

        //update statistics
        RefreshStats(currentSampleCount);

        //tune the number of samples to the reading rate
        TuneScopeSamples();

        //update the graphic user interface
        if (this.statsChanged != null)
        {
            // The reported sample count is this event's count, not the averaged rate.
            this.statsChanged(sampleRate, readingRate, currentSampleCount);
        }
    }

    /// <summary> Update the stats values </summary>
    void RefreshStats(int currentSampleCount)
    {
        int sa = System.Environment.TickCount;
        // The int subtraction still gives the right elapsed time after Environment.TickCount wraps
        // to negative, as long as the interval is under about 24.8 days.
        int sb = sa - TickCount;

        readingCount++;
        sampleCount += currentSampleCount;
        // Rates are recomputed only after at least 2000 ms have built up. For example, 30 readings
        // and 30000 samples over 2500 ms give a reading rate of 12 per second and a sample rate of
        // 12000 per second.
        if (sb >= 2000)
        {
            float sc = readingCount * 1000.0f / sb;
            float sd = sampleCount * 1000.0f / sb;
            // reading rate and sample rate have changed
            readingRate = sc;
            sampleRate = sd;
            // reset counters
            readingCount = 0;
            sampleCount = 0;
            // The window restarts from this reading's tick, so each rate covers only the readings
            // since the last update.
            TickCount = sa;
        }
    }

    /// <summary> Restart the tuning from the current number of samples </summary>
    void AdjustRate()
    {
        // ResetDoubleScope must run before the copy below, because it sets _nextScopeSamples and
        // the copy takes the new value.
        ResetDoubleScope(_doubleScopeSamples);
        _doubleScopeSamples = _nextScopeSamples;
        // allow time to settle before beginning to check and tune
        EditFinished = true;
        // This starts the 2 s settle period checked in TuneScopeSamples.
        lastTick = System.DateTime.Now.Ticks;
    }

    bool TwoScopeMode
    {
        get { return (_nextScopeSamples > 1); }
    }

    /// <summary> Adjust the number of samples to the reading rate </summary>
    private void TuneScopeSamples()
    {
        // Tuning is skipped in single-sample mode or when ResetDoubleScope has locked it. A
        // negative reading rate also skips it.
        if (readingRate < 0.0f || tuningLocked || !TwoScopeMode)
        {
            return;
        }

        // DateTime ticks are 100 ns, so 20000000 is 2 s and 10000000 is 1 s in the checks below.
        long curTickCount = DateTime.Now.Ticks;

        // allow time to settle after a restart before tuning
        if (EditFinished && curTickCount - lastTick < 20000000L)
        {
            return;
        }
        EditFinished = false;

        //don't correct more often than once a second
        if (curTickCount - lastTick > 10000000L)
        {
            lastTick = curTickCount;

            //adjust the number of samples to keep the reading rate in range
            if (readingRate < 7.0f)
            {
                _doubleScopeSamples = (ushort)(_doubleScopeSamples * readingRate / 7.0f);
            }
            else if (readingRate > 12.0f)
            {
                _doubleScopeSamples = (ushort)(_doubleScopeSamples * readingRate / 12.0f);
            }
        }

        // After tuning, the count is never left below 2. Scaling down can reach 0 or 1, which
        // would stop two-scope mode.
        if (_doubleScopeSamples <= 1)
        {
            _doubleScopeSamples = 2;
        }
    }

    /// <summary> Reset accumulated scope settings </summary>
    void ResetDoubleScope(ushort numSamples)
    {
        bool sa = (this.Context.TriggerConfig.CurrentMode == Velbebex.Common.Dal.TriggerMode.Block);
        bool sb = (this.Context.TriggerConfig.CurrentMode == Velbebex.Common.Dal.TriggerMode.Window);

        // Window mode forces a single sample, which turns off TwoScopeMode and so locks tuning.
        // Modes other than Block and Window use the aggregate sample count.
        if (sb)
        {
            _nextScopeSamples = 1;
        }
        else if (!sa)
        {
            _nextScopeSamples = _aggregateScopeSamples;
        }
        else
        {
            _nextScopeSamples = numSamples;
        }
        // Tuning stays locked in Block mode even when two-scope mode is on. It is unlocked only
        // for two-scope mode in other modes.
        tuningLocked = !TwoScopeMode || sa;
        // In single-sample mode the current _doubleScopeSamples value is kept unchanged.
        if (TwoScopeMode)
        {
            _doubleScopeSamples = numSamples;
        }
    }
}

/// <summary> A data receiver that stops the capture once data is received </summary>
class StopOnDataReceiver : IDataReceiver
{
    private readonly InterfaceManager interfaceManager;

    /// <summary> constructor </summary>
    public StopOnDataReceiver(InterfaceManager interfaceManager)
    {
        this.interfaceManager = interfaceManager;
    }

    public void ReceiveData(AcquisitionState info, BufferSynchroniser.SyncNode parentFrame)
    {
        // Capture is stopped on the first data event this receiver gets.
        interfaceManager.q(false);
    }
}

/// <summary> An operation that exports the buffers as images, defined by the file name (extension determines type) </summary>
partial class ImageExportOperation : FileOperation
{
    //variables
    private readonly string destinationFolder;
    private readonly string destinationFileType;
    private readonly bool destinationIsFolder;
    private bool isAnimatedImageType;
    private string destinationFile;
    private System.Collections.Generic.List<System.IO.MemoryStream> imageStreams;

    /// <summary> Constructor </summary>
    public ImageExportOperation(string sourceFile, int initialBufferIndex, int numFiles,
        string destinationFolder, string destinationFileType, QuietMode quietMode, IIndexBuffer<int> bufferRange, SavePreference savePreference, bool destinationIsFolder, bool isAnimatedImageType, string viewportName)
    {
        this.sourceFile = sourceFile;
        this.savePreference = savePreference;
        this.numFiles = numFiles;
        this.destinationFolder = destinationFolder;
        this.destinationFileType = destinationFileType;
        this.quietMode = quietMode;
        this.bufferRange = bufferRange;
        this.destinationIsFolder = destinationIsFolder;
        this.isAnimatedImageType = isAnimatedImageType;
        this.viewportName = viewportName;
        this.initialBufferIndex = initialBufferIndex;
    }

    /// <summary> Write a message naming the destination file type and the source file </summary>
    private void WriteFileTypeMessage()
    {
        //get the file type from the destination file name
        string sb = System.IO.Path.GetExtension(destinationFile);
        // Path.GetExtension returns the extension with its leading dot, or an empty string when
        // there is none. The dot is removed so only the type name appears in the message.
        if (sb.StartsWith("."))
        {
            sb = sb.Replace(".", "");
        }

        //write the message to the console
        System.Console.WriteLine();
        string sc = 
            string.Format(Velbebex.GarraRio.Properties.Resources.cX(), sb, sourceFile);
        ConsoleProgress.WriteLine(sc);
    }

    /// <summary> Start the export </summary>
    private OperationStatus StartExport(InterfaceManager interfaceManager)
    {
        //failure to enter name
        if (string.IsNullOrEmpty(sourceFile) || !HandleFileName())
        {
            // An empty source name fails before HandleFileName is called, because || stops at the
            // first true test.
            interfaceManager.r(false);
            return OperationStatus.Failed;
        }

        //start the export
        status = OperationStatus.InProgress;
        // Status is set before the call so the callbacks see InProgress. Either callback can later
        // set it to Failed.
        interfaceManager.lmy(sourceFile);

        return status;
    }

    /// <summary> State shared with the export callbacks </summary>
    private sealed class ExportCallbackState
    {
        public ImageExportOperation exportOwner;
        public InterfaceManager interfaceManager;

        public void CancelExport(bool result)
        {
            // Cancelling and failing both mark the export Failed and stop the capture in the same
            // way.
            exportOwner.status = OperationStatus.Failed;
            interfaceManager.q(false);
        }

        public void FailExport(bool result)
        {
            exportOwner.status = OperationStatus.Failed;
            interfaceManager.q(false);
        }
    }
}

/// <summary> An operation that loads data from a file </summary>
partial class LoadFileOperation : FileOperation
{
    /// <summary> Constructor </summary>
    public LoadFileOperation(string sourceFile, int initialBufferIndex, int numFiles, SavePreference savePreference,
        string viewPortName, IIndexBuffer<int> bufferRange)
    {
        this.sourceFile = sourceFile;
        this.initialBufferIndex = initialBufferIndex;
        this.numFiles = numFiles;
        this.savePreference = savePreference;
        viewportName = viewPortName;
        this.bufferRange = bufferRange;
    }

    /// <summary> Start loading the file </summary>
    private OperationStatus StartLoad(InterfaceManager interfaceManager)
    {
        //failure to enter name
        if (string.IsNullOrEmpty(sourceFile))
        {
            interfaceManager.r(false);
            return OperationStatus.Failed;
        }

        //start loading the file
        status = OperationStatus.InProgress;
        interfaceManager.lmy(sourceFile);

        return status;
    }

    /// <summary> State shared with the load callback </summary>
    private sealed class LoadCallbackState
    {
        public LoadFileOperation loadOwner;
        public InterfaceManager interfaceManager;

        public void CancelLoad()
        {
            // A cancelled load is recorded as Failed, and the capture is stopped.
            loadOwner.status = OperationStatus.Failed;
            interfaceManager.q(false);
        }
    }
}

/// <summary> A row header cell that draws the error icon at a fixed position </summary>
class ErrorIconRowHeaderCell : System.Windows.Forms.DataGridViewRowHeaderCell
{
    /// <summary> The bounds of the error icon </summary>
    protected override System.Drawing.Rectangle GetErrorIconBounds(
        System.Drawing.Graphics graphics, System.Windows.Forms.DataGridViewCellStyle cellStyle, int rowIndex)
    {
        // The icon always takes the same 21 by 18 rectangle at (0, 2), whatever the style or row.
        return (new System.Drawing.Rectangle(0, 2, 21, 18));
    }

    /// <summary> A function to paint the error icon </summary>
    protected override void PaintErrorIcon(
        System.Drawing.Graphics graphics, System.Drawing.Rectangle clipBounds, System.Drawing.Rectangle cellValueBounds, string errorText)
    {
        base.PaintErrorIcon(graphics, clipBounds, cellValueBounds, errorText);
    }

    /// <summary> A function to paint the error icon </summary>
    public void PaintErrorIconBase(
        System.Drawing.Graphics graphics, System.Drawing.Rectangle clipBounds, System.Drawing.Rectangle cellValueBounds, string errorText)
    {
        // This public method lets code outside the cell call the base painting directly.
        base.PaintErrorIcon(graphics, clipBounds, cellValueBounds, errorText);
    }
}
