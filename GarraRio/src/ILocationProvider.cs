/*
 * Supplies a read-only Point, as used by IToolTipLocatable to place tooltips.
 */
using System.Drawing;

internal interface ILocationProvider
{
	Point Location { get; }
}
