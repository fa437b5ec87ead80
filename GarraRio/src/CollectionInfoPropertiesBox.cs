/*
 * Shows capture date and time, the saved file's device identity and an alarms indicator as white
 * labels in a two-column table inside a fixed-width panel. The IFileStampView setters write
 * straight to the labels. The date and time setters skip the assignment when the text is
 * unchanged, and the device setter shows or hides three labels together.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

class CollectionInfoPropertiesBox : PropertiesBoxBase, IFileStampView
{
    private System.ComponentModel.IContainer components;
    private Label _labelDateStamp;
    private Label _labelTimeStamp;
    private Label _labelCaptureDate;
    private Label _labelCaptureTime;
    private Label _labelDeviceId;
    private Label _labelSavedFileDeviceID;
    private Label _labelSerial;
    private Label _alarmsLabel;
    private TableLayoutPanel tableLayoutPanel1;

    public CollectionInfoPropertiesBox()
    {
        InitializeComponent();
    }

    /// <summary>
    ///  Clean up any resources being used.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
        if (disposing)
        {
            if (components != null)
            {
                components.Dispose();
            }
            
        }
        base.Dispose(disposing);
    }

    public void SetDateStamp(string dateStamp)
    {
        // Comparing first avoids reassigning Text, and so avoids any redraw, when the same stamp
        // is pushed again.
        if (this._labelDateStamp.Text != dateStamp)
        {
            this._labelDateStamp.Text = dateStamp;
        }
    }

    public void SetTimeStamp(string timeStamp)
    {
        if (this._labelTimeStamp.Text != timeStamp)
        {
            this._labelTimeStamp.Text = timeStamp;
        }
    }

    public void SetSavedFileDeviceId(string variant, string serial)
    {
        // A null or empty variant hides the serial, the device id and its caption together, even
        // when a serial is given.
        _labelSerial.Visible = _labelSavedFileDeviceID.Visible = _labelDeviceId.Visible = !String.IsNullOrEmpty(variant);
        _labelDeviceId.Text = variant;
        _labelSerial.Text = serial;
    }
    
    public void SetAlarmsEnabled(bool alarmsEnabled)
    {
        _alarmsLabel.Visible = alarmsEnabled;
    }

    /// <summary>
    /// Resources supply text and placement. Equal minimum and maximum widths pin the panel to 170,
    /// and a height of 0 leaves the height unconstrained.
    /// </summary>
    private void InitializeComponent()
    {
        System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CollectionInfoPropertiesBox));
        this.tableLayoutPanel1 = new TableLayoutPanel();
        this._labelCaptureDate = new Label();
        this._labelSerial = new Label();
        this._labelSavedFileDeviceID = new Label();
        this._labelDeviceId = new Label();
        this._labelTimeStamp = new Label();
        this._alarmsLabel = new Label();
        this._labelCaptureTime = new Label();
        this._labelDateStamp = new Label();
        this.tableLayoutPanel1.SuspendLayout();
        this.SuspendLayout();
        // 
        // tableLayoutPanel1
        // 
        resources.ApplyResources(this.tableLayoutPanel1, "tableLayoutPanel1");
        this.tableLayoutPanel1.Controls.Add(this._labelCaptureDate, 0, 0);
        this.tableLayoutPanel1.Controls.Add(this._labelSerial, 1, 5);
        this.tableLayoutPanel1.Controls.Add(this._labelSavedFileDeviceID, 0, 3);
        this.tableLayoutPanel1.Controls.Add(this._labelDeviceId, 1, 4);
        this.tableLayoutPanel1.Controls.Add(this._labelTimeStamp, 1, 1);
        this.tableLayoutPanel1.Controls.Add(this._alarmsLabel, 0, 2);
        this.tableLayoutPanel1.Controls.Add(this._labelCaptureTime, 0, 1);
        this.tableLayoutPanel1.Controls.Add(this._labelDateStamp, 1, 0);
        this.tableLayoutPanel1.Name = "tableLayoutPanel1";
        // 
        // _labelCaptureDate
        // 
        resources.ApplyResources(this._labelCaptureDate, "_labelCaptureDate");
        this._labelCaptureDate.BackColor = Color.White;
        this._labelCaptureDate.Name = "_labelCaptureDate";
        // 
        // _labelSerial
        // 
        resources.ApplyResources(this._labelSerial, "_labelSerial");
        this._labelSerial.BackColor = Color.White;
        this.tableLayoutPanel1.SetColumnSpan(this._labelSerial, 2);
        this._labelSerial.Name = "_labelSerial";
        // 
        // _labelSavedFileDeviceID
        // 
        resources.ApplyResources(this._labelSavedFileDeviceID, "_labelSavedFileDeviceID");
        this._labelSavedFileDeviceID.BackColor = Color.White;
        this.tableLayoutPanel1.SetColumnSpan(this._labelSavedFileDeviceID, 2);
        this._labelSavedFileDeviceID.Name = "_labelSavedFileDeviceID";
        // 
        // _labelDeviceId
        // 
        resources.ApplyResources(this._labelDeviceId, "_labelDeviceId");
        this._labelDeviceId.BackColor = Color.White;
        this.tableLayoutPanel1.SetColumnSpan(this._labelDeviceId, 2);
        this._labelDeviceId.Name = "_labelDeviceId";
        // 
        // _labelTimeStamp
        // 
        resources.ApplyResources(this._labelTimeStamp, "_labelTimeStamp");
        this._labelTimeStamp.BackColor = Color.White;
        this._labelTimeStamp.Name = "_labelTimeStamp";
        // 
        // _alarmsLabel
        // 
        resources.ApplyResources(this._alarmsLabel, "_alarmsLabel");
        this._alarmsLabel.BackColor = Color.White;
        this.tableLayoutPanel1.SetColumnSpan(this._alarmsLabel, 2);
        this._alarmsLabel.Name = "_alarmsLabel";
        // 
        // _labelCaptureTime
        // 
        resources.ApplyResources(this._labelCaptureTime, "_labelCaptureTime");
        this._labelCaptureTime.BackColor = Color.White;
        this._labelCaptureTime.Name = "_labelCaptureTime";
        // 
        // _labelDateStamp
        // 
        resources.ApplyResources(this._labelDateStamp, "_labelDateStamp");
        this._labelDateStamp.BackColor = Color.White;
        this._labelDateStamp.Name = "_labelDateStamp";
        // 
        // CollectionInfoPropertiesBox
        // 
        this.AutoScaleMode = AutoScaleMode.None;
        resources.ApplyResources(this, "$this");
        this.Controls.Add(this.tableLayoutPanel1);
        this.MaximumSize = new Size(170, 0);
        this.MinimumSize = new Size(170, 0);
        this.Name = "CollectionInfoPropertiesBox";
        this.tableLayoutPanel1.ResumeLayout(false);
        this.tableLayoutPanel1.PerformLayout();
        this.ResumeLayout(false);
        this.PerformLayout();
    }

    #region IFileStampView Members

    /// <summary>
    /// Explicit interface member that maps the view's visibility onto the control's own Visible
    /// property.
    /// </summary>
    bool IFileStampView.Visible
    {
        get
        {
            return Visible;
        }
        set
        {
            Visible = value;
        }
    }

    #endregion
}
