/*
 * Gathers everything a printed report needs: graphs and their facades for one or two graph prints,
 * a timestamp, notes, a customer details table and the printable area of the current page.
 * ReportPrintDocument calls SetPrintableArea before each page, so GetLegendSize sizes the company
 * logo against that page's area. BuildFooterText fills the footer format from printer preferences
 * and drops the telephone or website parts when they are empty. EndPrint restores the channel
 * settings of the graph facades, so SetGraphFacade must be called before printing ends.
 */
using System;
using System.Data;
using System.Drawing;
using System.Drawing.Printing;
using System.Globalization;
using System.Windows.Forms;
using Velbebex.GarraRio.Properties;
using Size = System.Drawing.Size;

internal partial class ReportBuilder : DisplaySettings, IPrintable
{
    private GraphView _graph;
    private DataTable _measurementsPageGridData;
    private DataTable _tableTwo;
    private GraphView _siblingGraph;
    private DataTable _automotiveDetails;
    /// <summary>
    /// Zero until SetPrintableArea is called, and GetLegendSize scales the logo against it.
    /// </summary>
    private SizeF _printableArea;
    private DateTime _timeStamp;
    private string _notes;
    private DataTable _customerDetails;
    private PrintableLayer _tableOneDataSource;
    private PrintableLayer _tableTwoDataSource;
    private TextBlock _textCalculatorOne;
    private TextBlock _textCalculatorTwo;
    private TextBlock _userCommentCalculator;
    private PrintableLayer _captionLayer;
    public TextBlock FooterBlock;
    /// <summary>
    /// Starts as an empty string, so a first HasTextChanged("") returns false.
    /// </summary>
    private string _currentUserComment = "";
    private int _totalPageNumber;
    private int _pageMeasurementRows;
    private int _pageAvailableRows;
    private bool _isColor;
    private PrinterSettings _printerSettings;

    /// <summary>
    /// The details table is built only when the automotive feature is enabled; otherwise
    /// _customerDetails stays null.
    /// </summary>
    public ReportBuilder(AutomotiveDetails automotiveDetails)
    {
        if (AutomotiveDetails.AutomotiveFeatureEnabled)
        {
            AddCustomerDataToCustomerDataTable(automotiveDetails);
        }
    }

    public void SetGraphFacade(GraphView2 graph)
    {
        _pagePrinterGraph = graph;
    }

    public void SetGraph(GraphView graph)
    {
        _graph = graph;
    }

    public void SetTimeStamp(DateTime timeStamp)
    {
        _timeStamp = timeStamp;
    }
    /// <summary>
    /// Sets the sibling graph facade
    /// used for two graph prints
    /// </summary>
    /// <param name="siblingGraph"></param>
    public void SetSiblingGraphFacade(GraphView2 siblingGraph)
    {
        _siblingPagePrinterGraph = siblingGraph;
    }
    /// <summary>
    /// Sets sibling graph
    /// used for two graph prints
    /// </summary>
    /// <param name="siblingGraph"></param>
    public void SetSiblingGraph(GraphView siblingGraph)
    {
        _siblingGraph = siblingGraph;
    }

    public void SetNotes(string notes)
    {
        _notes = notes;
    }

    /// <summary>
    /// Keeps the logo's aspect ratio while limiting its height to 1/8 and its width to 1/2 of the
    /// area. For an 800x600 area, a 400x200 logo is capped at height 75, which gives 150x75. A
    /// 2000x100 logo gets 75 high and 1500 wide, which exceeds 400, so it becomes 400 by 800/(2*20)
    /// = 20. With no logo, or a logo of height zero, the result is 0x0; the height check also
    /// prevents a division by zero.
    /// </summary>
    private Size GetLegendSize()
    {
        int legendWidth = 0;
        int legendHeight = 0;
        Image legend = PrinterPreferences.GetCompanyLogo();
        if (legend != null && legend.Height > 0)
        {
            float legendAspectRatio = (float) legend.Width/(float) legend.Height;
            //Set the legend height to be UPTO 1/8 of the page. 
            legendHeight = Math.Min(legend.Height, (int) _printableArea.Height/8);
            // calulate the legend width for the legend Height
            legendWidth = (int) (legendAspectRatio*legendHeight);
            if (legendWidth > _printableArea.Width/2)
            {
                //make width half the page 
                legendWidth = (int) (_printableArea.Width/2);
                // and set the Height that would need.
                legendHeight = (int) (_printableArea.Width/(2*legendAspectRatio));
            }
        }
        //return the new legend size
        return new Size(legendWidth, legendHeight);
    }

