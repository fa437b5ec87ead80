/*
 * Event handlers pass edits to one settings object per area (general, sampling, language,
 * templates and others), and the public setters let those objects push values back into the
 * controls. OnLoad initialises every settings object once the form is loading. Template edits
 * share a single path: any change to the name, description, file name or thumbnail ends in
 * TemplateDetailsChanged, which hands all four current values to templateSettings. The thumbnail
 * box's Tag holds the full image and its Image holds a resized copy, so clearing the thumbnail
 * means clearing both.
 */
using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

internal partial class PreferencesPage : DialogBase, IPreferencesPage
{
    protected override void Dispose(bool disposing)
    {
        // Managed resources are released only on an explicit Dispose, not from the finaliser.
        if (disposing)
        {
            if (components != null)
            {
                components.Dispose();
            }
            // The picture is disposed explicitly since it may not be held in components.
            picFilesPageReportTemplatesFile.Dispose();
        }
        base.Dispose(disposing);
    }


    private void thumbnailResetButton_Click(object sender, EventArgs e)
    {
        // Both Image and Tag are cleared, so templateSettings receives a null thumbnail.
        thumbnailPictureBox.Image = null;
        thumbnailPictureBox.Tag = null;
        TemplateDetailsChanged(this, EventArgs.Empty);
    }


    protected override void OnLoad(EventArgs e)
    {
        // base.OnLoad raises the Load event before the settings objects are initialised.
        base.OnLoad(e);

        generalSettings.Initialise();
        powerSettings.Initialise();
        samplingSettings.Initialise();
        printingSettings.Initialise();
        colourSettings.Initialise();
        languageSettings.Initialise();
        filesSettings.Initialise();
        updateCheckSettings.Initialise();
        dualModeSettings.Initialise();
        advancedAnalysisSettings.Initialise();
        templateSettings.Initialise();
        warningSettings.Initialise();
        startupSettings.Initialise();
    }

    public bool ApplyEnabled
    {
        get { return applyButton.Enabled; }
        set { applyButton.Enabled = value; }
    }


    protected override void OnHelpRequested(HelpEventArgs hevent)
    {
        base.OnHelpRequested(hevent);

        // Marking the request handled stops it reaching the parent controls.
        hevent.Handled = true;

        // The selected tab picks the help topic; tabs not listed, such as the template tab, get
        // the general preferences topic.
        if (tabSheets.SelectedTab == generalSheet)
        {
            HelpService.ShowHelp(HelpNavigator.Topic, "GeneralDialog.htm");
        }
        else if (tabSheets.SelectedTab == powerSheet)
        {
            HelpService.ShowHelp(HelpNavigator.Topic, "powermanagementdialog.htm");
        }
        else if (tabSheets.SelectedTab == samplingSheet)
        {
            HelpService.ShowHelp(HelpNavigator.Topic, "samplingsheet.htm");
        }
        else if (tabSheets.SelectedTab == printingSheet)
        {
            HelpService.ShowHelp(HelpNavigator.Topic, "printingpage.htm");
        }
        else if (tabSheets.SelectedTab == colorsSheet)
        {
            HelpService.ShowHelp(HelpNavigator.Topic, "colorspage.htm");
        }
        else if (tabSheets.SelectedTab == languagesSheet)
        {
            HelpService.ShowHelp(HelpNavigator.Topic, "languagespage.htm");
        }
        else if (tabSheets.SelectedTab == filesSheet)
        {
            HelpService.ShowHelp(HelpNavigator.Topic, "filessheet.htm");
        }
        else
        {
            HelpService.ShowHelp(HelpNavigator.Topic, "PreferencesDialog.htm");
        }
    }

    private void SetSamplingValue(int value)
    {
        samplingSettings.SetValue(value);
    }

    public void SetInverseState(bool state)
    {
        // A true state selects index 0 and false selects index 1.
        inverseSelector.SelectedIndex = Convert.ToInt16(!state);
    }

    private void languageBrowseButton_Click(object sender, EventArgs e)
    {
        languageSettings.Browse();
    }

    private void SetLanguageIndex(int index)
    {
        languageSettings.Select(index);
    }

    public void SetRangeIndex(int index)
    {
        rangeSelector.SelectedIndex = index;
    }

