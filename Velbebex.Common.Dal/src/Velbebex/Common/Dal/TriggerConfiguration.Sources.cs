/*
 * Builds and reads the per-channel trigger state of a device. e creates one ChannelTrigger per
 * device channel and one LogicAnalyserTrigger per digital input summed over all ports, creates
 * pulse qualifier state only when the device has that feature, then refreshes the lists of
 * channels that can trigger. f then loads the device defaults into these objects, and the
 * constructor runs e before f under the device lock. The choice properties ask the device's
 * feature set and give empty results when it lacks the feature. The delay and pulse-width setters
 * store their values locally under the device lock rather than sending them to the instrument.
 */
namespace Velbebex.Common.Dal {

    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using Velbebex.Common.Dal.Settings;

    public partial class TriggerConfiguration
    {
        /// <summary>
        /// Trigger delay in samples after the trigger event.
        /// </summary>
        private float aqx;

        /// <summary>
        /// Auto-trigger time in milliseconds.
        /// </summary>
        private float aqy;

        /// <summary>
        /// Main source table from SourceResolver.bnn: one row per way of meeting the source, each
        /// row one entry per channel. GetUsedSourcesAndRulesLut rebuilds it when it is stale or
        /// sized for another channel count.
        /// </summary>
        private SourceLutEntry[][] are;

        /// <summary>
        /// Creates the per-source settings for the device's channels, and the pulse qualifier
        /// state when the device has one.
        /// </summary>
        private void e()
        {
            int numSources = m_parent.NumChannels;
            am_Props = new ChannelTrigger[numSources];
            for (int i = 0; i < numSources; i++)
            {
                am_Props[i] = new ChannelTrigger(m_parent, i, false);
            }
            // One logic analyser source for each digital input of every port.
            int numInputs = 0;
            // Inputs of all ports are numbered in one run. Example: two ports of 8 inputs give 16
            // entries, indexed 0 to 15.
            for (int port = 0; port < m_parent.NumLogicAnalysers; port++)
            {
                numInputs += m_parent.LogicAnalyser(port).NumChannelsInPort;
            }
            am_LogicAnalyserProps = new LogicAnalyserTrigger[numInputs];
            for (int i = 0; i < am_LogicAnalyserProps.Length; i++)
            {
                am_LogicAnalyserProps[i] = new LogicAnalyserTrigger(m_parent, i, false);
            }
            // Null here makes HasPulseQualifier false, and the pulse getters then throw.
            m_pulseQualifierProps = HasProperty(FeatureId.a(PulseEnabledFeature, 0)) ? new PulseTriggerState() : null;
            // These must run after the arrays exist, because they loop over the arrays' lengths.
            bmh();
            b();
        }

        /// <summary>
        /// Loads the device's default trigger settings.
        /// </summary>
        private void f()
        {
            // With no device, only the source is set, to disabled (-1); mode, pre-trigger and the
            // per-channel settings keep their field defaults.
            if (m_parent.Device == null)
            {
                am_Source = new TriggerSource(-1);
                return;
            }
            DeviceDefaults defaults = m_parent.Device.Defaults;
            // Each default is cast straight to its type, so a stored default of another type
            // throws.
            am_Mode = (TriggerMode)defaults.a(FeatureId.a(ModeFeature));
            am_Source = (TriggerSource)defaults.a(FeatureId.a(SourceFeature));
            am_PretriggerPercentage = (float)defaults.a(FeatureId.a(PreTriggerFeature));
            foreach (ChannelTrigger props in am_Props)
            {
                props.LoadDefaults(defaults);
            }
            foreach (LogicAnalyserTrigger props in am_LogicAnalyserProps)
            {
                props.LoadDirection(m_parent.GetFeatures(), defaults);
            }
            // Marks the table stale so the next CurrentSourceLut or CurrentUsedSources read
            // rebuilds it from the newly loaded source.
            am_UsedSourcesValid = false;
        }

