/*
 * Exposes settable visibility and window state.
 */
using System.Windows.Forms;

internal interface IWindowStateful
{
	bool IsVisible { get; set; }

	FormWindowState WindowState { get; set; }
}
