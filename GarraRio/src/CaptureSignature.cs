/*
 * Describes one capture by its decimation settings, channel ranges, channel offsets and capture
 * time, and passes the enabled flag and sample count through to captureState. IsSameSignature
 * compares all five parts. Equals uses it after a null, identity and exact-type check, and
 * GetHashCode mixes the same five parts, so equal signatures hash alike.
 */
using System;

internal partial class CaptureSignature
{
    private readonly IDecimationSettings decimationSettings;

    private readonly int[] channelRanges;

    private readonly int[] channelOffsets;

    private readonly DateTime captureTime;

    public IDecimationSettings GetDecimationSettings()
    {
        return decimationSettings;
    }

    public int[] GetChannelRanges()
    {
        return channelRanges;
    }

    public int[] GetChannelOffsets()
    {
        return channelOffsets;
    }

    public bool GetEnabled()
    {
        return captureState.GetEnabled();
    }

    public void SetEnabled(bool value)
    {
        captureState.SetEnabled(value);
    }

    public DateTime GetCaptureTime()
    {
        return captureTime;
    }

    public uint GetSampleCount()
    {
        return captureState.GetSampleCount();
    }

    public bool IsSameSignature(CaptureSignature other)
    {
        if (object.ReferenceEquals(null, other))
        {
            return false;
        }
        if (object.ReferenceEquals(this, other))
        {
            return true;
        }
        // object.Equals on two arrays uses reference equality, so signatures match only when they
        // share the same array instances, not just equal contents.
        if (object.Equals(other.decimationSettings, decimationSettings) && object.Equals(other.channelRanges, channelRanges) 
            && object.Equals(other.channelOffsets, channelOffsets))
        {
            if (other.captureTime.Equals(captureTime))
            {
                return object.Equals(other.captureState, captureState);
            }
        }
        return false;
    }

    public override bool Equals(object obj)
    {
        if (object.ReferenceEquals(null, obj))
        {
            return false;
        }
        if (object.ReferenceEquals(this, obj))
        {
            return true;
        }
        // The type must match exactly, so an instance of a derived type never equals a
        // CaptureSignature.
        if (obj.GetType() != typeof(CaptureSignature))
        {
            return false;
        }
        return this.IsSameSignature((CaptureSignature)obj);
    }

    public override int GetHashCode()
    {
        // Each step multiplies by 397 and XORs in the next part. Null parts add 0, and the arrays
        // hash by reference, as in the equality check.
        int hashCode = (decimationSettings != null ? decimationSettings.GetHashCode() : 0);
        hashCode = (hashCode * 397) ^ (channelRanges != null ? channelRanges.GetHashCode() : 0);
        hashCode = (hashCode * 397) ^ (channelOffsets != null ? channelOffsets.GetHashCode() : 0);
        hashCode = (hashCode * 397) ^ captureTime.GetHashCode();
        return (hashCode * 397) ^ (captureState != null ? captureState.GetHashCode() : 0);
    }
}
