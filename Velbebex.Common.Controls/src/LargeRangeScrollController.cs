/*
 * Maps a 64-bit ulong position onto an IScrollable whose integer range runs from 0 to m_ScrollMax.
 * Bar scroll events step the value by the small or large step, clamped to 0 and the maximum, or
 * convert the dragged thumb position back. The bar is then told the position derived from the
 * 64-bit value. AttachScrollBar must run before SetValue or SetViewportRatio, because both use the
 * bar.
 */
using System;
using System.Windows.Forms;

public class LargeRangeScrollController
{
    #region Data

    private ulong m_Value;
    private ulong m_LargeStep;
    private ulong m_SmallStep;
    private IScrollable m_AssociatedScrollBar;
    private EventHandler m_ValueChanged;
    private EventHandler m_RangeChanged;
    /// <summary>
    /// Top of the bar's integer range. The 64-bit range is divided into this many equal buckets.
    /// </summary>
    private int m_ScrollMax = 32767;
    private ulong m_MaximumValue = ulong.MaxValue;

    #endregion

    #region Events

    public void AddValueChanged(EventHandler handler)
    {
        m_ValueChanged += handler;
    }

    public void RemoveValueChanged(EventHandler handler)
    {
        m_ValueChanged -= handler;
    }

    public void AddRangeChanged(EventHandler handler)
    {
        m_RangeChanged += handler;
    }

    public void RemoveRangeChanged(EventHandler handler)
    {
        m_RangeChanged -= handler;
    }

    #endregion

    #region Properties

    public ulong GetValue()
    {
        return m_Value;
    }

    public void SetValue(ulong value)
    {
        // ValueChanged is raised when the value changes, and also when the bar has drifted from
        // the stored value so the bar gets resynchronised.
        bool changed = (m_Value != value);

        m_Value = value;

        int scrollBarValue = NormalizedValue;

        if ((m_AssociatedScrollBar.Value != scrollBarValue) || changed)
        {
            m_AssociatedScrollBar.Value = scrollBarValue;
            OnValueChanged();
        }
    }

    public ulong GetMaximumValue()
    {
        return m_MaximumValue;
    }

    public ulong GetLargeStep()
    {
        return m_LargeStep;
    }

    public void SetLargeStep(ulong value)
    {
        m_LargeStep = value;
    }

    public ulong GetSmallStep()
    {
        return m_SmallStep;
    }

    public void SetSmallStep(ulong value)
    {
        m_SmallStep = value;
    }

    #endregion

    #region Private

    private void OnScroll(object sender, ScrollEventArgs e)
    {
        switch (e.Type)
        {
            case ScrollEventType.LargeIncrement:
                OnAdd(m_LargeStep);
                break;

            case ScrollEventType.LargeDecrement:
                OnSubtract(m_LargeStep);
                break;

            case ScrollEventType.SmallIncrement:
                OnAdd(m_SmallStep);
                break;

            case ScrollEventType.SmallDecrement:
                OnSubtract(m_SmallStep);
                break;

            case ScrollEventType.ThumbTrack:
                // Only ThumbTrack uses the bar's own position. Other event types such as First,
                // Last or EndScroll leave the value alone.
                SetValue(denormalizeValue(e.NewValue));
                break;
        }

        // Overwrites the bar's proposed position, so the bar always shows the position derived
        // from the 64-bit value.
        e.NewValue = NormalizedValue;
    }

    private void OnAdd(ulong stepSize)
    {
        // Compared as value > max − step so value + step is never computed where it could
        // overflow. Example: max 100, step 30, value 80 gives 80 > 70, so the value is clamped to
        // 100.
        if (m_Value > m_MaximumValue - stepSize)
        {
            SetValue(m_MaximumValue);
        }
        else
        {
            SetValue(GetValue() + stepSize);
        }
    }

    private void OnSubtract(ulong stepSize)
    {
        // Clamps at 0 instead of letting the unsigned subtraction wrap around.
        if (m_Value < stepSize)
        {
            SetValue(0);
        }
        else
        {
            SetValue(GetValue() - stepSize);
        }
    }

    private int NormalizedValue
    {
        get
        {
            ulong reducedMaxValue = (ulong)m_ScrollMax;
            // Divides by the bucket size using integer division. Example: max 65534 gives a bucket
            // of 2, so value 1001 maps to bar position 500.
            return (int)(m_Value / (m_MaximumValue / reducedMaxValue));
        }
    }

    private ulong denormalizeValue(int normalVal)
    {
        int reducedMaxValue = m_ScrollMax;

        // The top bar position maps exactly to the maximum, because truncation can leave bucket ×
        // m_ScrollMax short. Example: max 65535 gives a bucket of 2, and 32767 × 2 = 65534 would
        // miss the last value.
        if (normalVal == reducedMaxValue)
        {
            return m_MaximumValue;
        }

        return (ulong)normalVal * (m_MaximumValue / (ulong)reducedMaxValue);
    }

    private void OnValueChanged()
    {
        if (m_ValueChanged != null)
        {
            m_ValueChanged(this, EventArgs.Empty);
        }
    }

    #endregion

    #region Public

    public void SetViewportRatio(double fraction)
    {
        // The fraction divides the whole range. Example: fraction 4 gives a bar LargeChange of
        // 8191 (at least 1), a large step of a quarter of the maximum, and a small step of a tenth
        // of that.
        m_AssociatedScrollBar.LargeChange = (int)Math.Max(m_ScrollMax / fraction, 1);
        m_LargeStep = (ulong)(m_MaximumValue / fraction);
        m_SmallStep = m_LargeStep / 10;
    }

    public void AttachScrollBar(IScrollable scrollBar)
    {
        m_AssociatedScrollBar = scrollBar;

        // The bar's range and single-unit small change are fixed here. The OnScroll handler stays
        // attached for the life of the bar.
        scrollBar.Maximum = m_ScrollMax;
        scrollBar.SmallChange = 1;

        scrollBar.AddScrollEventHandler(OnScroll);
    }

    #endregion
}
