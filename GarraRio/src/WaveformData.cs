/*
 * Holds waveform state for an Anchor loader and view number. The constructor loads the data only
 * when IsDataComplete finds every needed header part present. IsDataComplete tries the header
 * sources in a fixed order: channel headers, then view header, then probe header, then block
 * headers. The first source that is not null decides the result. When none is found the result is
 * false.
 */
using System;

internal partial class WaveformData
{
    #region Creation and Initialization Code

    private short viewNumber;

    private Anchor loader;

    private short channelCount;

    private uint sampleCount;

    private short[][] channelSamples;

    private short[] samples;

    private DateTime timestamp;

    public WaveformData(Anchor loader, short viewNumber)
    {
        this.loader = loader;
        this.viewNumber = viewNumber;
        // When data is incomplete, LoadData is skipped and the sample arrays and counts keep their
        // default values.
        if (IsDataComplete())
        {
            LoadData();
        }
    }

    #endregion

    #region Private Procedures and Functions

    [System.Runtime.CompilerServices.SpecialName]
    public bool IsDataComplete()
    {
        bool complete = false;
        ChannelHeader[] channelHeaders;
        if ((channelHeaders = GetChannelHeaders()) != null)
        {
            // An empty array gives false. Otherwise every channel header needs both eaa and dzy
            // set.
            complete = channelHeaders.Length > 0;
            foreach (ChannelHeader channelHeader in channelHeaders)
            {
                complete &= channelHeader.eaa != null;
                complete &= channelHeader.dzy != null;
            }
        }
        else
        {
            ViewHeader viewHeader;
            if ((viewHeader = GetViewHeader()) != null)
            {
                // A view header is complete only when dms, dmp and dmr are all set.
                complete = viewHeader.dms != null && viewHeader.dmp != null && viewHeader.dmr != null;
            }
            else
            {
                ProbeDataHeader probeHeader;
                if ((probeHeader = GetProbeDataHeader()) != null)
                {
                    complete = probeHeader.dub != null;
                    // Checks dua for as many channels as the file header's d. Example: with d
                    // equal to 2, both dua[0] and dua[1] must be set along with dub.
                    for (int channel = 0; channel < GetFileHeader().d; channel++)
                    {
                        complete &= probeHeader.dua[channel] != null;
                    }
                }
                else
                {
                    BlockHeader[] blockHeaders;
                    if ((blockHeaders = GetBlockHeaders()) != null)
                    {
                        // Same rule as for channel headers: the array must not be empty, and every
                        // block needs both ebd and ebi.
                        complete = blockHeaders.Length > 0;
                        foreach (BlockHeader blockHeader in blockHeaders)
                        {
                            complete &= blockHeader.ebd != null;
                            complete &= blockHeader.ebi != null;
                        }
                    }
                }
            }
        }
        return complete;
    }

    #endregion
}
