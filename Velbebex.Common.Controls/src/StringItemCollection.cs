/*
 * A DataGridListColumn<string> with no members of its own, fixing the item type to string.
 */
using System.Diagnostics.CodeAnalysis;

[SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling")]
public
    class StringItemCollection : DataGridListColumn<string>
{
}
