/*
 * Internal write side for an LED's enable state and its colour, given as an int.
 */
using System.Windows.Forms;

internal interface ILedSetter
{
    bool SetEnabled(bool state);

    bool SetColour(int colour);
}
