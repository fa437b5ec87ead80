/// <summary>
/// Maps an index to a DrDaq channel through a fixed table whose order differs from the enum
/// numbering. Indices 1–13 map individually: for example, 1 gives SoundLevel (10), 2 gives Scope
/// (4) and 7 gives Ext1 (1). Any other index, including 0, 14 and negatives, yields SoundWave. No
/// index maps to SoundWave except through this default.
/// </summary>
public static class DrDaqChannelMapper {
    public enum DrDaqChannel {
        Ext1 = 1,
        Ext2 = 2,
        Ext3 = 3,
        Scope = 4,
        Ph = 5,
        Resistance = 6,
        LightLevel = 7,
        Temperature = 8,
        SoundWave = 9,
        SoundLevel = 10,
        Do1 = 11,
        Do2 = 12,
        Do3 = 13,
        Do4 = 14,
    }

    public static DrDaqChannel ChannelFromIndex( int id ) {
        DrDaqChannel ch;
        switch ( id ) {
        case 1:
            ch = DrDaqChannel.SoundLevel;
            break;
        case 2:
            ch = DrDaqChannel.Scope;
            break;
        case 3:
            ch = DrDaqChannel.Resistance;
            break;
        case 4:
            ch = DrDaqChannel.Ph;
            break;
        case 5:
            ch = DrDaqChannel.Temperature;
            break;
        case 6:
            ch = DrDaqChannel.LightLevel;
            break;
        case 7:
            ch = DrDaqChannel.Ext1;
            break;
        case 8:
            ch = DrDaqChannel.Ext2;
            break;
        case 9:
            ch = DrDaqChannel.Ext3;
            break;
        case 10:
            ch = DrDaqChannel.Do1;
            break;
        case 11:
            ch = DrDaqChannel.Do2;
            break;
        case 12:
            ch = DrDaqChannel.Do3;
            break;
        case 13:
            ch = DrDaqChannel.Do4;
            break;
        default:
            ch = DrDaqChannel.SoundWave;
            break;
        }
        return ch;
    }
}
