/*
 * Shares one process-wide instance that holds the current stream source and parser state.
 * SetStream swaps in a new source.
 */
using Velbebex.Common.Dal.Tasks;

using System.IO;

namespace Velbebex.Common.Dal;

public partial class AcquisitionState
{
    private static AcquisitionState instance = new AcquisitionState();

    private ParserState parserState;

    public static AcquisitionState Instance
    {
        get
        {
            return instance;
        }
    }

    /// <summary>
    /// Each call discards the previous source and wraps the given stream in a new StreamSource.
    /// </summary>
    public void SetStream(Stream stream)
    {
        source = new StreamSource(stream, true);
    }

    public StreamSource Source
    {
        get
        {
            return source;
        }
    }

    public ParserState Parser
    {
        get
        {
            return parserState;
        }
    }
}
