/// <summary>
/// The print itself: the active window's capture built into a report and printed.
/// </summary>
partial class LoadFileOperation
{
    partial void Print(InterfaceManager interfaceManager, ref bool printed)
    {
        ReportBuilder report = new ReportBuilder(new AutomotiveDetails());
        if (interfaceManager.ActiveWindow.Print(report))
        {
            using (ReportPrintDocument document = new ReportPrintDocument(report))
            {
                document.Print();
            }
            printed = true;
        }
    }
}
