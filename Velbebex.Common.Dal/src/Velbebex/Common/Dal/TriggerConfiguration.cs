namespace Velbebex.Common.Dal {

    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Collections.ObjectModel;
    using Velbebex.Common.Dal.Settings;

    /// <summary>
    /// Trigger class representing the user-configurable data for oscilloscope triggering.
    /// </summary>
    public partial class TriggerConfiguration : ITriggerConfig, ITriggerSetter
    {
        private const int LogicAnalyserSourceIndex = 32;
        private const int SourceFeature = 21;
        private const int ModeFeature = 25;
        private const int PreTriggerFeature = 26;
        private const int TimeDelayEnabledFeature = 27;
        private const int ThresholdModeFeature = 35;
        private const int HysteresisFeature = 38;
        private const int ThresholdDirectionFeature = 40;
        private const int PulseSourceFeature = 42;
        private const int PulseEnabledFeature = 45;
        private const int PulseTypeFeature = 46;
        private const int PulseThresholdDirectionFeature = 47;
        private const int LogicAnalyserTriggerEnableFeature = 81;
        private const int LogicAnalyserDirectionFeature = 82;

        private readonly IDeviceModel m_parent;
        private TriggerMode am_Mode;
        private bool m_LATriggerEnabled;
        private TriggerSource am_Source;
        private float am_PretriggerPercentage;
        private bool am_TimeDelayEnabled;
        private ReadOnlyCollection<int> am_SourceChannels;
        private ReadOnlyCollection<int> am_LogicAnalyserSourceChannels;
        private ChannelTrigger[] am_Props;
        private LogicAnalyserTrigger[] am_LogicAnalyserProps;
        private PulseTriggerState m_pulseQualifierProps;
        private ReadOnlyCollection<TriggerChannel> am_UsedSources;
        private bool am_UsedSourcesValid;
        private int am_NumRapidBlocks;
        private bool am_Ets = true;
        private bool am_Single = true;
        private bool am_Rapid = true;

        /// <summary>
        /// Determines whether a given threshold direction is an edge direction, as opposed to 
        /// a state direction.
        /// </summary>
        /// <param name="direction">Threshold direction to test.</param>
        /// <returns>Boolean indicating whether the threshold direction indicates an edge. </returns>
        public static bool IsEdgeDirection(TriggerThresholdDirection direction)
        {
            // Every direction must be classed here. An undefined or newly added direction throws
            // rather than being guessed.
            switch (direction)
            {
                case TriggerThresholdDirection.Rising:
                case TriggerThresholdDirection.Falling:
                case TriggerThresholdDirection.RisingOrFalling:
                case TriggerThresholdDirection.PositiveRunt:
                case TriggerThresholdDirection.NegativeRunt:
                    return true;
                case TriggerThresholdDirection.Above:
                case TriggerThresholdDirection.Below:
                    return false;
                default:
                    throw new ArgumentOutOfRangeException("direction");
            }
        }

        /// <summary>
        /// Determines whether a given logic analyser direction is an edge direction, as opposed to 
        /// a state direction.
        /// </summary>
        /// <param name="direction">Direction to test.</param>
        /// <returns>Boolean indicating whether the direction indicates an edge. </returns>
        public static bool IsLogicAnalyserEdgeDirection(LogicAnalyserTriggerDirection direction)
        {
            // Unknown logic analyser directions throw, so new directions must be added to one of
            // the two groups.
            switch (direction)
            {
                case LogicAnalyserTriggerDirection.Rising:
                case LogicAnalyserTriggerDirection.Falling:
                case LogicAnalyserTriggerDirection.RisingOrFalling:
                    return true;
                case LogicAnalyserTriggerDirection.DontCare:
                case LogicAnalyserTriggerDirection.Low:
                case LogicAnalyserTriggerDirection.High:
                    return false; 
                default:
                    throw new ArgumentOutOfRangeException("direction");
            }
        }

        /// <summary>
        /// Constructor for TriggerConfiguration.
        /// </summary>
        /// <param name="parent">The device that owns these trigger settings.</param>
        public TriggerConfiguration(IDeviceModel parent)
        {
            m_parent = parent;
            // The initial state is loaded under the device lock, so no report can arrive half way
            // through loading.
            lock (m_parent.Lock)
            {
                e();
                f();
            }
        }

        /// <summary>
        /// Copies the trigger settings of another instance and assigns a new parent.
        /// </summary>
        /// <param name="copyFrom">Trigger settings to copy.</param>
        /// <param name="newParent">The device that owns the copy.</param>
        private TriggerConfiguration(TriggerConfiguration copyFrom, IDeviceModel newParent)
        {
            m_parent = newParent;
            // A copy with no parent locks a private object, so copying never waits on a device
            // lock that does not exist.
            object syncRoot = m_parent != null ? m_parent.Lock : new object();
            lock (syncRoot)
            {
                am_Mode = copyFrom.am_Mode;
                m_LATriggerEnabled = copyFrom.m_LATriggerEnabled;
                am_Source = copyFrom.am_Source;
                am_PretriggerPercentage = copyFrom.am_PretriggerPercentage;
                am_TimeDelayEnabled = copyFrom.am_TimeDelayEnabled;
                aqx = copyFrom.aqx;
                aqy = copyFrom.aqy;
                am_NumRapidBlocks = copyFrom.am_NumRapidBlocks;

                if (copyFrom.am_Props != null)
                {
                    // Channel triggers are copied one by one for the new parent. Null slots stay
                    // null.
                    am_Props = new ChannelTrigger[copyFrom.am_Props.Length];
                    for (int i = 0; i < am_Props.Length; i++)
                    {
                        if (copyFrom.am_Props[i] != null)
                            am_Props[i] = copyFrom.am_Props[i].CloneFor(newParent);
                    }
                }

                if (copyFrom.am_LogicAnalyserProps != null)
                {
                    // Logic analyser triggers are copied one by one for the new parent, so the
                    // copy does not share them with the source.
                    am_LogicAnalyserProps = new LogicAnalyserTrigger[copyFrom.am_LogicAnalyserProps.Length];
                    for (int i = 0; i < am_LogicAnalyserProps.Length; i++)
                    {
                        LogicAnalyserTrigger x = copyFrom.am_LogicAnalyserProps[i];
                        am_LogicAnalyserProps[i] = new LogicAnalyserTrigger(newParent, x.Source, x.UsedInCurrentTrigger);
                        ((IDirectionSetter)am_LogicAnalyserProps[i]).SetDirection(x.Direction);
                    }
                }

                // A source with no pulse qualifier leaves the copy without one too, and
                // HasPulseQualifier is then false.
                if (copyFrom.m_pulseQualifierProps != null)
                    m_pulseQualifierProps = copyFrom.m_pulseQualifierProps.Copy();

                // The channel index lists are rebuilt as new arrays, so the copy does not share
                // list storage with the source.
                am_SourceChannels = new ReadOnlyCollection<int>(new List<int>(copyFrom.am_SourceChannels).ToArray());
                am_LogicAnalyserSourceChannels = new ReadOnlyCollection<int>(new List<int>(copyFrom.am_LogicAnalyserSourceChannels).ToArray());
            }
        }

        /// <summary>
        /// Stores a new trigger source and invalidates the used sources.
        /// </summary>
        /// <param name="source">The new trigger source.</param>
        /// <returns>boolean indicating whether or not the source changed.</returns>
        private bool SetSource(TriggerSource source)
        {
            bool changed = false;
            // The lock is taken only when the value differs. An unchanged source leaves the table
            // marked valid.
            if (am_Source != source)
            {
                lock (m_parent.Lock)
                {
                    am_Source = source;
                    am_UsedSourcesValid = false;
                    changed = true;
                }
            }
            return changed;
        }

        /// <summary>
        /// Rebuilds the look up table and the used sources of the trigger source when they are out of date.
        /// </summary>
        private void GetUsedSourcesAndRulesLut()
        {
            // The table is rebuilt when marked stale, when it is missing or empty, or when its row
            // width no longer matches the channel count. The last case covers a device whose
            // channel count changed while the source stayed the same.
            if (!am_UsedSourcesValid || are == null || are.Length == 0 || are[0].Length != NumSources)
            {
                lock (m_parent.Lock)
                {
                    // The table and the used-source list are rebuilt together under the device
                    // lock, so readers never see one updated without the other.
                    are = SourceResolver.bnn(am_Source, m_parent);
                    List<TriggerChannel> used = new List<TriggerChannel>(SourceResolver.a(am_Source, m_parent));
                    am_UsedSources = new ReadOnlyCollection<TriggerChannel>(used);
                    am_UsedSourcesValid = true;
                }
            }
        }

        /// <summary>
        /// Stores a new pulse width qualifier source and invalidates its look up table.
        /// </summary>
        /// <param name="source">The new pulse source.</param>
        /// <returns>boolean indicating whether or not the source changed.</returns>
        private bool SetPulseSource(TriggerSource source)
        {
            bool changed = false;
            // This runs without a lock of its own. The ITriggerSetter caller takes the device lock
            // around it.
            if (m_pulseQualifierProps.pulseSource != source)
            {
                m_pulseQualifierProps.pulseSource = source;
                m_pulseQualifierProps.lutValid = false;
                changed = true;
            }
            return changed;
        }

        /// <summary>
        /// Rebuilds the look up table and the used sources of the pulse source when they are out of date.
        /// </summary>
        private void GetUsedPulseSourcesAndRulesLut()
        {
            // As with the main source, the pulse table is also rebuilt when its length no longer
            // matches the number of pulse source channels, even if it is still marked valid.
            if (!m_pulseQualifierProps.lutValid || m_pulseQualifierProps.asf == null || m_pulseQualifierProps.asf.Length != PulseSourceChannels.Length)
            {
                m_pulseQualifierProps.asf = SourceResolver.bnn(m_pulseQualifierProps.pulseSource, m_parent);
                m_pulseQualifierProps.usedSources = new List<TriggerChannel>(SourceResolver.a(m_pulseQualifierProps.pulseSource, m_parent)).ToArray();
                m_pulseQualifierProps.lutValid = true;
            }
        }

        /// <summary>
        /// Gets the number of threshold levels used by a threshold mode.
        /// </summary>
        /// <param name="mode">The threshold mode.</param>
        /// <returns>Two for a window, otherwise one.</returns>
        private static int GetThresholdLevelCount(TriggerThresholdMode mode)
        {
            // Any mode other than the default counts as two levels. Adding a new non-default mode
            // would therefore also report two levels.
            if (mode != default(TriggerThresholdMode))
                return 2;
            return 1;
        }

        /// <summary>
        /// Applies the channel trigger settings of a source onto one of this object's channels.
        /// </summary>
        private void CopyChannelTrigger(TriggerConfiguration source, int sourceIndex, int targetIndex)
        {
            // The target channel applies the source channel's settings, and the indexes may
            // differ. This is how settings follow a channel whose position moved.
            am_Props[targetIndex].a(source.am_Props[sourceIndex]);
        }

        /// <summary>
        /// Applies the logic analyser trigger settings of a source onto one of this object's inputs.
        /// </summary>
        private void CopyLogicAnalyserTrigger(TriggerConfiguration source, int index)
        {
            // Source and target use the same index, so the source must have at least index + 1
            // inputs.
            am_LogicAnalyserProps[index].CopyFrom(source.am_LogicAnalyserProps[index]);
        }

        /// <summary>
        /// Reloads the settings from the connected device and restores the previous settings
        /// onto the channels that match them.
        /// </summary>
        private void OnDeviceChanged()
        {
            // A disconnected device keeps its current settings. Nothing is reloaded or restored.
            if (!m_parent.IsConnected)
                return;

            bmh();
            b();
            // The snapshot must be taken before the reload below, because the reload overwrites
            // every field with what the reconnected instrument reports. Cloning with a null parent
            // gives the snapshot its own lock object, so it is not tied to the device.
            TriggerConfiguration previous = (TriggerConfiguration)Clone(null);
            e();
            f();

            // each channel takes the settings of the next old channel of the same type
            ChannelTrigger[] previousProps = previous.am_Props;
            Dictionary<TriggerChannelType, int> nextIndexByType = new Dictionary<TriggerChannelType, int>();
            // Channels are paired by type and in order, not by index. Each type keeps its own
            // cursor into the old array, so an old channel is reused at most once. Example: old
            // [Input, Input, Aux] and new [Input, Aux] pair new 0 with old 0 and new 1 with old 2.
            // Old 1 is left unused.
            for (int i = 0; i < am_Props.Length; i++)
            {
                TriggerChannelType type = am_Props[i].ChannelType;
                if (!nextIndexByType.ContainsKey(type))
                    nextIndexByType[type] = 0;

                int match = -1;
                // The search starts after the last old channel of this type that was taken. This
                // keeps the pairing in order and stops two new channels sharing one old one.
                for (int j = nextIndexByType[type]; j < previousProps.Length; j++)
                {
                    if (previousProps[j].ChannelType == type)
                    {
                        match = j;
                        break;
                    }
                }

                if (match > -1)
                {
                    CopyChannelTrigger(previous, match, i);
                    nextIndexByType[type] = match + 1;
                }
                else
                {
                    // A channel with no old counterpart of its type is copied onto itself. It
                    // keeps the values just loaded from the instrument but still goes through the
                    // same copy path as matched channels.
                    CopyChannelTrigger(this, i, i);
                }
            }

            // Logic analyser inputs are paired by position alone. Inputs beyond the old count keep
            // their freshly loaded settings through a self-copy.
            for (int i = 0; i < am_LogicAnalyserProps.Length; i++)
            {
                if (previous.am_LogicAnalyserProps != null && i < previous.am_LogicAnalyserProps.Length)
                    CopyLogicAnalyserTrigger(previous, i);
                else
                    CopyLogicAnalyserTrigger(this, i);
            }

            // A disabled old source stays disabled (-1) on the new device.
            TriggerSource oldSource = previous.am_Source;
            TriggerSource newSource;
            if (oldSource.IsEnabled)
            {
                if (oldSource.IsSingleChannel)
                {
                    // The logic analyser pseudo-index (32) is not a position in the channel array.
                    // It survives only if the reconnected device has at least one logic analyser
                    // input; otherwise the source becomes -1, the value FindMatchingSource also
                    // gives for no match.
                    if (oldSource.Channel == GetLogicAnalyserSourceIndex())
                        newSource = am_LogicAnalyserProps.Length > 0 ? new TriggerSource(oldSource.Channel) : new TriggerSource(-1);
                    else
                        newSource = new TriggerSource(FindMatchingSource(oldSource.Channel, previousProps));
                }
                else
                {
                    // A multi-channel source expression is kept only if every channel it refers to
                    // still exists. If any one is missing, the whole source becomes -1 rather than
                    // a partial expression.
                    bool allAvailable = true;
                    foreach (TriggerChannel channel in SourceResolver.a(oldSource, m_parent))
                    {
                        bool available = false;
                        if (channel.ChannelType == TriggerChannelType.Input)
                        {
                            // An Input channel must exist at the same index with the Input type,
                            // because the expression names inputs by index. The logic analyser
                            // pseudo-index is accepted instead whenever any logic analyser input
                            // exists.
                            available = channel.Index < am_Props.Length && am_Props[channel.Index].ChannelType == TriggerChannelType.Input;
                            if (channel.Index == GetLogicAnalyserSourceIndex() && am_LogicAnalyserProps.Length > 0)
                                available = true;
                        }
                        else
                        {
                            // For channel types other than Input, any channel of that type on the
                            // new device is enough.
                            for (int i = 0; i < am_Props.Length; i++)
                            {
                                if (am_Props[i].ChannelType == channel.ChannelType)
                                {
                                    available = true;
                                    break;
                                }
                            }
                        }

                        if (!available)
                        {
                            allAvailable = false;
                            break;
                        }
                    }
                    newSource = allAvailable ? new TriggerSource(oldSource.Expression) : new TriggerSource(-1);
                }
            }
            else
            {
                newSource = new TriggerSource(-1);
            }

            TriggerSource newPulseSource = new TriggerSource(-1);
            PulseTriggerState oldPulse = previous.m_pulseQualifierProps;
            // The pulse qualifier is restored only if both the old and the new device have one and
            // the old one had a source. The values are pushed with assist, so they are sent even
            // if they equal what was just loaded.
            if (m_pulseQualifierProps != null && oldPulse != null && oldPulse.pulseSource != null)
            {
                int pulseIndex = oldPulse.pulseSource.Channel > -1 ? FindMatchingSource(oldPulse.pulseSource.Channel, previousProps) : -1;
                newPulseSource = new TriggerSource(pulseIndex);
                SetPulseSource(newPulseSource, true);
                // The qualifier is re-enabled only if a matching channel was found for its old
                // source. An index of -1 always leaves it disabled.
                bool enabled = pulseIndex > -1 && oldPulse.pulseEnabled;
                SetPulseEnabled(enabled, true);
                SetPulseType(oldPulse.pulseType, true);
                ApplyPulseThresholdDirection(oldPulse.pulseThresholdDirection, true);
                b(oldPulse.ase, true);
                c(oldPulse.b, true);
            }

            // The mode is forced to None when the restored trigger source is unusable and the
            // pulse qualifier cannot stand in for it, either because it has no source or because
            // it was disabled. This goes through the local store, so nothing is sent to the
            // instrument. Otherwise the old mode is pushed to the instrument again.
            if (!newSource.IsEnabled && (!newPulseSource.IsEnabled || (oldPulse != null && !oldPulse.pulseEnabled)))
                ((ITriggerSetter)this).SetMode(TriggerMode.None);
            else
                SetMode(previous.am_Mode, true);

            SetLATriggerEnabled(previous.m_LATriggerEnabled, true);
            SetSource(newSource, true);
            SetPreTrigger(previous.am_PretriggerPercentage, true);
            SetTimeDelayEnabled(previous.am_TimeDelayEnabled, true);
            a(previous.aqx, true);
            // NumRapidBlocks is set last, after the mode. Its setter behaves differently in Rapid
            // mode, so it has to run once the mode is in place.
            NumRapidBlocks = previous.am_NumRapidBlocks;
        }

        /// <summary>
        /// Finds the channel that matches a channel of the previous settings, preferring the same index.
        /// </summary>
        /// <param name="index">Index of the channel in the previous settings.</param>
        /// <param name="previousProps">The previous channel settings.</param>
        /// <returns>Index of the matching channel, or -1 if there is none.</returns>
        private int FindMatchingSource(int index, ChannelTrigger[] previousProps)
        {
            int result = -1;
            // index must be valid in previousProps, or this throws. The same index is preferred
            // when its type still matches. Otherwise the first channel of that type wins, and -1
            // means the new device has no channel of that type.
            TriggerChannelType type = previousProps[index].ChannelType;
            if (index < am_Props.Length && type == am_Props[index].ChannelType)
            {
                result = index;
            }
            else
            {
                for (int i = 0; i < am_Props.Length; i++)
                {
                    if (am_Props[i].ChannelType == type)
                    {
                        result = i;
                        break;
                    }
                }
            }
            return result;
        }

        private FeatureSet Features
        {
            get { return m_parent.GetFeatures(); }
        }

        private bool HasProperty(FeatureId feature)
        {
            bool supported = true;
            FeatureSet features = Features;
            // A missing feature set counts as unsupported rather than throwing.
            if (features == null || !features.a(feature))
                supported = false;
            return supported;
        }

        /// <summary>
        /// Trigger properties for standard input channels and aux.
        /// </summary>
        public partial class ChannelTrigger : INotifyPropertyChanged, IThresholdSetter
        {
            private IDeviceModel m_parent;
            private readonly int m_source;
            TriggerChannelType m_channelType;
            TriggerThresholdMode m_thresholdMode;
            TriggerThresholdDirection m_thresholdDirection;
            float m_hysteresis;
            bool am_LogicAnalyserSource;

            public event PropertyChangedEventHandler PropertyChanged;

            /// <summary>
            /// Constructor for ChannelTrigger.
            /// </summary>
            /// <param name="parent">The Device that creates this ChannelTrigger.</param>
            /// <param name="source">The index of the source this will be used for.</param>
            /// <param name="isLogicAnalyser">Indicates whether the specified source is the logic analyser.</param>
            public ChannelTrigger(IDeviceModel parent, int source, bool isLogicAnalyser)
            {
                this.m_parent = parent;
                m_source = source;
                am_LogicAnalyserSource = isLogicAnalyser;
            }

            /// <summary>
            /// Gets whether or not this source is the logic analyser source.
            /// </summary>
            public bool LogicAnalyserSource
            {
                get { return am_LogicAnalyserSource; }
            }

            /// <summary>
            /// Copies the settings of another ChannelTrigger and assigns a new parent.
            /// </summary>
            /// <param name="clone">Channel trigger to copy.</param>
            /// <param name="newParent">The device that owns the copy.</param>
            public ChannelTrigger(ChannelTrigger clone, IDeviceModel newParent)
            {
                m_parent = newParent;
                m_source = clone.m_source;
                m_channelType = clone.m_channelType;
                m_thresholdMode = clone.m_thresholdMode;
                m_thresholdDirection = clone.m_thresholdDirection;
                arv = clone.arv;
                arw = clone.arw;
                m_hysteresis = clone.m_hysteresis;
                am_LogicAnalyserSource = clone.am_LogicAnalyserSource;
            }

            /// <summary>
            /// Creates a copy of this object for another parent.
            /// </summary>
            /// <param name="newParent">The device that owns the copy.</param>
            /// <returns>The copy.</returns>
            public ChannelTrigger CloneFor(IDeviceModel newParent)
            {
                return new ChannelTrigger(this, newParent);
            }

            /// <summary>
            /// Gets and sets the channel type.
            /// </summary>
            public TriggerChannelType ChannelType
            {
                get { return m_channelType; }
                set
                {
                    if (m_channelType != value)
                    {
                        m_channelType = value;
                        OnPropertyChanged("ChannelType");
                    }
                }
            }

            /// <summary>
            /// Gets the source index that these settings are for.
            /// </summary>
            public int Source
            {
                get { return m_source; }
            }

            /// <summary>
            /// Gets and sets the threshold mode.
            /// </summary>
            public TriggerThresholdMode ThresholdMode
            {
                get { return m_thresholdMode; }
                set { SetThresholdMode(value, false); }
            }

            /// <summary>
            /// Gets and sets the threshold direction.
            /// </summary>
            public TriggerThresholdDirection ThresholdDirection
            {
                get { return m_thresholdDirection; }
                set { SetThresholdDirection(value, false); }
            }

            /// <summary>
            /// Gets and sets the threshold hysteresis.
            /// </summary>
            public float Hysteresis
            {
                get { return m_hysteresis; }
                set { SetHysteresis(value, false); }
            }

            /// <summary>
            /// Gets the default threshold hysteresis of the device.
            /// </summary>
            public float HysteresisDefault
            {
                // The default is looked up per source index and cast to float. The stored default
                // must really be a float, or the cast throws.
                get { return (float)((IFeatureBag<object>)m_parent.Device.Defaults).a(FeatureId.a(HysteresisFeature, m_source)); }
            }

            private FeatureSet Features
            {
                get { return m_parent.GetFeatures(); }
            }

            /// <summary>
            /// Sets the threshold mode.
            /// </summary>
            /// <param name="mode">The threshold mode.</param>
            public void ApplyThresholdMode(TriggerThresholdMode mode)
            {
                SetThresholdMode(mode, false);
            }

            void SetThresholdMode(TriggerThresholdMode mode, bool assist)
            {
                FeatureSet features = Features;
                if (features != null)
                {
                    // The request is sent only when the mode differs or assist is set. The stored
                    // mode changes only when the instrument reports back through IThresholdSetter.
                    if (mode != ThresholdMode || assist)
                        features.a<TriggerThresholdMode>(FeatureId.a(ThresholdModeFeature, m_source), m_parent, mode);
                }
            }

            /// <summary>
            /// Sets the threshold hysteresis.
            /// </summary>
            /// <param name="hysteresis">The threshold hysteresis.</param>
            public void WriteHysteresis(float hysteresis)
            {
                SetHysteresis(hysteresis, false);
            }

            void SetHysteresis(float hysteresis, bool assist)
            {
                FeatureSet features = Features;
                if (features != null)
                {
                    // Exact float comparison: any difference is sent to the instrument.
                    if (hysteresis != Hysteresis || assist)
                        features.a<float>(FeatureId.a(HysteresisFeature, m_source), m_parent, hysteresis);
                }
            }

            /// <summary>
            /// Sets the threshold direction.
            /// </summary>
            /// <param name="direction">The threshold direction.</param>
            public void ApplyThresholdDirection(TriggerThresholdDirection direction)
            {
                SetThresholdDirection(direction, false);
            }

            void SetThresholdDirection(TriggerThresholdDirection direction, bool assist)
            {
                FeatureSet features = Features;
                if (features != null)
                {
                    // The stored direction changes only when the instrument reports back.
                    if (direction != ThresholdDirection || assist)
                        features.a<TriggerThresholdDirection>(FeatureId.a(ThresholdDirectionFeature, m_source), m_parent, direction);
                }
            }

            private void OnPropertyChanged(string propertyName)
            {
                if (PropertyChanged != null)
                    PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }

            /// <summary>
            /// PropertyChanged is raised only on a real change, so repeated identical reports stay
            /// silent.
            /// </summary>
            bool IThresholdSetter.SetThresholdMode(TriggerThresholdMode mode)
            {
                bool changed = false;
                if (ThresholdMode != mode)
                {
                    m_thresholdMode = mode;
                    OnPropertyChanged("ThresholdMode");
                    changed = true;
                }
                return changed;
            }

            bool IThresholdSetter.SetHysteresis(float hysteresis)
            {
                bool changed = false;
                if (Hysteresis != hysteresis)
                {
                    m_hysteresis = hysteresis;
                    OnPropertyChanged("Hysteresis");
                    changed = true;
                }
                return changed;
            }

            bool IThresholdSetter.SetThresholdDirection(TriggerThresholdDirection thresholdDirection)
            {
                bool changed = false;
                if (ThresholdDirection != thresholdDirection)
                {
                    m_thresholdDirection = thresholdDirection;
                    OnPropertyChanged("ThresholdDirection");
                    changed = true;
                }
                return changed;
            }
        }

        /// <summary>
        /// Logic Analyser trigger properties class.
        /// </summary>
        public class LogicAnalyserTrigger : INotifyPropertyChanged, IDirectionSetter
        {
            private IDeviceModel m_parent;
            private readonly int m_source;
            private LogicAnalyserTriggerDirection m_direction;
            private bool am_usedInCurrentTrigger;

            public event PropertyChangedEventHandler PropertyChanged;

            /// <summary>
            /// Gets whether or not the logic analyser source is the one used in the
            /// current trigger setup.
            /// </summary>
            public bool UsedInCurrentTrigger
            {
                get { return am_usedInCurrentTrigger; }
            }

            /// <summary>
            /// Gets the channel type.
            /// </summary>
            public TriggerChannelType ChannelType
            {
                get { return TriggerChannelType.Input; }
            }

            /// <summary>
            /// Gets the pseudo source index of the logic analyser source.
            /// </summary>
            public int Source
            {
                get { return m_source; }
            }

            /// <summary>
            /// Constructor for LogicAnalyserTrigger.
            /// </summary>
            /// <param name="parent">The device that creates this LogicAnalyserTrigger.</param>
            /// <param name="source">The index of the LogicAnalyser virtual input this will be used for.</param>
            /// <param name="isLogicAnalyser">Indicates whether the specified input channel represents the logic
            /// analyser.</param>
            public LogicAnalyserTrigger(IDeviceModel parent, int source, bool isLogicAnalyser)
            {
                this.m_parent = parent;
                this.m_source = source;
                this.am_usedInCurrentTrigger = isLogicAnalyser;
            }

            /// <summary>
            /// Gets and sets the direction for the signal watched on the logic analyser source.
            /// </summary>
            public LogicAnalyserTriggerDirection Direction
            {
                get { return m_direction; }
                set { SetDirection(value, false); }
            }

            /// <summary>
            /// Sets the direction for the signal watched on the logic analyser source.
            /// </summary>
            /// <param name="direction">Direction enum of the signal watched on the logic analyser source.</param>
            public void ApplyDirection(LogicAnalyserTriggerDirection direction)
            {
                SetDirection(direction, false);
            }

            /// <summary>
            /// Sets the direction for the signal watched on the logic analyser source.
            /// </summary>
            /// <param name="direction">Direction enum of the signal watched on the logic analyser source.</param>
            /// <param name="assist">Whether or not to perform any assist actions to satisfy the new settings.</param>
            void SetDirection(LogicAnalyserTriggerDirection direction, bool assist)
            {
                FeatureSet features = m_parent.GetFeatures();
                if (features != null)
                {
                    // The stored direction changes only when the instrument reports back through
                    // IDirectionSetter.
                    if (direction != this.Direction || assist)
                        features.a<LogicAnalyserTriggerDirection>(FeatureId.a(LogicAnalyserDirectionFeature, m_source), m_parent, direction);
                }
            }

            /// <summary>
            /// Applies the direction of another logic analyser source to this one. This is used in the cloning
            /// of the TriggerConfiguration class.
            /// </summary>
            /// <param name="clone">Source trigger properties to copy.</param>
            public void CopyFrom(LogicAnalyserTrigger clone)
            {
                // assist is passed so the direction is sent even when it already matches. A
                // restore then re-sends the value to the reconnected instrument.
                this.SetDirection(clone.Direction, true);
            }
            
            /// <summary>
            /// Sets the parent object of the source trigger properties.
            /// This is used in cloning of the TriggerConfiguration object and underlying classes.
            /// </summary>
            /// <param name="parent"></param>
            public void SetParent(IDeviceModel parent)
            {
                // Only the parent reference changes. The direction and source index stay as they
                // were.
                m_parent = parent;
            }

            /// <summary>
            /// Loads the direction from the device defaults.
            /// </summary>
            /// <param name="features">Feature set of the device.</param>
            /// <param name="defaults">Device defaults that hold the direction.</param>
            internal void LoadDirection(FeatureSet features, DeviceDefaults defaults)
            {
                // The direction is read from the device defaults for this input index. No
                // PropertyChanged is raised.
                m_direction = (LogicAnalyserTriggerDirection)((IFeatureBag<object>)defaults).a(FeatureId.a(LogicAnalyserDirectionFeature, m_source));
            }

            /// <summary>
            /// Stores the direction for the signal watched on the logic analyser source.
            /// </summary>
            /// <param name="direction">Direction enum of the signal watched on the logic analyser source.</param>
            /// <returns>boolean indicating whether or not the direction changed.</returns>
            bool IDirectionSetter.SetDirection(LogicAnalyserTriggerDirection direction)
            {
                bool changed = false;
                // This is raised only on change, so identical reports do not notify listeners.
                if (this.Direction != direction)
                {
                    m_direction = direction;
                    OnPropertyChanged("Direction");
                    changed = true;
                }
                return changed;
            }

            private void OnPropertyChanged(string propertyName)
            {
                if (PropertyChanged != null)
                    PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        /// <summary>
        /// Pulse width qualifier trigger properties.
        /// </summary>
        private partial class PulseTriggerState
        {
            public bool pulseEnabled;
            public TriggerSource pulseSource;
            public TriggerThresholdDirection pulseThresholdDirection;
            public PulseWidthQualifierType pulseType;
            public TriggerChannel[] usedSources;
            public bool lutValid;

            /// <summary>
            /// Creates a copy of this object and returns it.
            /// </summary>
            /// <returns>A copy of this object.</returns>
            public PulseTriggerState Copy()
            {
                // The lookup arrays are cloned shallowly, so entries are shared with the original.
                // The lutValid flag is copied too, so a copy of a valid table stays valid.
                PulseTriggerState p = new PulseTriggerState();

                p.pulseThresholdDirection = pulseThresholdDirection;
                p.pulseEnabled = pulseEnabled;
                p.lutValid = lutValid;
                p.ase = ase;
                p.b = b;
                p.pulseType = pulseType;
                p.pulseSource = pulseSource;
                if (asf != null)
                    p.asf = (SourceLutEntry[][])asf.Clone();
                if (usedSources != null)
                    p.usedSources = (TriggerChannel[])usedSources.Clone();

                return p;
            }
        }

        /// <summary>
        /// Channels are found by their Source value, not by array position. This returns null when
        /// none matches.
        /// </summary>
        public ChannelTrigger GetTriggerProperties(int source)
        {
            foreach (ChannelTrigger x in am_Props)
            {
                if (x.Source == source)
                    return x;
            }
            return null;
        }

        /// <summary>
        /// This returns null when no logic analyser input has that source. It throws if the logic
        /// analyser array is null.
        /// </summary>
        public LogicAnalyserTrigger GetLogicAnalyserTriggerProperties(int source)
        {
            foreach (LogicAnalyserTrigger x in am_LogicAnalyserProps)
            {
                if (x.Source == source)
                    return x;
            }
            return null;
        }

        /// <summary>
        /// Gets a clone of this trigger, with the given device as its parent.
        /// </summary>
        /// <returns></returns>
        public ITriggerConfig Clone(IDeviceModel newParent)
        {
            return new TriggerConfiguration(this, newParent);
        }

        /// <summary>
        /// Tells the trigger to get the latest settings from the oscilloscope.
        /// </summary>
        public void NotifyDeviceChanged()
        {
            this.OnDeviceChanged();
        }

        /// <summary>
        /// Gets the oscilloscope trigger source signal count.
        /// </summary>
        public int NumSources
        {
            get { return am_Props.Length; }
        }

        /// <summary>
        /// Gets the logic analyser trigger source signal count.
        /// </summary>
        public int NumLogicAnalyserSources
        {
            get { return am_LogicAnalyserProps.Length; }
        }

        /// <summary>
        /// Indexes of the input channels that can be used as the trigger source.
        /// </summary>
        public ReadOnlyCollection<int> SourceChannels
        {
            get
            {
                // The available channel indexes are refreshed from the device before they are
                // returned.
                bmh();
                b();
                return am_SourceChannels;
            }
        }

        /// <summary>
        /// Indexes of the logic analyser inputs that can be used as the trigger source.
        /// </summary>
        public ReadOnlyCollection<int> LogicAnalyserSourceChannels
        {
            get
            {
                b();
                return am_LogicAnalyserSourceChannels;
            }
        }

        /// <summary>
        /// Gets the index of the first logic analyser digital input signal.
        /// </summary>
        /// <returns>The index of the first logic analyser digital input signal.</returns>
        public int GetLogicAnalyserSourceIndex()
        {
            return LogicAnalyserSourceIndex;
        }

        /// <summary>
        /// Gets the type of the trigger on the specified channel index.
        /// </summary>
        /// <param name="source">The index of the trigger.</param>
        /// <returns>The channel type of the trigger.</returns>
        public TriggerChannelType GetSourceType(int source)
        {
            // The logic analyser pseudo-index is answered without touching am_Props. Any other
            // index must lie within am_Props, or this throws.
            if (source == GetLogicAnalyserSourceIndex())
            {
                return TriggerChannelType.Input;
            }
            return am_Props[source].ChannelType; 
        }

        /// <summary>
        /// Indicates the device supports Ets trigger mode. 
        /// </summary>
        public bool EtsAvailable
        {
            get { return am_Ets; }

            set
            {
                lock (m_parent.Lock)
                {
                    am_Ets = value;
                    // When a device stops supporting Ets, a current Ets mode falls back to Repeat.
                    // The fallback goes through the local store only and is not sent to the
                    // instrument.
                    if (!value && this.CurrentMode == TriggerMode.Ets)
                        ((ITriggerSetter)this).SetMode(TriggerMode.Repeat);
                }
            }
        }

        /// <summary>
        /// Indicates the device supports Rapid trigger mode. 
        /// </summary>
        public bool RapidAvailable
        {
            get { return am_Rapid; }

            set
            {
                lock (m_parent.Lock)
                {
                    am_Rapid = value;
                    // When Rapid becomes unavailable while selected, the mode falls back to Repeat
                    // locally, as with Ets.
                    if (!value && this.CurrentMode == TriggerMode.Rapid)
                        ((ITriggerSetter)this).SetMode(TriggerMode.Repeat);
                }
            }
        }

        /// <summary>
        /// Indicates the device supports Single trigger mode.
        /// </summary>
        public bool SingleAvailable
        {
            get { return am_Single; }

            set
            {
                lock (m_parent.Lock)
                {
                    am_Single = value;
                    // When Single becomes unavailable while selected, the mode falls back to
                    // Repeat locally, as with Ets.
                    if (!value && this.CurrentMode == TriggerMode.Single)
                        ((ITriggerSetter)this).SetMode(TriggerMode.Repeat);
                }
            }
        }
   
        /// <summary>
        /// Determines whether the hardware supports the use of window triggers with the specified trigger source.
        /// </summary>
        /// <param name="source">The trigger source to be tested.</param>
        /// <returns>A value of true if window triggers are supported on the specified source. 
        ///          A value of false means the source does not support window triggers.</returns>
        public bool SupportsWindowTrigger(int source)
        {
            // Window support is taken as present only if Window is one of the threshold mode
            // choices offered for the source.
            return (Array.IndexOf(GetThresholdModeChoices(source), TriggerThresholdMode.Window) > -1);
        }

        /// <summary>
        /// Determines if the specified source supports the use of one of the 
        /// 'state' triggering modes, as opposed to the use of 'transition' trigger
        /// modes.
        /// </summary>
        /// <param name="source">The trigger source to be tested for state support.</param>
        /// <returns>boolean indicating whether the specified source supports state triggering.</returns>
        public bool SupportsStateDirections(int source)
        {
            bool supported = false;

            // look for any direction choice that is not an edge direction
            TriggerThresholdDirection[] directions = GetThresholdDirectionChoices(source);
            // One state direction is enough. A source that offers only edges reports false.
            foreach (TriggerThresholdDirection di in directions)
            {
                if (!IsEdgeDirection(di))
                {
                    supported = true;
                    break;
                }
            }

            return supported;
        }

        /// <summary>
        /// Determines whether the specified source supports triggering on both rising and falling edges.
        /// </summary>
        /// <param name="source">The source to be tested.</param>
        /// <returns>boolean indicating whether the source supports the rising or falling direction.</returns>
        public bool SupportsBidirectionalThreshold(int source)
        {
            bool supported = false;
            TriggerThresholdDirection[] directions = GetThresholdDirectionChoices(source);
            foreach (TriggerThresholdDirection di in directions)
            {
                if (di == TriggerThresholdDirection.RisingOrFalling)
                {
                    supported = true;
                    break;
                }
            }
            return supported;
        }

        /// <summary>
        ///  Determines whether the specified source supports two forms of 'runt' trigger - which will trigger
        ///  on a high or low pulse that does not cross a specified threshold correctly.
        /// </summary>
        /// <param name="source">The source to test for runt support.</param>
        /// <returns>boolean indicating whether the specified source supports runt triggering.</returns>
        public bool SupportsRuntTrigger(int source)
        {
            bool supported = false;
            TriggerThresholdDirection[] directions = GetThresholdDirectionChoices(source);
            foreach (TriggerThresholdDirection di in directions)
            {
                if (di == TriggerThresholdDirection.PositiveRunt || di == TriggerThresholdDirection.NegativeRunt)
                {
                    supported = true;
                    break;
                }
            }
            return supported;
        }

        /// <summary>
        /// Determines whether the device supports changing the hysteresis property of the
        /// specified source.
        /// </summary>
        /// <param name="source">The source to be tested for an editable hysteresis.</param>
        /// <returns>boolean indicating whether the source has editable hysteresis.</returns>
        public bool GetHasConfigurableHysteresis(int source)
        {
            // This reports false when the device gives no feature set as well as when the feature
            // is absent.
            return HasProperty(FeatureId.a(HysteresisFeature, source));
        }
        
        /// <summary>
        /// Determines whether the device supports pulse width qualification.
        /// </summary>
        public bool HasPulseQualifier
        {
            // When this is false, every pulse getter throws and every pulse setter fails on the
            // missing state.
            get { return (m_pulseQualifierProps != null); }
        }

        /// <summary>
        /// Trigger source information.
        /// </summary>
        public TriggerSource CurrentSource
        {
            get { return am_Source; }
        }

        /// <summary>
        /// Look up table of possible ways to set the current trigger source.
        /// </summary>
        public SourceLutEntry[][] CurrentSourceLut
        {
            get
            {
                // Reading this can rebuild the table under the device lock.
                GetUsedSourcesAndRulesLut();
                return are;
            }
        }

        /// <summary>
        /// Read only collection of inputs that are used as sources of the trigger.
        /// </summary>
        public ReadOnlyCollection<TriggerChannel> CurrentUsedSources
        {
            get
            {
                GetUsedSourcesAndRulesLut();
                return am_UsedSources;
            }
        }

        /// <summary>
        /// Gets the current trigger mode.
        /// </summary>
        public TriggerMode CurrentMode
        {
            get { return am_Mode; }
        }

        /// <summary>
        /// Gets whether the logic analyser can trigger the trigger system.
        /// </summary>
        public bool CurrentLATriggerEnabled
        {
            get { return m_LATriggerEnabled; }
        }

        /// <summary>
        /// Gets the percentage of a waveform to show before the trigger point.
        /// </summary>
        public float CurrentPreTrigger
        {
            get { return am_PretriggerPercentage; }
        }

        /// <summary>
        /// Gets whether the trigger system is using the time delay.
        /// </summary>
        public bool CurrentTimeDelayEnabled
        {
            // This reports false whenever the mode is None, even if time delay is stored as
            // enabled.
            get { return (am_TimeDelayEnabled && (CurrentMode != TriggerMode.None)); }
        }

        /// <summary>
        /// Gets and sets whether pulse width qualification is used
        /// </summary>
        public bool PulseEnabled
        {
            get { 
                if (m_pulseQualifierProps == null)
                    throw new PulseQualifierUnavailableException(); 
                // This throws when the device has no pulse qualifier, and it reports false while
                // the mode is None, whatever is stored.
                return m_pulseQualifierProps.pulseEnabled && (CurrentMode != TriggerMode.None); 
            }

            set
            {
                SetPulseEnabled(value, false);
            }
        }

        /// <summary>
        /// Gets and sets the input that will be used for pulse width qualification.
        /// </summary>
        public TriggerSource PulseSource
        {
            get 
            {
                // This throws when the device has no pulse qualifier, as all pulse getters do.
                if (m_pulseQualifierProps == null)
                    throw new PulseQualifierUnavailableException(); 
                return m_pulseQualifierProps.pulseSource; 
            }

            set
            {
                SetPulseSource(value, false);
            }
        }
        
        /// <summary>
        /// Gets and sets the direction of the threshold to use for pulse width qualification.
        /// </summary>
        public TriggerThresholdDirection PulseThresholdDirection
        {
            get 
            {
                if (m_pulseQualifierProps == null)
                    throw new PulseQualifierUnavailableException(); 
                return m_pulseQualifierProps.pulseThresholdDirection; 
            }
            
            set
            { 
                ApplyPulseThresholdDirection(value, false); 
            }
        }
        
        /// <summary>
        /// Gets and sets the pulse type that will be used for pulse width qualification.
        /// </summary>
        public PulseWidthQualifierType PulseType
        {
            get 
            {
                if (m_pulseQualifierProps == null)
                    throw new PulseQualifierUnavailableException(); 
                return m_pulseQualifierProps.pulseType; 
            }
            
            set 
            {
                SetPulseType(value, false);
            }
        }
        
        /// <summary>
        /// Sets the trigger source.
        /// </summary>
        public TriggerSource Source
        {
            set {
                // Setting Source does not change CurrentSource straight away. It changes only
                // after the instrument reports back.
                SetSource(value, false);
            }
        }

        /// <summary>
        /// Sets the trigger source.
        /// </summary>
        /// <param name="source"></param>
        /// <param name="assist"></param>
        void SetSource(TriggerSource source, bool assist)
        {
            // The public setters do not change local state. They send the value to the instrument
            // through the feature set, and the local field changes only when the instrument
            // reports back through the ITriggerSetter members. assist sends the value even when it
            // equals the stored one, which a restore needs.
            if (source != am_Source || assist)
                Features.a<TriggerSource>(FeatureId.a(SourceFeature), m_parent, source);
        }

        /// <summary>
        /// Sets the trigger mode.
        /// </summary>
        public TriggerMode Mode
        {
            set
            {
                SetMode(value, false);
            }
        }

        /// <summary>
        /// Sets the trigger mode 
        /// </summary>
        /// <param name="mode"></param>
        /// <param name="assist"></param>
        void SetMode(TriggerMode mode, bool assist)
        {
            if (mode != am_Mode || assist)
                Features.a<TriggerMode>(FeatureId.a(ModeFeature), m_parent, mode);
        }

        /// <summary>
        /// Sets whether the logic analyser can trigger the trigger system.
        /// </summary>
        public bool LATriggerEnabled
        {
            set
            {
                SetLATriggerEnabled(value, false);
            }
        }

        /// <summary>
        /// Sets whether the logic analyser can trigger the trigger system.
        /// </summary>
        /// <param name="value"></param>
        /// <param name="assist"></param>
        void SetLATriggerEnabled(bool value, bool assist)
        {
            if (value != m_LATriggerEnabled || assist)
                Features.a<bool>(FeatureId.a(LogicAnalyserTriggerEnableFeature), m_parent, value);
        }

        /// <summary>
        /// Sets the percentage of a waveform to show before the trigger point.
        /// </summary>
        public float PreTrigger
        {
            set
            {
                SetPreTrigger(value, false);
            }
        }

        /// <summary>
        /// Sets the percentage of a waveform to show before the trigger point.
        /// </summary>
        /// <param name="preTrigger"></param>
        /// <param name="assist"></param>
        void SetPreTrigger(float preTrigger, bool assist)
        {
            if (preTrigger != am_PretriggerPercentage || assist)
                Features.a<float>(FeatureId.a(PreTriggerFeature), m_parent, preTrigger);
        }

        /// <summary>
        /// Sets whether the trigger system uses the time delay.
        /// </summary>
        public bool TimeDelayEnabled
        {
            set
            {
                SetTimeDelayEnabled(value, false);
            }
        }

        /// <summary>
        /// Sets whether the trigger system uses the time delay.
        /// </summary>
        /// <param name="enabled"></param>
        /// <param name="assist"></param>
        void SetTimeDelayEnabled(bool enabled, bool assist)
        {
            if (enabled != am_TimeDelayEnabled || assist)
                Features.a<bool>(FeatureId.a(TimeDelayEnabledFeature), m_parent, enabled);
        }

        /// <summary>
        /// Sets whether the pulse width qualifier is used.
        /// </summary>
        /// <param name="value"></param>
        /// <param name="assist"></param>
        void SetPulseEnabled(bool value, bool assist)
        {
            // Pulse qualifier features are addressed with sub-index 0; there is a single
            // qualifier. These setters read m_pulseQualifierProps, so they need HasPulseQualifier
            // to be true.
            if (value != m_pulseQualifierProps.pulseEnabled || assist)
                Features.a<bool>(FeatureId.a(PulseEnabledFeature, 0), m_parent, value);
        }

        /// <summary>
        /// Gets a look up table of all the ways of setting the current pulse source input.
        /// </summary>
        public SourceLutEntry[][] PulseSourceLut
        {
            get
            {
                // The table may be rebuilt on read, so the array returned can change between
                // calls.
                GetUsedPulseSourcesAndRulesLut();
                return m_pulseQualifierProps.asf;
            }
        }

        /// <summary>
        /// Gets a list of all used pulses, given the current pulse source.
        /// </summary>
        public TriggerChannel[] UsedPulseSources
        {
            get
            {
                GetUsedPulseSourcesAndRulesLut();
                return m_pulseQualifierProps.usedSources; 
            }
        }

        /// <summary>
        /// Sets the channel for pulse width qualification.
        /// </summary>
        /// <param name="value"></param>
        /// <param name="assist"></param>
        void SetPulseSource(TriggerSource value, bool assist)
        {
            if (value != m_pulseQualifierProps.pulseSource || assist)
                Features.a<TriggerSource>(FeatureId.a(PulseSourceFeature, 0), m_parent, value);
        }


        /// <summary>
        /// Sets the trigger direction for pulse width qualification.
        /// </summary>
        /// <param name="direction"></param>
        /// <param name="assist"></param>
        public void ApplyPulseThresholdDirection(TriggerThresholdDirection direction, bool assist)
        {
            if (direction != m_pulseQualifierProps.pulseThresholdDirection || assist)
                Features.a<TriggerThresholdDirection>(FeatureId.a(PulseThresholdDirectionFeature, 0), m_parent, direction);
        }

        /// <summary>
        /// Sets the pulse type for pulse width qualification.
        /// </summary>
        /// <param name="pulseType"></param>
        /// <param name="assist"></param>
        void SetPulseType(PulseWidthQualifierType pulseType, bool assist)
        {
            if (pulseType != m_pulseQualifierProps.pulseType || assist)
                Features.a<PulseWidthQualifierType>(FeatureId.a(PulseTypeFeature, 0), m_parent, pulseType);
        }

        /// <summary>
        /// Implements ITriggerSetter interface set source method.
        /// </summary>
        /// <param name="source"></param>
        /// <returns></returns>
        bool ITriggerSetter.SetSource(TriggerSource source)
        {
            // This is the path the instrument's report takes. It stores the source and marks the
            // used-source table stale.
            return SetSource(source);
        }

        /// <summary>
        /// Implements ITriggerSetter interface set mode method.
        /// </summary>
        /// <param name="mode"></param>
        /// <returns></returns>
        bool ITriggerSetter.SetMode(TriggerMode mode)
        {
            // The ITriggerSetter members only store a reported value and return whether it
            // changed. They never send anything to the instrument.
            bool changed;
            lock (m_parent.Lock)
            {
                changed = false;
                if (am_Mode != mode)
                {
                    am_Mode = mode;
                    changed = true;
                }
            }

            return changed;
        }

        /// <summary>
        /// Implements ITriggerSetter interface set LA trigger enabled method.
        /// </summary>
        /// <param name="enabled"></param>
        /// <returns></returns>
        bool ITriggerSetter.SetLATriggerEnabled(bool enabled)
        {
            bool changed;
            lock (m_parent.Lock)
            {
                changed = false;
                if (m_LATriggerEnabled != enabled)
                {
                    m_LATriggerEnabled = enabled;
                    changed = true;
                }
            }

            return changed;
        }

        /// <summary>
        /// Implements ITriggerSetter interface set pre-trigger method.
        /// </summary>
        /// <param name="preTrigger"></param>
        /// <returns></returns>
        bool ITriggerSetter.SetPreTrigger(float preTrigger)
        {
            bool changed = false;

            // Floats are compared exactly, so any difference at all counts as a change.
            if (am_PretriggerPercentage != preTrigger)
            {
                am_PretriggerPercentage = preTrigger;
                changed = true;
            }

            return changed;
        }

        /// <summary>
        /// Implements ITriggerSetter interface set time delay enabled method.
        /// </summary>
        /// <param name="enabled"></param>
        /// <returns></returns>
        bool ITriggerSetter.SetTimeDelayEnabled(bool enabled)
        {
            bool changed;
            lock (m_parent.Lock)
            {
                changed = false;
                if (am_TimeDelayEnabled != enabled)
                {
                    am_TimeDelayEnabled = enabled;
                    changed = true;
                }
            }

            return changed;
        }

        bool ITriggerSetter.SetPulseEnabled(bool enabled)
        {
            bool changed;
            lock (m_parent.Lock)
            {
                changed = false;
                if (m_pulseQualifierProps.pulseEnabled != enabled)
                {
                    m_pulseQualifierProps.pulseEnabled = enabled;
                    changed = true;
                }
            }

            return changed;
        }

        bool ITriggerSetter.SetPulseSource(TriggerSource source)
        {
            bool changed;
            lock (m_parent.Lock)
            {
                // This delegates to the private overload, which also marks the pulse table stale.
                changed = SetPulseSource(source);
            }

            return changed;
        }

        bool ITriggerSetter.SetPulseThresholdDirection(TriggerThresholdDirection direction)
        {
            bool changed;
            lock (m_parent.Lock)
            {
                changed = false;
                if (m_pulseQualifierProps.pulseThresholdDirection != direction)
                {
                    m_pulseQualifierProps.pulseThresholdDirection = direction;
                    changed = true;
                }
            }

            return changed;
        }

        bool ITriggerSetter.SetPulseType(PulseWidthQualifierType pulseType)
        {
            bool changed;
            lock (m_parent.Lock)
            {
                changed = false;
                if (m_pulseQualifierProps.pulseType != pulseType)
                {
                    m_pulseQualifierProps.pulseType = pulseType;
                    changed = true;
                }
            }

            return changed;
        }
        
        /// <summary>
        /// Gets and sets the number of rapids the device will capture at a time.
        /// </summary>
        public int NumRapidBlocks
        {
            get { return am_NumRapidBlocks; }
            set
            {
                lock (m_parent.Lock)
                {
                    // In Rapid mode the device memory is segmented first, and the stored count is
                    // whatever maximum the memory configuration then reports. It can differ from
                    // the value requested. In other modes the value is stored as given.
                    if (am_Mode == TriggerMode.Rapid)
                    {
                        m_parent.MemoryConfig.ConfigureDeviceSegments(value);
                        am_NumRapidBlocks = m_parent.MemoryConfig.MaxElements;
                    }
                    else
                        am_NumRapidBlocks = value;
                }
            }
        }
    }
}
