/*
 * Declares an empty internal class with no members or behavior.
 */
using System.Windows.Forms;
using System.Resources;

internal class MaskHelpers
{
}
