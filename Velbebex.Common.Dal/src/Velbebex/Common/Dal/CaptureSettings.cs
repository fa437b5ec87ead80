
/*
 * Mutable holder of one capture's options and status: whether to stop after capturing, running and
 * completed flags, samples per block, number of captures and the output buffer. It has no locking,
 * so concurrent users must coordinate access themselves.
 */
namespace Velbebex.Common.Dal;

public class CaptureSettings
{
    private bool stopAfterCapture;
    private bool running;
    private int blockSamples;
    private int captureCount;
    public DataBuffer Output;
    private bool completed;

    /// <summary>
    /// Completed starts false. Running and Output keep their type defaults (false and null) until
    /// something assigns them.
    /// </summary>
    public CaptureSettings(bool stopAfterCapture, int numBlockSamples, int numCaptures)
    {
        this.stopAfterCapture = stopAfterCapture;
        blockSamples = numBlockSamples;
        captureCount = numCaptures;
        completed = false;
    }

    public bool StopAfterCapture
    {
        get
        {
            return stopAfterCapture;
        }
        set
        {
            stopAfterCapture = value;
        }
    }

    public bool Running
    {
        get
        {
            return running;
        }
        set
        {
            running = value;
        }
    }

    public int BlockSamples
    {
        get
        {
            return blockSamples;
        }
        set
        {
            blockSamples = value;
        }
    }

    /// <summary>
    /// Has no setter, so the capture count is fixed once constructed.
    /// </summary>
    public int CaptureCount
    {
        get
        {
            return captureCount;
        }
    }

    public bool Completed
    {
        get
        {
            return completed;
        }
        set
        {
            completed = value;
        }
    }
}
