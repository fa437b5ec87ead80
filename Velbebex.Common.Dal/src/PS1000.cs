/*
 * Three DeviceDefaults subclasses whose parameterless constructors each call Initialise, so every
 * instance is initialised on construction.
 */
using Velbebex.Common.DalDefinitions;

partial class LegacyDriverStub : DeviceDefaults {

    public LegacyDriverStub() {
        Initialise();
    }

}

partial class ProbeInitializer : DeviceDefaults {

    public ProbeInitializer() {
        Initialise();
    }

}

partial class ScopeInitializer : DeviceDefaults {

    public ScopeInitializer() {
        Initialise();
    }

}
