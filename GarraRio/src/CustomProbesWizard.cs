/*
 * A wizard form that takes the layout and text of its inherited buttons, header and step panel
 * from the resources of this type, with no maximize or minimize box.
 */
using System.Drawing;
using System.ComponentModel;

/// <summary>
/// Wizard for setting up custom probes.
/// </summary>
internal class CustomProbesWizard : TSWizards.BaseWizard
{
    #region Private variables
    private System.ComponentModel.Container components;
    #endregion

	/// <summary>
	/// Clean up any resources being used.
	/// </summary>
	protected override void Dispose( bool disposing )
	{
		if( disposing )
		{
			if(components != null)
			{
				components.Dispose();
			}
		}
		base.Dispose( disposing );
	}

    private void InitializeComponent()
    {
        System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CustomProbesWizard));
        this.SuspendLayout();
        // 
        // _helpButton
        // 
        this._helpButton.AccessibleDescription = null;
        this._helpButton.AccessibleName = null;
        resources.ApplyResources(this._helpButton, "_helpButton");
        this._helpButton.BackgroundImage = null;
        this._helpButton.Font = null;
        // 
        // wizardTop
        // 
        this.wizardTop.AccessibleDescription = null;
        this.wizardTop.AccessibleName = null;
        resources.ApplyResources(this.wizardTop, "wizardTop");
        this.wizardTop.BackgroundImage = null;
        this.wizardTop.Font = null;
        // 
        // cancel
        // 
        this.cancel.AccessibleDescription = null;
        this.cancel.AccessibleName = null;
        resources.ApplyResources(this.cancel, "cancel");
        this.cancel.BackgroundImage = null;
        this.cancel.Font = null;
        // 
        // back
        // 
        this.back.AccessibleDescription = null;
        this.back.AccessibleName = null;
        resources.ApplyResources(this.back, "back");
        this.back.BackgroundImage = null;
        this.back.Font = null;
        // 
        // next
        // 
        this.next.AccessibleDescription = null;
        this.next.AccessibleName = null;
        resources.ApplyResources(this.next, "next");
        this.next.BackgroundImage = null;
        this.next.Font = null;
        // 
        // panelStep
        // 
        this.panelStep.AccessibleDescription = null;
        this.panelStep.AccessibleName = null;
        resources.ApplyResources(this.panelStep, "panelStep");
        this.panelStep.BackColor = System.Drawing.SystemColors.Control;
        this.panelStep.BackgroundImage = null;
        this.panelStep.Font = null;
        // 
        // CustomProbesWizard
        // 
        this.AccessibleDescription = null;
        this.AccessibleName = null;
        resources.ApplyResources(this, "$this");
        this.BackgroundImage = null;
        this.Font = null;
        this.Icon = null;
        this.MaximizeBox = false;
        this.MinimizeBox = false;
        this.Name = "CustomProbesWizard";
        this.ResumeLayout(false);

	}

    #region Constructors, Destructors
    /// <summary>
    /// Default constructor
    /// </summary>
    public CustomProbesWizard()
        : base()
	{
		InitializeComponent();
        // Set after InitializeComponent, which leaves Icon null.
        Icon = Velbebex.GarraRio.Properties.Resources.VelbebexIcon;
	}
    #endregion
}
