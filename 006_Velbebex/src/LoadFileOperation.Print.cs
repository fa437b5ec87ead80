/// <summary>
/// The print itself: the active window's capture built into a report and printed.
/// </summary>
partial class LoadFileOperation
{
    partial void Print(InterfaceManager interfaceManager, ref bool printed)
    {
        // /b: the buffers asked for are shown and printed, a page each.
        for (int i = 0; i < numFiles; i++)
        {
            if (bufferRange != null)
                interfaceManager.ActiveWindow.CircularBuffer.Goto(bufferRange.Minimum + i);
            printed = PrintActiveWindow(interfaceManager);
        }
    }

    /// <summary>
    /// Prints to the default printer; false when the window has no view to print.
    /// </summary>
    internal static bool PrintActiveWindow(InterfaceManager interfaceManager)
    {
        ReportBuilder report = new ReportBuilder(new AutomotiveDetails());
        if (interfaceManager.ActiveWindow.Print(report))
        {
            using (ReportPrintDocument document = new ReportPrintDocument(report))
            {
                document.Print();
            }
            return true;
        }
        return false;
    }
}
