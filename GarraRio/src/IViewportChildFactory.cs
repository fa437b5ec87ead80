/*
 * Creates a ScopeViewBase for a view type under a ViewportManager, with a name and a
 * device-channel flag.
 */
using Velbebex.GarraRio;

internal interface IViewportChildFactory
{
	ScopeViewBase CreateViewportChild(ViewType viewType, ViewportManager parent, string name, bool addDeviceChannels);
}
