/*
 * Declares the abstract control contract each scope view meets: view type, printing, image export,
 * its channel, decoding and MSOStore stores, IO control and a write-only draw-update switch.
 */
using Velbebex.GarraRio;
using System.Windows.Forms;

abstract class ScopeViewBase : UserControl
{
    public abstract ViewType ViewType { get; }
    public abstract void Print(DisplaySettings printer);
    public abstract void Export(ImageRenderer image);
    public abstract ChannelManager ViewChannelStore { get; }
    public abstract ChannelStore SerialDecodingStore { get; }
    public abstract MsoStore MSOStore { get; }
    public abstract IIoControl IoControl { get; }
    public abstract bool EnableDrawUpdate { set; }
}