        /// <summary>
        /// Refreshes the indexes of the channels that can trigger.
        /// </summary>
        private void bmh()
        {
            List<int> channels = new List<int>();
            for (int i = 0; i < am_Props.Length; i++)
            {
                // A channel counts as a trigger source only if the device exposes a threshold
                // direction feature at its index; with no feature set the list is empty.
                if (HasProperty(FeatureId.a(ThresholdDirectionFeature, i)))
                    channels.Add(i);
            }
            am_SourceChannels = channels.AsReadOnly();
        }

        /// <summary>
        /// Refreshes the indexes of the logic analyser inputs that can trigger.
        /// </summary>
        private void b()
        {
            List<int> channels = new List<int>();
            for (int i = 0; i < am_LogicAnalyserProps.Length; i++)
            {
                if (HasProperty(FeatureId.a(LogicAnalyserDirectionFeature, i)))
                    channels.Add(i);
            }
            am_LogicAnalyserSourceChannels = channels.AsReadOnly();
        }

        /// <summary>
        /// Stores the delay locally under the device lock; nothing is sent to the instrument.
        /// </summary>
        private void a(float delay, bool assist)
        {
            lock (m_parent.Lock)
            {
                aqx = delay;
            }
        }

        /// <summary>
        /// Trigger delay in samples; the pulse widths in samples need a pulse qualifier.
        /// </summary>
        public float TriggerDelay
        {
            get { return aqx; }
            set { a(value, false); }
        }

        public float LowerPulseWidth
        {
            // Reads the pulse state directly, so this needs HasPulseQualifier to be true.
            get { return m_pulseQualifierProps.ase; }
            set { b(value, false); }
        }

        public float UpperPulseWidth
        {
            get { return m_pulseQualifierProps.b; }
            set { c(value, false); }
        }

        private void b(float lowerWidth, bool assist)
        {
            lock (m_parent.Lock)
            {
                m_pulseQualifierProps.ase = lowerWidth;
            }
        }

        private void c(float upperWidth, bool assist)
        {
            lock (m_parent.Lock)
            {
                m_pulseQualifierProps.b = upperWidth;
            }
        }

        private List<T> QueryList<T>(FeatureId id)
        {
            FeatureSet features = Features;
            IFeatureHandle<T> feature = features == null ? null : features.Find(id) as IFeatureHandle<T>;
            // Gives an empty list when there is no feature set or the feature is not an
            // IFeatureHandle of T.
            return feature == null ? new List<T>() : feature.QueryList(m_parent);
        }

        /// <summary>
        /// The modes the device offers, less those it has turned off.
        /// </summary>
        public ReadOnlyCollection<TriggerMode> ModeChoices
        {
            get
            {
                List<TriggerMode> modes = QueryList<TriggerMode>(FeatureId.a(ModeFeature));
                // Modes switched off through the Available properties are dropped. Example: with
                // EtsAvailable false, Ets is removed even if the device offers it.
                if (!am_Ets) modes.Remove(TriggerMode.Ets);
                if (!am_Rapid) modes.Remove(TriggerMode.Rapid);
                if (!am_Single) modes.Remove(TriggerMode.Single);
                return modes.AsReadOnly();
            }
        }

        public TriggerThresholdMode[] GetThresholdModeChoices(int source)
        {
            return QueryList<TriggerThresholdMode>(FeatureId.a(ThresholdModeFeature, source)).ToArray();
        }

        public TriggerThresholdDirection[] GetThresholdDirectionChoices(int source)
        {
            return QueryList<TriggerThresholdDirection>(FeatureId.a(ThresholdDirectionFeature, source)).ToArray();
        }

        public int[] PulseSourceChannels
        {
            // Uses the stored list without refreshing it and returns a new array on each read.
            // GetUsedPulseSourcesAndRulesLut compares the pulse table length with this count.
            get { return HasPulseQualifier ? new List<int>(am_SourceChannels).ToArray() : new int[0]; }
        }

