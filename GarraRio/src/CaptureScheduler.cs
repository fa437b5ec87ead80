/*
 * Runs capture passes for a set of trigger peak results and then reconciles the peak markers
 * across them. Go stores a Copy of the capture window's state in captureState and calls
 * PrepareCapture and PrepareTrigs. If any entry of trigs is still incomplete, it resets that
 * entry's markers and starts a capture with CaptureCompleteCB as the callback. The alignment
 * methods decide, per channel, which markers stay enabled by checking that neighbouring trigs
 * report a peak at a matching position. LeastOf then merges the enabled markers, and results go
 * out through the ComputeComplete event.
 */
#region Using Directives

using System.Collections.Generic;

#endregion

internal partial class CaptureScheduler : IJob
{
    private readonly CaptureWindow2 captureWindow;
    private readonly TriggerSuspender triggerSuspender;
    private readonly object syncRoot;
    private PeakResults[] trigs;

    /// <summary>
    /// AnyChannelsStillToCalc runs last and starts no capture when trigs is null or every entry
    /// reports complete.
    /// </summary>
    public void Go()
    {
        GetData();
        PrepareCapture();
        PrepareTrigs();
        AnyChannelsStillToCalc();
    }
    void GetData()
    {
        captureState = captureWindow.GetCaptureState().Copy();
    }
    /// <summary>
    /// The comparison is strict, so 10 itself returns false.
    /// </summary>
    static bool someTest(float val)
    {
        return val < 10;
    }
    /// <summary>
    /// Returns the first entry, in array order, whose GetIsComplete is false, or null when trigs is
    /// null or every entry is complete.
    /// </summary>
    private PeakResults GetNextUnComputedTrig()
    {
        PeakResults ret = null;
        if (trigs != null)
        {
            foreach (var t in trigs)
            {
                if (!t.GetIsComplete())
                {
                    ret = t;
                    break;
                }
            }
        }
        return ret;
    }

    /// <summary>
    /// This checks GetIsReady rather than GetIsComplete and has no null check, so trigs must be set
    /// before the call; an empty array yields true.
    /// </summary>
    private bool TrigsComputed()
    {
        bool allComputed = true;
        foreach (var t in trigs)
        {
            if (!t.GetIsReady())
            {
                allComputed = false;
                break;
            }
        }
        return allComputed;
    }

    /// <summary>
    /// Each trig except the last is checked against its successors. The last has no successors, so
    /// every one of its markers with a positive position is enabled. At least one entry is
    /// required, because the last index is read directly.
    /// </summary>
    private void ProcessNextTrigLvl(int fromChannel)
    {
        for (int c = 0; c < trigs.Length - 1; c++)
        {
            AlignCollapsingMarkers(trigs, c, fromChannel);
        }
        AlignFinalCollapsingMarkers(trigs[trigs.Length - 1], fromChannel);
    }

    private static void AlignFinalCollapsingMarkers(PeakResults withJr,
                                                    int whichSet)
    {
        foreach (var m in withJr.GetChannelPeaks(whichSet))
        {
            if (m.Pos > 0)
            {
                m.Enabled = true;
            }
        }
    }