    /// <summary>
    /// Compares and then stores, so calling twice with the same text returns true and then false.
    /// string.Copy throws on null.
    /// </summary>
    public bool HasTextChanged(string newText)
    {
        bool result = newText != _currentUserComment;
        _currentUserComment = string.Copy(newText);
        return result;
    }

    public void SetPrintableArea(SizeF size)
    {
        _printableArea = size;
    }

    /// <summary>
    /// Ending stage of the print-process.
    /// </summary>
    public void EndPrint()
    {
        // _pagePrinterGraph is used without a null check, so SetGraphFacade has to come before
        // this; the sibling facade is optional.
        _pagePrinterGraph.GetChannelSettings().Restore();
        if (_siblingPagePrinterGraph != null)
        {
            _siblingPagePrinterGraph.GetChannelSettings().Restore();
        }
    }

    private void AddCustomerDataToCustomerDataTable(AutomotiveDetails automotiveDetails)
    {
        _customerDetails = new DataTable("** Customer Details **");

        if (!AutomotiveDetails.AutomotiveFeatureEnabled)
        {
            return;
        }

        // Columns are added only when the feature is enabled; otherwise the table stays empty and
        // has no columns.
        _customerDetails.Columns.Add("LeftLabels");
        _customerDetails.Columns.Add("LeftFields");
        _customerDetails.Columns.Add("RightLabels");
        _customerDetails.Columns.Add("RightFields");

        // Make plus a space, followed by the model. Only a make gives "Make " with a trailing
        // space; neither gives an empty string.
        string part = (automotiveDetails.Make != null
                            ? automotiveDetails.Make + " "
                            : string.Empty) +
                      (automotiveDetails.Model != null
                            ? automotiveDetails.Model.ToString()
                            : string.Empty);

        // A row is added only if at least one value in its pair is non-empty. The label of an
        // empty value is blanked, so the other field keeps its column.
        if (!string.IsNullOrEmpty(automotiveDetails.Fuel) || !string.IsNullOrEmpty(part))
            _customerDetails.Rows.Add(!string.IsNullOrEmpty(automotiveDetails.Fuel) ? Resources.fuelTypeLabel : string.Empty,
                       automotiveDetails.Fuel, !string.IsNullOrEmpty(part) ? Resources.partLabel : string.Empty, part);

        if (!string.IsNullOrEmpty(automotiveDetails.Engine) || !string.IsNullOrEmpty(automotiveDetails.Details))
            _customerDetails.Rows.Add(!string.IsNullOrEmpty(automotiveDetails.Engine) ? Resources.engineFamilyLabel : string.Empty,
                       automotiveDetails.Engine, !string.IsNullOrEmpty(automotiveDetails.Details) ? Resources.operationLabel : string.Empty,
                       automotiveDetails.Details);

        if (!string.IsNullOrEmpty(automotiveDetails.Description) || !string.IsNullOrEmpty(automotiveDetails.Notes))
            _customerDetails.Rows.Add(!string.IsNullOrEmpty(automotiveDetails.Description) ? Resources.vehicleLabel : string.Empty,
                       automotiveDetails.Description, !string.IsNullOrEmpty(automotiveDetails.Notes) ? Resources.cylinderLabel : string.Empty,
                       automotiveDetails.Notes);
    }

    /// <summary>
    /// The format uses {0} company, {1} telephone, {2} website, {3} application name and {4}
    /// version. Each removal deletes from just after one placeholder through the end of the next
    /// one. For "{0} | {1} | {2} - {3} {4}" without a website, Remove(9, 6) cuts " | {2}". The
    /// website step runs first because it locates {2} relative to {1}, which must still exist. Both
    /// placeholders must be present and in order. Unused arguments are ignored by string.Format.
    /// </summary>
    private static string BuildFooterText()
    {
        string companyName = PrinterPreferences.GetUserNoticeText();
        string telephone = PrinterPreferences.GetCompanyTelephone();
        string website = PrinterPreferences.GetCompanyWebsite();
        string version = string.Format(CultureInfo.CurrentCulture, Resources.PrintVersionFormat, Application.ProductVersion);
        string applicationName = AppConfig.GetString("ApplicationName");
        string format = Resources.PrintFooterFormat;
        if (string.IsNullOrEmpty(website))
        {
            int websiteIndex = format.IndexOf("{2}");
            int telephoneIndex = format.IndexOf("{1}");
            format = format.Remove(telephoneIndex + 3, websiteIndex - telephoneIndex);
        }
        if (string.IsNullOrEmpty(telephone))
        {
            int telephoneIndex = format.IndexOf("{1}");
            int companyIndex = format.IndexOf("{0}");
            format = format.Remove(companyIndex + 3, telephoneIndex - companyIndex);
        }
        return string.Format(CultureInfo.CurrentCulture, format, companyName, telephone, website, applicationName, version);
    }
}
