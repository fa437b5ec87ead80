using System;
using System.Drawing;

/// <summary>
/// Where each handle type sits on the threshold line, how a drag moves it, and the plot area that
/// bounds it.
/// </summary>
internal partial class ThresholdStrategy
{
    private float _lastPosition;

    public PointF GetHandlePosition(ThresholdLine line)
    {
        switch (_type)
        {
            case ThresholdType.Threshold:
                return line.GetUpperPosition();
            case ThresholdType.LowerThreshold:
                return line.GetLowerPosition();
            case ThresholdType.RisingHysteresis:
                return line.GetRisingPosition();
            default:
                return line.GetFallingPosition();
        }
    }

    public void ApplyDrag(float height, ThresholdLine line, IGraphHost host, AxisFinder axisFinder)
    {
        switch (_type)
        {
            case ThresholdType.Threshold:
                line.SetDeltaRising(height);
                break;
            case ThresholdType.LowerThreshold:
                line.SetDeltaFalling(height);
                break;
            case ThresholdType.RisingHysteresis:
                line.SetLowerDeltaRising(height);
                break;
            default:
                line.SetLowerDeltaFalling(height);
                break;
        }
    }

    /// <summary>
    /// The position is kept for GetClampedLevel.
    /// </summary>
    public bool IsOutOfRange(PointF position, IGraphHost host)
    {
        _lastPosition = position.Y;
        return position.Y < host.InnerArea.Top || position.Y > host.InnerArea.Bottom;
    }

    /// <summary>
    /// The plot edge nearest the position last checked by IsOutOfRange.
    /// </summary>
    public float GetClampedLevel(IGraphHost host)
    {
        return Math.Min(Math.Max(_lastPosition, host.InnerArea.Top), host.InnerArea.Bottom);
    }

    public float ClampTo(float position, IGraphHost host, AxisFinder axisFinder)
    {
        return Math.Min(Math.Max(position, host.InnerArea.Top), host.InnerArea.Bottom);
    }

    public float ClampToPixel(float position, IGraphHost host, AxisFinder axisFinder)
    {
        return (float)Math.Round(ClampTo(position, host, axisFinder));
    }
}
