/*
 * Receives channel data through a sizing call with a value count and span calls with a source
 * start and length.
 */
using Velbebex.Common.DalDefinitions;
using Velbebex.Common.Dal.Settings;

public interface IChannelDataAcceptor
{
    void PrepareData(int numValues);

    void AcceptData(int sourceStart, int length);
}
