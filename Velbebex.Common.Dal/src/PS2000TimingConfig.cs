/*
 * Applies per-variant defaults through SetValue at construction. PS2203, PS2204, PS2205 and
 * PS2205_03 get 2.75 under key 38 for indices 0 and 1. Key 3 gets 8000, 16000 or 24000 depending
 * on the variant, and variants listed in neither switch get nothing.
 */
using Velbebex.Common.Dal;

class PS2000TimingConfig : DeviceDefaults {

    public PS2000TimingConfig( DeviceVariant model ) {
        ApplyVariantDefaults ( model );
    }

    void ApplyVariantDefaults( DeviceVariant variant ) {
        switch ( variant ) {
        case DeviceVariant.PS2203:
        case DeviceVariant.PS2204:
        case DeviceVariant.PS2205:
        case DeviceVariant.PS2205_03:
            for ( int ii = 0; ii < 2; ++ii ) {
                SetValue ( 38, ii, 2.75f );
            }
            break;
        }

        switch ( variant ) {
        case DeviceVariant.PS2205:
        case DeviceVariant.PS2205_03:
            SetValue ( 3, 16000 );
            break;
        case DeviceVariant.PS2104:
        case DeviceVariant.PS2203:
        case DeviceVariant.PS2204:
            SetValue ( 3, 8000 );
            break;
        case DeviceVariant.PS2105:
            SetValue ( 3, 24000 );
            break;
        }
    }
}
