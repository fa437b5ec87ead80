/*
 * Declares an internal class with no members.
 */
using System.Windows.Forms;

using Velbebex;
using Velbebex.Common;
using Velbebex.GarraRio;

internal class EmptyRenderState {
}
