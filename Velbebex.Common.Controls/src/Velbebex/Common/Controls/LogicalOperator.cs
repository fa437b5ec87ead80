/*
 * Two-valued operator kind, AND or OR, visible only inside its assembly.
 */
using System.Windows.Forms;

namespace Velbebex.Common.Controls
{
    internal enum LogicalOperator
    {
        AND,
        OR
    }
}
