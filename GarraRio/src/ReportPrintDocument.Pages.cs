using System.Drawing.Printing;

internal partial class ReportPrintDocument
{
    private int _pageIndex;

    protected override void OnBeginPrint(PrintEventArgs e)
    {
        _pageIndex = -1;
        base.OnBeginPrint(e);
    }

    /// <summary>
    /// Asked before each page, so the index counts the pages from 0.
    /// </summary>
    protected override void OnQueryPageSettings(QueryPageSettingsEventArgs e)
    {
        _pageIndex++;
        base.OnQueryPageSettings(e);
    }
}