    public void SetLabelsAndImage(string name, string description, string fileName, Image thumbnail)
    {
        templateNameTextBox.Text = name;
        templateDescriptionTextBox.Text = description;
        templateFileNameTextBox.Text = fileName;
        SetThumbnail(thumbnail);
    }

    public void SetDualState(bool state)
    {
        // Uses the same mapping as SetInverseState (true selects index 0) and also enables or
        // disables the dual-mode settings to match.
        dualSelector.SelectedIndex = Convert.ToInt16(!state);
        dualModeSettings.SetEnabled(state);
    }

    public void SetCheckedState(bool state)
    {
        checkedStateCheckBox.Checked = state;
    }

    public void SetTitle(string title)
    {
        titleLabel.Text = title;
    }

    private void TemplateDetailsChanged(object sender, EventArgs e)
    {
        // Tag is null when no thumbnail is set, so templateSettings then receives null.
        templateSettings.Update(templateNameTextBox.Text, templateDescriptionTextBox.Text, templateFileNameTextBox.Text, (Image)thumbnailPictureBox.Tag);
    }

    private void SetUpdateCheckIndex(int index)
    {
        updateCheckSettings.SetValue(index);
    }

    private void templateResetButton_Click(object sender, EventArgs e)
    {
        templateSettings.Reset();
    }

    private void advancedAnalysisCheckBox_MouseUp(object sender, MouseEventArgs e)
    {
        // The box's Checked value at mouse release is what gets passed on.
        advancedAnalysisSettings.SetChecked(((CheckBox)sender).Checked);
    }

    private void warningCheckBox_CheckedChanged(object sender, EventArgs e)
    {
        CheckBox checkBox = (CheckBox)sender;
        warningSettings.SetValue(checkBox.Checked);
    }

    private void templateNameTextBox_TextChanged(object sender, EventArgs e)
    {
        TemplateDetailsChanged(sender, e);
    }

    private void templateDescriptionTextBox_TextChanged(object sender, EventArgs e)
    {
        TemplateDetailsChanged(sender, e);
    }

    private void templateFileNameTextBox_TextChanged(object sender, EventArgs e)
    {
        TemplateDetailsChanged(sender, e);
    }

    private void thumbnailBrowseButton_Click(object sender, EventArgs e)
    {
        FileDialog fileDialog = new OpenFileDialog();
        // Cancelling the dialog or choosing a missing file leaves the current thumbnail as it is.
        if (fileDialog.ShowDialog(this) != DialogResult.OK)
        {
            return;
        }
        if (!File.Exists(fileDialog.FileName))
        {
            return;
        }

        // An image that cannot be read clears the thumbnail.
        Image image = null;
        // Any failure to read the file leaves the image null.
        try
        {
            image = Image.FromFile(fileDialog.FileName);
        }
        catch (Exception)
        {
        }

        // A null image clears both Image and Tag in SetThumbnail before the details are reported.
        SetThumbnail(image);
        TemplateDetailsChanged(null, EventArgs.Empty);
    }

    /// <summary>
    /// Shows an image scaled to fit a 100 by 100 box, keeping its aspect ratio.
    /// </summary>
    private void SetThumbnail(Image image)
    {
        // An image with zero height or width is treated the same as no image, which also avoids
        // dividing by zero below.
        if (image == null || image.Height == 0 || image.Width == 0)
        {
            thumbnailPictureBox.Image = null;
            thumbnailPictureBox.Tag = null;
            return;
        }

        // Tag keeps the full image; only the shown copy is resized.
        thumbnailPictureBox.Tag = image;

        float aspectRatio = (float)image.Width / image.Height;
        int width = 100;
        // A 200 by 100 image gives a ratio of 2 and a 100 by 50 thumbnail; a 50 by 100 image gives
        // 200 high, so it becomes 50 by 100.
        int height = (int)(100f / aspectRatio);
        // Only tall images go past 100; wide and square images keep a width of 100. A square image
        // gives ratio 1 and a 100 by 100 thumbnail.
        if (height > 100)
        {
            height = 100;
            width = (int)(100f * aspectRatio);
        }

        // The resized copy is what is shown; the original stays in Tag for templateSettings.
        thumbnailPictureBox.Image = new Bitmap(image, width, height);
    }
}
