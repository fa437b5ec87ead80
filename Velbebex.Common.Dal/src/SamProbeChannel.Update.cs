using System.Collections.Generic;
using Velbebex.Common.Dal.Settings;

public sealed partial class SamProbeChannel
{
    /// <summary>
    /// Takes the SAM probe the device reports as attached (feature 20); listeners hear of a change,
    /// or of every update when forced.
    /// </summary>
    private void UpdateSamProbe(bool force)
    {
        FeatureSet features = parent.GetFeatures();
        IFeatureHandle<SAMProbe> feature = features == null ? null : features.Find(FeatureId.a(20, channelIndex)) as IFeatureHandle<SAMProbe>;
        List<SAMProbe> attached = feature == null ? new List<SAMProbe>() : feature.QueryList(parent);
        bool changed = false;
        lock (parent.Lock)
        {
            if (attached.Count > 0 && attached[0] != currentSAMProbe)
            {
                currentSAMProbe = attached[0];
                changed = true;
            }
        }
        if (changed || force)
        {
            parent.OnProbeChanged(channelIndex);
        }
    }
}
