/// <summary>
/// The print itself: the active window's capture built into a report and printed.
/// </summary>
partial class LoadFileOperation
{
    partial void Print(InterfaceManager interfaceManager, ref bool printed)
    {
        // /b: the buffer asked for is shown and printed.
        if (bufferRange != null)
            interfaceManager.ActiveWindow.CircularBuffer.Goto(bufferRange.Minimum);
        printed = PrintActiveWindow(interfaceManager);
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
