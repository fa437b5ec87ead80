/*
 * Answers one capture request by looking up its channel data, optionally pairing it with an
 * alternate x-axis channel's data, signalling the busy handler and passing the result to the
 * callback; the processing cost is a fixed single tick.
 */
using System;

internal partial class CircularBufferProcessor : IProcessingTimed, IDisposable
{
  private readonly AcquisitionContext m_circularBuffer;
  private readonly ChannelSource m_channelDataSource;
  private Action m_busyDataAvailableHandler;

  internal CircularBufferProcessor(AcquisitionContext circularBuffer, ChannelSource channelDataSource)
  {
    m_circularBuffer = circularBuffer;
    m_channelDataSource = channelDataSource;
  }

  /// <summary>
  /// The callback runs even when no data is found. obj stays null if request.a() is null or the
  /// source returns null. With an alternate axis it is also null if the data is not a
  /// ChannelResult, or if the x-axis data or its b() is null.
  /// </summary>
  private static void ProcessRequest(CaptureSignature request, TestResultCallback resultResultCallback, CircularBufferProcessor thisPtr, Channel2 alernateXAxis)
  {
    IBufferIndexSet obj = null;
    if (request.a() != null)
    {
      obj = thisPtr.m_channelDataSource.a(request);
      if (obj != null && alernateXAxis != null)
      {
        if (!(obj is ChannelResult))
          obj = null;
        else
        {
          ChannelResult xAxisData = (ChannelResult)alernateXAxis.GetData(request);
          if (xAxisData == null || xAxisData.b() == null)
            obj = null;
          else
            obj = new ScaledChannelResult(xAxisData, (ChannelResult)obj, alernateXAxis, request.a());
        }
      }
    }

    // The busy handler is signalled before the callback runs, whether or not data was found.
    if (thisPtr.m_busyDataAvailableHandler != null)
      thisPtr.m_busyDataAvailableHandler();

    resultResultCallback(new AcquisitionResult(obj, request));
  }

  #region IProcessingTimed Members
  public uint ProcessingTicks
  {
    get { return 1; }
  }
  #endregion

  #region IDisposable Members
  public void Dispose()
  {
  }
  #endregion
}