        public PulseWidthQualifierType[] PulseTypeChoices
        {
            get { return QueryList<PulseWidthQualifierType>(FeatureId.a(PulseTypeFeature, 0)).ToArray(); }
        }

        public bool MainSourceIsLogic
        {
            // True only for a single-channel source set to the logic analyser pseudo-index (32).
            get { return am_Source != null && am_Source.IsSingleChannel && am_Source.Channel == LogicAnalyserSourceIndex; }
        }

        public IEnumerable<int> AllSourceChannels
        {
            get
            {
                // SourceChannels refreshes both index lists first. Example: channels 0 and 1 plus
                // any logic analyser input yield 0, 1, 32.
                foreach (int channel in SourceChannels)
                    yield return channel;
                // The pseudo-index is added once, however many logic analyser inputs there are.
                if (am_LogicAnalyserProps.Length > 0)
                    yield return LogicAnalyserSourceIndex;
            }
        }

        public IEnumerable<int> AllAnalogSourceChannels
        {
            get
            {
                foreach (int channel in SourceChannels)
                {
                    // SourceChannels holds positions in am_Props, so this index stays in range.
                    if (am_Props[channel].ChannelType == TriggerChannelType.Input)
                        yield return channel;
                }
            }
        }

        /// <summary>
        /// Microseconds from the start of a collection to its first sample, which comes the trigger
        /// delay later while the delay is on.
        /// </summary>
        public long CalculateAdjustedCollectionStartTime()
        {
            TimeInterval interval = m_parent.SamplingConfig.CurrentSamplingInterval;
            // Example: a delay of 100 samples at an interval of 0.5 µs gives 50. The result is 0
            // when the delay is off or the mode is None.
            return CurrentTimeDelayEnabled ? (long)Math.Round(aqx * interval.TimeUnitsToMicroseconds()) : 0;
        }

        public partial class ChannelTrigger
        {
            /// <summary>
            /// Threshold level in volts.
            /// </summary>
            private float arv;

            /// <summary>
            /// Second threshold level of a window, in volts.
            /// </summary>
            private float arw;

            /// <summary>
            /// The levels are stored locally only, unlike threshold mode, direction and hysteresis,
            /// which are sent to the instrument.
            /// </summary>
            public float LevelVolts
            {
                get { return arv; }
                set { arv = value; }
            }

            public float UpperLevelVolts
            {
                get { return arw; }
                set { arw = value; }
            }

            internal void LoadDefaults(DeviceDefaults defaults)
            {
                // The type is reset to Input on every load. OnDeviceChanged then pairs old and new
                // channels by this type.
                m_channelType = TriggerChannelType.Input;
                m_thresholdMode = (TriggerThresholdMode)defaults.a(FeatureId.a(ThresholdModeFeature, m_source));
                m_thresholdDirection = (TriggerThresholdDirection)defaults.a(FeatureId.a(ThresholdDirectionFeature, m_source));
                m_hysteresis = (float)defaults.a(FeatureId.a(HysteresisFeature, m_source));
            }

            /// <summary>
            /// Takes over another source's settings, sending each to the device.
            /// </summary>
            public void a(ChannelTrigger source)
            {
                // The levels are copied directly. The other three settings are sent with assist,
                // so they go out even when equal, and the stored values change only when the
                // instrument reports back.
                ChannelType = source.ChannelType;
                arv = source.arv;
                arw = source.arw;
                SetThresholdMode(source.ThresholdMode, true);
                SetThresholdDirection(source.ThresholdDirection, true);
                SetHysteresis(source.Hysteresis, true);
            }
        }

        private partial class PulseTriggerState
        {
            /// <summary>
            /// Lower pulse width limit.
            /// </summary>
            public float ase;

            /// <summary>
            /// Upper pulse width limit.
            /// </summary>
            public float b;

            /// <summary>
            /// Pulse source table, rebuilt by GetUsedPulseSourcesAndRulesLut when it is stale or
            /// its length differs from PulseSourceChannels.
            /// </summary>
            public SourceLutEntry[][] asf;
        }
    }
}
