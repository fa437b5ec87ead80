/// <summary>
/// The print itself: the active window's capture built into a report and printed.
/// </summary>
partial class LoadFileOperation
{
    partial void Print(InterfaceManager interfaceManager, ref bool printed)
    {
        // /b: the buffers asked for (/b all: every buffer) are shown and printed, a page each.
        AcquisitionContext buffer = interfaceManager.ActiveWindow.CircularBuffer;
        bool allBuffers = savePreference == SavePreference.AllBuffers;
        int count = allBuffers ? buffer.NumElements : numFiles;
        for (int i = 0; i < count; i++)
        {
            if (allBuffers || bufferRange != null)
                buffer.Goto(initialBufferIndex + i);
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
