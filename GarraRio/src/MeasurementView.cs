/*
 * Wraps a WindowHost that it builds from the measurement and channel stores, and holds its pin
 * state and vertical scroll offset. Most members forward to the host. The pin setter tells the
 * host only when the value changes. Setting ScrollOffset also recomputes ScrollRatio from the host
 * height, and AdjustScroll then positions the host from that offset when its splitter is at the
 * top. Dispose releases the host.
 */
using System;
using System.Windows.Forms;

using Velbebex.Common;

internal class MeasurementView : LayoutHost, IDisposable
{
    private readonly WindowHost windowHost;

    private bool isPinned;
    private int scrollOffset;
    /// <summary>
    /// Offset as a fraction of the host height; keeps its previous value while the host height is
    /// zero.
    /// </summary>
    private float scrollRatio;

    // define required access to the pane
    public bool IsPinned
    {
        get
        {
            return isPinned;
        }
        set
        {
            // Setting the same value again does nothing, so the host is not told twice.
            if (isPinned != value)
            {
                isPinned = value;

                // and tell the display control whether it is pinned
                windowHost.SetPinned(isPinned);
            }
        }
    }

    public int ScrollOffset
    {
        get
        {
            return scrollOffset;
        }
        set
        {
            scrollOffset = value;
            // Skipping the ratio at zero height avoids dividing by zero; for example, offset 50 on
            // height 200 gives 0.25.
            if (windowHost.Height != 0)
                scrollRatio = (float)scrollOffset/(float)windowHost.Height;
        }
    }

    public MeasurementGridPresenter ChannelLayout
    {
        get
        {
            return windowHost.ChannelLayout;
        }
    }

    public float ScrollRatio
    {
        get
        {
            return scrollRatio;
        }
    }

    public Control Control
    {
        get
        {
            return windowHost;
        }
    }

    public IMeasurementManager MeasurementManager
    {
        get
        {
            return windowHost.ChannelLayout.GetMeasurementManager();
        }
    }

    public WindowHost GetLayout()
    {
        return windowHost;
    }

    public MeasurementView(
        IMeasurementManager measurementStore,
        ChannelManager viewChannelStore)
    {
        windowHost = new WindowHost(measurementStore, viewChannelStore);

        isPinned = false;
        // Goes through the property so ScrollRatio is also set if the new host already has a
        // nonzero height.
        ScrollOffset = 0;

        // register for notifications
        windowHost.Register(this);
    }

    public void AttachControl(
        Control parent,
        bool fillPane)
    {
        windowHost.AttachControl(parent, fillPane);
    }

    public void ApplyLayout(GraphView2 context)
    {
        windowHost.ApplyLayout(context);
    }

    public void ApplyWindowState(bool displaySettingsExpanded,
        FormWindowState formState, LayoutHost pane)
    {
        windowHost.ApplyWindowState(displaySettingsExpanded, formState, pane);
    }

    public void AdjustScroll()
    {
        // Other splitter positions leave the host untouched. For example, available 500, offset
        // 100 and display 450 give 400 < 450, so top becomes 500 - 450 - margin.
        if (windowHost.SplitterPosition == SplitterPosition.Top)
        {
            // top splitter position: make sure display is visible by moving top down if rqd
            if ((windowHost.AvailableHeight - scrollOffset) < windowHost.DisplayHeight)
                windowHost.SetTop((windowHost.AvailableHeight - windowHost.DisplayHeight) - windowHost.MarginHeight);
            else
                windowHost.SetTop(scrollOffset);
        }
    }

    public void Dispose()
    {
        windowHost.Dispose();
    }
}
