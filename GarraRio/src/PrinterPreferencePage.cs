/*
 * Edits four print details: notice text, website, telephone and logo. LoadPreferences copies them
 * from PrinterPreferences into fields and shows them in the dialog. UpdatePreferences takes the
 * dialog's values and sets HasChanged on any difference. Apply writes all four back, and Reset
 * restores the stored defaults and reloads.
 */
using System.Drawing;

using System.Diagnostics;

internal partial class PrinterPreferencePage : ChangeTrackedPage
{
    private string userNoticeText;

    private string companyWebsite;

    private string companyTelephone;

    private Image companyLogo;

    private bool loading;

    public PrinterPreferencePage(PreferencesDialog preferencesDialog)
    {
        dialog = preferencesDialog;
        HasChanged = false;
    }

    public void LoadPreferences()
    {
        // loading stays set while the dialog is filled, so UpdatePreferences calls made in that
        // time are ignored and do not mark the page as changed.
        this.loading = true;
        this.userNoticeText = PrinterPreferences.GetUserNoticeText();
        this.companyWebsite = PrinterPreferences.GetCompanyWebsite();
        this.companyTelephone = PrinterPreferences.GetCompanyTelephone();
        this.companyLogo = PrinterPreferences.GetCompanyLogo();
        HasChanged = false;
        this.dialog.ShowPrinterPreferences(this.userNoticeText, this.companyWebsite, this.companyTelephone, this.companyLogo);
        this.loading = false;
    }

    public override void Apply()
    {
        // All four values are written on each Apply. PrinterPreferences itself skips values that
        // have not changed.
        PrinterPreferences.SetUserNoticeText(this.userNoticeText);
        PrinterPreferences.SetCompanyWebsite(this.companyWebsite);
        PrinterPreferences.SetCompanyTelephone(this.companyTelephone);
        PrinterPreferences.SetCompanyLogo(this.companyLogo);
        HasChanged = false;
        Log.Write(TraceLevel.Info, "Printer Preference Changes");
        Log.Write(TraceLevel.Info, "Company = " + this.userNoticeText);
        Log.Write(TraceLevel.Info, "Webstite = " + this.companyWebsite);
        Log.Write(TraceLevel.Info, "Telephone Number = " + this.companyTelephone);
        Log.Write(TraceLevel.Info, "End printer preference controller");
    }

    public override void Reset()
    {
        PrinterPreferences.RestoreDefaults();
        this.LoadPreferences();
    }

    public void UpdatePreferences(string noticeText, string website, string telephone, Image logo)
    {
        if (loading) { return; }
        if (userNoticeText != noticeText)
        {
            userNoticeText = noticeText;
            HasChanged = true;
        }
        if (companyWebsite != website)
        {
            companyWebsite = website;
            HasChanged = true;
        }
        if (companyTelephone != telephone)
        {
            companyTelephone = telephone;
            HasChanged = true;
        }
        // The logo is compared by reference, so a new Image showing the same picture still counts
        // as a change.
        if (companyLogo != logo)
        {
            companyLogo = logo;
            HasChanged = true;
        }
    }
}
