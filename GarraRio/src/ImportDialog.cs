/*
 * Fills the destination list with the chunk headers the loader reports as already selected, and
 * sets the dialog result from whether that list then holds any items.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

public partial class ImportDialog : DialogBase
{
    protected override void OnLoad(EventArgs e)
    {
        // Centres over the owner before base.OnLoad raises Load.
        this.CenterToParent();
        base.OnLoad(e);
    }

    private void AddAlreadySelectedChunkHeadersToDestinationList()
    {
        List<string> strings;

        ChannelListLoader.GetAlreadySelectedChunkHeaders(out strings);
        ChannelListHost.GetItems().AddRange(strings.ToArray());
    }

    private void DetermineResult()
    {
        // Any item in the list gives OK; an empty list, such as when no headers were returned,
        // gives Cancel.
        DialogResult = ChannelListHost.GetItems().Count > 0 ? DialogResult.OK : DialogResult.Cancel;
    }

    protected override void Dispose(bool disposing)
    {
        if (disposing && (components != null))
        {
            components.Dispose();
        }

        base.Dispose(disposing);
    }
}
