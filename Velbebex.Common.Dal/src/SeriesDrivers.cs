/*
 * Adds model-group checks and streamer variants to the series drivers. Each driver's ModelGroup
 * letter decides its group. Each nested streamer overrides the Streamer base only where it
 * differs. The advanced, standard and default streamers and FiveThousandStreamer return true from
 * UsesModeCall, and BasicStreamer keeps the base behaviour. AdvancedStreamer also chooses a
 * down-sample mode.
 */
using Velbebex.Common.DalDefinitions;

partial class FourThousandSeriesDriver {

    bool IsAdvancedModel() {
        return ModelGroup == 'A';
    }

    bool IsStandardModel() {
        return ModelGroup == 'S';
    }

    /// <summary>
    /// Frequency counting and averaged streaming come with the advanced models.
    /// </summary>
    bool HasAdvancedFeatures() {
        // Only group 'A' counts; a standard 'S' model or any other letter gives false.
        return IsAdvancedModel ();
    }

    /// <summary>
    /// Streams averaged values where the unit can average.
    /// </summary>
    class AdvancedStreamer : Streamer {
        public AdvancedStreamer( FourThousandSeriesDriver device ) : base ( device ) {
            // Asked once at construction, so the Mode reported for the streamer's lifetime does
            // not follow later changes to the device.
            averaging = device.CanAverageStreaming ();
        }

        readonly bool averaging;

        protected override bool UsesModeCall {
            get { return true; }
        }

        protected override IFeatureValue.DownSampleRatioMode Mode {
            get { return averaging ? IFeatureValue.DownSampleRatioMode.Average : IFeatureValue.DownSampleRatioMode.None; }
        }
    }

    class StandardStreamer : Streamer {
        public StandardStreamer( FourThousandSeriesDriver device ) : base ( device ) {
        }

        protected override bool UsesModeCall {
            get { return true; }
        }
    }

    class BasicStreamer : Streamer {
        public BasicStreamer( FourThousandSeriesDriver device ) : base ( device ) {
        }
    }
}

partial class DefaultSeriesDriver {

    internal class DefaultStreamer : Streamer {
        public DefaultStreamer( DeviceBase device ) : base ( device ) {
        }

        protected override bool UsesModeCall {
            get { return true; }
        }
    }
}

partial class FiveThousandSeriesDriver {

    bool IsModelGroupC() {
        return ModelGroup == 'C';
    }

    bool IsModelGroupD() {
        return ModelGroup == 'D';
    }

    bool IsModelGroupE() {
        return ModelGroup == 'E';
    }

    class FiveThousandStreamer : Streamer {
        public FiveThousandStreamer( FiveThousandSeriesDriver device ) : base ( device ) {
        }

        protected override bool UsesModeCall {
            get { return true; }
        }
    }
}