    /// <summary>
    /// A senior marker stays enabled only if its position is above zero and each of the next one or
    /// two trigs (fewer at the end of the array) has a marker within that junior trig's tolerance
    /// of it. For example, with a senior marker at 100 and a junior tolerance of 5, a junior marker
    /// at 97 covers 92 to 102, so it agrees. If a junior has no match, the check stops and the
    /// marker is disabled.
    /// </summary>
    private static void AlignCollapsingMarkers(PeakResults[] thisTrig, int thisOne, int rememberThis)
    {
        PeakResults senior = thisTrig[thisOne];
        FrequencyPeak[] seniorMarkers = senior.GetChannelPeaks(rememberThis);
        foreach (var marker in seniorMarkers)
        {
            bool agreed = false;
            for (int c = thisOne + 1; c < thisTrig.Length && c - thisOne <= 2; c++)
            {
                PeakResults thead = thisTrig[c];
                FrequencyPeak[] juniorMarkers = thead.GetChannelPeaks(rememberThis);
                bool eagreed = false;
                foreach (var eMarker in juniorMarkers)
                {
                    // A junior marker beyond the senior position plus the senior's own tolerance
                    // ends the scan, so later junior markers are never compared.
                    if (eMarker.Pos > marker.Pos + senior.Condition.Tolerance)
                    {
                        break;
                    }
                    if (marker.Pos >= (eMarker.Pos - thead.Threshs.Tolerance) &&
                        marker.Pos <= (eMarker.Pos + thead.Threshs.Tolerance) &&
                        marker.Pos > 0)
                    {
                        eagreed = true;
                        break;
                    }
                }
                // Only the latest junior's result is kept, and the loop breaks on the first
                // disagreement, so agreed ends true only when every compared junior matched.
                agreed = eagreed;
                if (!agreed)
                {
                    break;
                }
            }
            marker.Enabled = agreed;
        }
    }

    /// <summary>
    /// Returns the channel's first marker only when it sits at position zero, a position the
    /// alignment methods never enable; otherwise it returns null.
    /// </summary>
    private static FrequencyPeak FindBase(PeakResults triggerCopy, int id)
    {
        FrequencyPeak ret = null;
        FrequencyPeak[] markerSet = triggerCopy.GetChannelPeaks(id);
        if (markerSet.Length > 0 && markerSet[0].Pos == 0)
        {
            ret = markerSet[0];
        }
        return ret;
    }

    /// <summary>
    /// Collects the enabled markers from all trigs, skipping any that lies within its owning trig's
    /// tolerance of a marker already collected. It returns the collected marker with the greatest
    /// position, or null when none is enabled. For example, with a tolerance of 3 and enabled
    /// markers at 50, 52 and 80, 52 merges into 50 and the result is the marker at 80.
    /// </summary>
    private FrequencyPeak LeastOf(int id)
    {
        System.Collections.Generic.List<FrequencyPeak> possibles = new System.Collections.Generic.List<FrequencyPeak>();
        foreach (var trig in trigs)
        {
            foreach (var m in trig.GetChannelPeaks(id))
            {
                if (m.Enabled)
                {
                    bool alreadyIncluded = false;
                    foreach (var possible in possibles)
                    {
                        if (possible.Pos >= (m.Pos - trig.Threshs.Tolerance) &&
                            possible.Pos <= (m.Pos + trig.Threshs.Tolerance))
                        {
                            alreadyIncluded = true;
                            break;
                        }
                    }
                    if (!alreadyIncluded)
                    {
                        possibles.Add(m);
                    }
                }
            }
        }
        FrequencyPeak returnTrig = null;
        if (possibles.Count > 0)
        {
            returnTrig = possibles[0];
            foreach (var poss in possibles)
            {
                // The comparison is strict, so when two markers share the largest position the
                // earlier one is kept.
                if (poss.Pos > returnTrig.Pos)
                {
                    returnTrig = poss;
                }
            }
        }
        return returnTrig;
    }
    /// <summary>
    /// Zeroes onWithTrig before handing CaptureCompleteCB to the copied capture state.
    /// </summary>
    private void WindUp()
    {
        onWithTrig = 0;
        captureState.BeginCapture(CaptureCompleteCB);
    }
    private void AnyChannelsStillToCalc()
    {
        PeakResults markersNeedToBeEvaluatedFor = GetNextUnComputedTrig();
        if (markersNeedToBeEvaluatedFor != null)
        {
            ResetMarkers(markersNeedToBeEvaluatedFor);
            WindUp();
        }
    }
    public event TypedEventHandler<IJob, bool> ComputeComplete;
    /// <summary>
    /// Raises ComputeComplete only when it has subscribers, with this scheduler as the sender.
    /// </summary>
    private void OnComputeComplete(bool success)
    {
        if (ComputeComplete != null)
        {
            ComputeComplete(this, success);
        }
    }
}
