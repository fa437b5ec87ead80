using System;
using System.ComponentModel;
using System.Drawing;
using System.Collections;
using System.Windows.Forms;

namespace Velbebex.GarraRio
{
	/// <summary>
	/// Displays a color-coded tree that shows your existing custom probes
	/// </summary>
	partial class ProbeTreePanel
	{
		ProbeTreeModel _model;
		readonly TreeView _tree;
		readonly TreeNode _firstCategoryNode;
		readonly TreeNode _secondCategoryNode;
		readonly TreeNode _thirdCategoryNode;
		readonly Hashtable _probeLookup;
		readonly Hashtable _nodeLookup;
		readonly Hashtable _categoryLookup;

		/// <summary>
		/// Constructs a new ProbeTreePanel to display your custom probes
		/// </summary>
		/// <param name="gui">The TreeView that will be displayed on the GarraRio Application's interface</param>
		public ProbeTreePanel( TreeView gui )
		{
			// Adds references to remote handling methods and a private ImageList to display icons
			_tree = gui;
			// Right-clicking a TreeView does not move the selection by itself. Without this
			// handler a context menu would act on the previously selected node.
			_tree.MouseDown += new MouseEventHandler( this.OnTreeMouseDown );
			// Images are indexed in the order they are added: grey is 0, tick is 1, probe is 2.
			// The category nodes below rely on index 2, so changing this order changes their
			// icons.
			ImageList oImgList = new ImageList();
			oImgList.Images.Add( ProbeIcons.ProbeGreyImage() );
			oImgList.Images.Add( ProbeIcons.ProbeTickImage() );
			oImgList.Images.Add( ProbeIcons.ProbeImage() );
			_tree.ImageList = oImgList;

			// Builds the Hashtables
			_categoryLookup = new Hashtable();
			_probeLookup = new Hashtable();
			_nodeLookup = new Hashtable();

			// Creates the model behind the tree
			_model = new ProbeTreeModel();

			// Populates the TreeView with the user's custom probes
			_firstCategoryNode = new TreeNode( Velbebex.GarraRio.Properties.Resources.ep );
			_tree.Nodes.Add( _firstCategoryNode );
			// SelectedImageIndex is set as well so the icon stays the same when the node is
			// selected.
			_firstCategoryNode.ImageIndex = 2;
			_firstCategoryNode.SelectedImageIndex = 2;
			_secondCategoryNode = new TreeNode( Velbebex.GarraRio.Properties.Resources.eq );
			_tree.Nodes.Add( _secondCategoryNode );
			_secondCategoryNode.ImageIndex = 2;
			_secondCategoryNode.SelectedImageIndex = 2;
			_thirdCategoryNode = new TreeNode( Velbebex.GarraRio.Properties.Resources.er );
			_tree.Nodes.Add( _thirdCategoryNode );
			_thirdCategoryNode.ImageIndex = 2;
			_thirdCategoryNode.SelectedImageIndex = 2;

			// GetNodesBounds counts only the children of expanded nodes.
			_tree.ExpandAll();
		}

		/// <summary>
		/// Gets a TreeView representing your custom probes
		/// </summary>
		public TreeView TreeView
		{
			get { return _tree; }
		}

		/// <summary>
		/// Gets the bounding rectangle of the nodes (relative to the TreeView's top-left corner)
		/// </summary>
		/// <returns>An integer size that represents the width and height of the bounding rectangle</returns>
		public Size GetContentSize()
		{
			// The union starts from Rectangle.Empty at (0,0), so the size runs from the tree's
			// top-left corner to the far edge of the nodes. For example, a single node at (19,0)
			// sized 80x16 gives a size of 99x16, not 80x16. An empty tree gives 0x0.
			return GetNodesBounds( _tree.Nodes ).Size;
		}

		/// <summary>
		/// Recursively iterates through a TreeNodeCollection to calculate the controls bounding rectangle
		/// </summary>
		/// <param name="oCollectedNodes">A TreeNodeCollection taken from the TreeView</param>
		/// <returns>A Rectangle bounding all the nodes</returns>
		Rectangle GetNodesBounds( TreeNodeCollection oCollectedNodes )
		{
			// Starting from the empty rectangle pins the union's top-left to the origin. Starting
			// from the first node's bounds would measure only the nodes and drop the indent.
			Rectangle oClientRect = Rectangle.Empty;

			for ( int nNode = 0; nNode < oCollectedNodes.Count; nNode ++ )	// Processes each TreeNode in turn
			{
				// Stores the TreeNode's size and location, including its children (if expanded)
				Rectangle oRegion = oCollectedNodes[ nNode ].Bounds;
				// Children of collapsed nodes are not on screen, so they are left out of the
				// bounds.
				if ( oCollectedNodes[ nNode ].IsExpanded )
				{
					Rectangle oCollectiveRectangle = GetNodesBounds( oCollectedNodes[ nNode ].Nodes );
					oRegion = Rectangle.Union( oRegion, oCollectiveRectangle );
				}

				// Adds to the rectangle that bounds all TreeNodes
				oClientRect = Rectangle.Union( oClientRect, oRegion );
			}

			// An empty collection returns Rectangle.Empty.
			return oClientRect;
		}

		/// <summary>
		/// Detects right mouse presses to select TreeNodes before the context menu is shown
		/// </summary>
		/// <param name="sender">The TreeView that the TreeNodes sit upon</param>
		/// <param name="e">The MouseEventArgs that dictate mouse actions</param>
		void OnTreeMouseDown( object sender, MouseEventArgs e )
		{
			// Detects right mouse presses to play nice with the context menu
			if ( e.Button == MouseButtons.Right )
			{
				// Finds the TreeNode under the mouse press
				TreeNode oTarget = _tree.GetNodeAt( e.X, e.Y );

				// If the mouse is over a TreeNode, selects it
				if ( oTarget != null )
				{
					_tree.SelectedNode = oTarget;
				}
			}
		}
	}

	/// <summary>
	/// Displays an 'introduction' wizard step for editing a custom probe, with a link to the custom ranges step
	/// </summary>
	partial class EditProbeIntroStep : TSWizards.BaseExteriorStep
	{
		readonly WizardSequencer _sequencer;
		/// <summary>
		/// This is cleared by the jump button and by Next, and is read only through
		/// UpdateJumpButtonVisibility.
		/// </summary>
		bool _jumpEnabled;

		System.Windows.Forms.Button _jumpToCustomRanges;
		Label _descriptionLabel;

		/// <summary>
		/// InitializeComponent here never assigns this, so the null check in Dispose skips it.
		/// </summary>
		System.ComponentModel.Container components;

		/// <summary>
		/// Dispose of the form
		/// </summary>
		/// <param name="disposing">True if resources are being disposed, false otherwise</param>
		protected override void Dispose( bool disposing )
		{
			if ( disposing && components != null )
			{
				components.Dispose();
			}
			base.Dispose( disposing );
		}

		/// <summary>
		/// Initialises form components (and aligns the controls to Windows design guidelines)
		/// </summary>
		void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager( typeof( EditProbeIntroStep ) );
			this._jumpToCustomRanges = new System.Windows.Forms.Button();
			this._descriptionLabel = new System.Windows.Forms.Label();
			this.SuspendLayout();
			// 
			// Description
			// 
			this.Description.AccessibleDescription = null;
			this.Description.AccessibleName = null;
			resources.ApplyResources( this.Description, "Description" );
			//
			// _jumpToCustomRanges
			// 
			this._jumpToCustomRanges.AccessibleDescription = null;
			this._jumpToCustomRanges.AccessibleName = null;
			resources.ApplyResources( this._jumpToCustomRanges, "_jumpToCustomRanges" );
			this._jumpToCustomRanges.BackgroundImage = null;
			this._jumpToCustomRanges.Font = null;
			this._jumpToCustomRanges.Name = "_jumpToCustomRanges";
			this._jumpToCustomRanges.Click += new System.EventHandler( this.OnJumpButtonClick );
			// 
			// _descriptionLabel
			// 
			this._descriptionLabel.AccessibleDescription = null;
			this._descriptionLabel.AccessibleName = null;
			resources.ApplyResources( this._descriptionLabel, "_descriptionLabel" );
			this._descriptionLabel.Font = null;
			this._descriptionLabel.Name = "_descriptionLabel";
            // 
			// EditProbeIntroStep
			// 
			this.AccessibleDescription = null;
			this.AccessibleName = null;
			resources.ApplyResources( this, "$this" );
			this.BackgroundImage = null;
			this.Controls.Add( this._descriptionLabel );
			this.Controls.Add( this._jumpToCustomRanges );
			this.Font = null;
			this.Name = "EditProbeIntroStep";
			StepHelpRequested += new HelpEventHandler( OnHelpRequested );
			this.Controls.SetChildIndex( this._jumpToCustomRanges, 0 );
			this.Controls.SetChildIndex( this._descriptionLabel, 0 );
			this.Controls.SetChildIndex( this.Description, 0 );
			this.ResumeLayout( false );
		}

		/// <summary>
		/// Gets or sets the text of the button used to open the range selection step in the wizard
		/// </summary>
		public string JumpButtonText {
			get { return _jumpToCustomRanges.Text; }
			set { _jumpToCustomRanges.Text = value; }
		}

		/// <summary>
		/// Sets the visibility of the link to jump to the custom ranges step based on the app state
		/// </summary>
		void UpdateJumpButtonVisibility()
		{
			// The button shows only while _jumpEnabled is set and _probe.AutoManageRanges is false. It is
			// worked out only when the step is shown, so clearing _jumpEnabled takes effect the
			// next time the step appears.
			_jumpToCustomRanges.Visible = _jumpEnabled && ! _probe.AutoManageRanges;
		}

		/// <summary>
		/// Jumps to the custom ranges step of the wizard
		/// </summary>
		/// <param name="sender">The button that was clicked</param>
		/// <param name="e">The EventArgs describing the button press</param>
		void OnJumpButtonClick( object sender, EventArgs e )
		{
			// Shows the custom ranges step in the wizard
			_sequencer.GoBack();

			// Disables the button on this step
			_jumpEnabled = false;

			// Records the step of the wizard
			UiLog.Write( "Edit probe intro: Jump to custom ranges clicked." );
		}

		/// <summary>
		/// Determines whether the jump probe link is visible
		/// </summary>
		/// <param name="e">The ShowStepEventArgs describing the wizard state</param>
		protected override void OnShowStep( TSWizards.ShowStepEventArgs e )
		{
			base.OnShowStep( e );
			// This is recomputed on every show because the flag and the probe state can change
			// while other steps are open.
			UpdateJumpButtonVisibility();
		}

        /// <summary>
        /// Called when the wizard's 'Next' button is clicked
        /// </summary>
        protected override void OnNext()
        {
            base.OnNext();

            // Hides the Jump to custom ranges step link on this page
            _jumpEnabled = false;
        }

		/// <summary>
		/// Jumps to the help file section relevant to this step
		/// </summary>
		/// <param name="sender">The wizard's HelpButton</param>
		/// <param name="e">The EventArgs describing the help button click</param>
		void OnHelpRequested( object sender, HelpEventArgs e )
		{
			// Prevents further processing of the event
			e.Handled = true;

			// Shows the associated help file
			HelpService.ShowHelp( HelpNavigator.Topic, "EditCustomProbe.htm" );

			// Records the step of the wizard
			UiLog.Write( "Edit probe intro: Help requested." );
		}
	}

	/// <summary>
	/// Displays an 'introduction' wizard step with an option to disable it for future use
	/// </summary>
	class NewProbeIntroStep : TSWizards.BaseExteriorStep
	{
		System.Windows.Forms.LinkLabel _whatIsLink;
		System.Windows.Forms.CheckBox _dontShowAgainCheck;
		Label _introLabel;

		System.ComponentModel.Container components;

		/// <summary>
		/// Dispose of the form
		/// </summary>
		/// <param name="disposing">True if resources are being disposed, false otherwise</param>
		protected override void Dispose( bool disposing )
		{
			if ( disposing && components != null )
			{
				components.Dispose();
			}
			base.Dispose( disposing );
		}

		/// <summary>
		/// Initialises form components (and aligns the controls to Windows design guidelines)
		/// </summary>
		void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager( typeof( NewProbeIntroStep ) );
			this._whatIsLink = new System.Windows.Forms.LinkLabel();
			this._dontShowAgainCheck = new System.Windows.Forms.CheckBox();
			this._introLabel = new System.Windows.Forms.Label();
			this.SuspendLayout();
			//
			// Description
			//
			this.Description.AccessibleDescription = null;
			this.Description.AccessibleName = null;
			resources.ApplyResources( this.Description, "Description" );
			//
			// _whatIsLink
			//
			this._whatIsLink.AccessibleDescription = null;
			this._whatIsLink.AccessibleName = null;
			resources.ApplyResources( this._whatIsLink, "_whatIsLink" );
			this._whatIsLink.Font = null;
			this._whatIsLink.Name = "_whatIsLink";
			this._whatIsLink.TabStop = true;
			this._whatIsLink.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler( NewProbeIntroStep.OnWhatIsLinkClicked );
			//
			// _dontShowAgainCheck
			//
			resources.ApplyResources( this._dontShowAgainCheck, "_dontShowAgainCheck" );
			this._dontShowAgainCheck.BackgroundImage = null;
			this._dontShowAgainCheck.Name = "_dontShowAgainCheck";
			//
			// _introLabel
			//
			this._introLabel.AccessibleDescription = null;
			this._introLabel.AccessibleName = null;
			resources.ApplyResources( this._introLabel, "_introLabel" );
			this._introLabel.Font = null;
			this._introLabel.Name = "_introLabel";
			//
			// NewProbeIntroStep
			//
			this.AccessibleDescription = null;
			this.AccessibleName = null;
			resources.ApplyResources( this, "$this" );
			this.BackgroundImage = null;
			this.Controls.Add( this._introLabel );
			this.Controls.Add( this._dontShowAgainCheck );
			this.Controls.Add( this._whatIsLink );
			this.Font = null;
			this.Name = "NewProbeIntroStep";
			this.StepHelpRequested += new System.Windows.Forms.HelpEventHandler( NewProbeIntroStep.OnHelpRequested );
			this.Controls.SetChildIndex( this._whatIsLink, 0 );
			this.Controls.SetChildIndex( this._dontShowAgainCheck, 0 );
			this.Controls.SetChildIndex( this._introLabel, 0 );
			this.Controls.SetChildIndex( this.Description, 0 );
			this.ResumeLayout( false );
		}

		/// <summary>
		/// Constructs a new NewProbeIntroStep
		/// </summary>
		public NewProbeIntroStep()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Determines whether the user wants this form to show up in the future
		/// </summary>
		/// <param name="e">The CancelEventArgs that trigger the page change</param>
		protected override void OnValidateStep( CancelEventArgs e )
		{
			// Saves the user's setting
			SettingsStore.GetInstance().SetValue( "dontshow", "CustomProbeWizardIntro", _dontShowAgainCheck.Checked );

			// Records the step of the wizard
			UiLog.Write( "New probe intro: Step validated." );
		}

		/// <summary>
		/// Jumps to the help file section relevant to this step
		/// </summary>
		/// <param name="sender">The wizard's HelpButton</param>
		/// <param name="e">The EventArgs describing the help button click</param>
		static void OnHelpRequested( object sender, HelpEventArgs e )
		{
			// Prevents further processing of the event
			e.Handled = true;

			// Shows the associated help file
			HelpService.ShowHelp( HelpNavigator.Topic, "CreateNewCustomProbe.htm" );

			// Records the step of the wizard
			UiLog.Write( "New probe intro: Help requested." );
		}

		/// <summary>
		/// Displays help file explaining the types of probes (differential, current, and so on)
		/// </summary>
		/// <param name="sender">The LinkLabel mentioning probe category</param>
		/// <param name="e">The EventArgs describing the link press</param>
		static void OnWhatIsLinkClicked( object sender, LinkLabelLinkClickedEventArgs e )
		{
			// Shows the associated help file
			HelpService.ShowHelp( HelpNavigator.Topic, "CustomProbesDialog.htm#what" );

			// Records the step of the wizard
			UiLog.Write( "New probe intro: Explain probe categories link clicked." );
		}
	}

	/// <summary>
	/// Allows to user to define whether or not the probe's ranges are managed automatically
	/// </summary>
	partial class ProbeAutoRangesStep : TSWizards.BaseInteriorStep
	{
		private readonly WizardSequencer _sequencer;

		System.Windows.Forms.Label _explanationLabel;
		System.Windows.Forms.RadioButton _autoManageRadio;
		System.Windows.Forms.RadioButton _manualManageRadio;
		Label _autoManageLabel;
		Label _manualManageLabel;
		System.Windows.Forms.LinkLabel _whatIsAutoRangingLink;
		System.Windows.Forms.CheckBox _autoRangingCheck;

		System.ComponentModel.Container components;

		/// <summary>
		/// Dispose of the form
		/// </summary>
		/// <param name="disposing">True if resources are being disposed, false otherwise</param>
		protected override void Dispose( bool disposing )
		{
			if ( disposing && components != null )
			{
				components.Dispose();
			}
			base.Dispose( disposing );
		}

		/// <summary>
		/// Initialises form components (and aligns the controls to Windows design guidelines)
		/// </summary>
		void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager( typeof( ProbeAutoRangesStep ) );
			this._explanationLabel = new System.Windows.Forms.Label();
			this._autoManageRadio = new System.Windows.Forms.RadioButton();
			this._manualManageRadio = new System.Windows.Forms.RadioButton();
			this._autoManageLabel = new System.Windows.Forms.Label();
			this._manualManageLabel = new System.Windows.Forms.Label();
			this._autoRangingCheck = new System.Windows.Forms.CheckBox();
			this._whatIsAutoRangingLink = new System.Windows.Forms.LinkLabel();
			this.SuspendLayout();
			//
			// Description
			//
			this.Description.AccessibleDescription = null;
			this.Description.AccessibleName = null;
			resources.ApplyResources( this.Description, "Description" );
			//
			// _explanationLabel
			//
			this._explanationLabel.AccessibleDescription = null;
			this._explanationLabel.AccessibleName = null;
			resources.ApplyResources( this._explanationLabel, "_explanationLabel" );
			this._explanationLabel.Font = null;
			this._explanationLabel.Name = "_explanationLabel";
			//
			// _autoManageRadio
			//
			this._autoManageRadio.AccessibleDescription = null;
			this._autoManageRadio.AccessibleName = null;
			resources.ApplyResources( this._autoManageRadio, "_autoManageRadio" );
			this._autoManageRadio.BackgroundImage = null;
			this._autoManageRadio.Checked = true;
			this._autoManageRadio.Font = null;
			this._autoManageRadio.Name = "_autoManageRadio";
			this._autoManageRadio.TabStop = true;
			this._autoManageRadio.CheckedChanged += new System.EventHandler( this.OnAutoManageCheckedChanged );
			//
			// _manualManageRadio
			//
			this._manualManageRadio.AccessibleDescription = null;
			this._manualManageRadio.AccessibleName = null;
			resources.ApplyResources( this._manualManageRadio, "_manualManageRadio" );
			this._manualManageRadio.BackgroundImage = null;
			this._manualManageRadio.Font = null;
			this._manualManageRadio.Name = "_manualManageRadio";
			this._manualManageRadio.CheckedChanged += new System.EventHandler( this.OnManualManageCheckedChanged );
			//
			// _autoManageLabel
			//
			this._autoManageLabel.AccessibleDescription = null;
			this._autoManageLabel.AccessibleName = null;
			resources.ApplyResources( this._autoManageLabel, "_autoManageLabel" );
			this._autoManageLabel.Font = null;
			this._autoManageLabel.Name = "_autoManageLabel";
			//
			// _manualManageLabel
			//
			this._manualManageLabel.AccessibleDescription = null;
			this._manualManageLabel.AccessibleName = null;
			resources.ApplyResources( this._manualManageLabel, "_manualManageLabel" );
			this._manualManageLabel.Font = null;
			this._manualManageLabel.Name = "_manualManageLabel";
			//
			// _autoRangingCheck
			//
			this._autoRangingCheck.AccessibleDescription = null;
			this._autoRangingCheck.AccessibleName = null;
			resources.ApplyResources( this._autoRangingCheck, "_autoRangingCheck" );
			this._autoRangingCheck.BackgroundImage = null;
			this._autoRangingCheck.Name = "_autoRangingCheck";
			this._autoRangingCheck.UseVisualStyleBackColor = false;
			this._autoRangingCheck.Click += new System.EventHandler( this.OnAutoRangingCheckClick );
			//
			// _whatIsAutoRangingLink
			//
			this._whatIsAutoRangingLink.AccessibleDescription = null;
			this._whatIsAutoRangingLink.AccessibleName = null;
			resources.ApplyResources( this._whatIsAutoRangingLink, "_whatIsAutoRangingLink" );
			this._whatIsAutoRangingLink.Font = null;
			this._whatIsAutoRangingLink.Name = "_whatIsAutoRangingLink";
			this._whatIsAutoRangingLink.TabStop = true;
			this._whatIsAutoRangingLink.LinkClicked += new LinkLabelLinkClickedEventHandler( this.OnWhatIsAutoRangingLinkClicked );
			//
			// ProbeAutoRangesStep
			//
			this.AccessibleDescription = null;
			this.AccessibleName = null;
			resources.ApplyResources( this, "$this" );
			this.BackgroundImage = null;
			this.Controls.Add( this._whatIsAutoRangingLink );
			this.Controls.Add( this._autoRangingCheck );
			this.Controls.Add( this._manualManageLabel );
			this.Controls.Add( this._autoManageLabel );
			this.Controls.Add( this._manualManageRadio );
			this.Controls.Add( this._autoManageRadio );
			this.Controls.Add( this._explanationLabel );
			this.Font = null;
			this.Name = "ProbeAutoRangesStep";
			this.StepHelpRequested += new System.Windows.Forms.HelpEventHandler( this.OnHelpRequested );
			this.Controls.SetChildIndex( this._explanationLabel, 0 );
			this.Controls.SetChildIndex( this._autoManageRadio, 0 );
			this.Controls.SetChildIndex( this._manualManageRadio, 0 );
			this.Controls.SetChildIndex( this._autoManageLabel, 0 );
			this.Controls.SetChildIndex( this.Description, 0 );
			this.Controls.SetChildIndex( this._manualManageLabel, 0 );
			this.Controls.SetChildIndex( this._autoRangingCheck, 0 );
			this.Controls.SetChildIndex( this._whatIsAutoRangingLink, 0 );
			this.ResumeLayout( false );
			this.PerformLayout();
		}

		/// <summary>
		/// Initialises a new instance of the ProbeAutoRangesStep class
		/// </summary>
		/// <param name="sequencer">A reference to the wizard responsible for managing the steps of probe creation</param>
		public ProbeAutoRangesStep( WizardSequencer sequencer )
		{
			// Saves the reference to the state of the wizard
			_probe = sequencer.a();
			_sequencer = sequencer;

			InitializeComponent();
		}

		/// <summary>
		/// Populates the controls with the background state
		/// </summary>
		void LoadState()
		{
			if ( _probe.AutoManageRanges )
			{
				_autoManageRadio.Checked = true;
			}
			else
			{
				_manualManageRadio.Checked = true;
			}

			// The check box is loaded only when ranges are auto-managed. Otherwise it keeps
			// whatever state it already had, and validation ignores it anyway.
			if ( _probe.AutoManageRanges )
			{
				_autoRangingCheck.Checked = _probe.AutoRanging;
			}
		}

		/// <summary>
		/// Toggles the enabled state of the controls related to auto-ranging
		/// </summary>
		void UpdateAutoRangingControls()
		{
			bool bLinked = _autoManageRadio.Checked;
			_autoRangingCheck.Enabled = bLinked;
			_whatIsAutoRangingLink.Enabled = bLinked;
		}

		/// <summary>
		/// Updates the wizard form when the step is displayed
		/// </summary>
		/// <param name="e">A description of the state of the wizard</param>
		protected override void OnShowStep( TSWizards.ShowStepEventArgs e )
		{
			base.OnShowStep( e );

			// Setting a radio's Checked here raises CheckedChanged when the value changes. Showing
			// the step can therefore write a "selected" entry to the log even though the user has
			// not clicked.
			LoadState();
			// This call is still needed, because CheckedChanged does not fire when the radio
			// already holds the loaded value, and the controls would keep their old enabled state.
			UpdateAutoRangingControls();
		}

		/// <summary>
		/// Rationalises the use of the state radio buttons
		/// </summary>
		/// <param name="sender">The radio button that was checked</param>
		/// <param name="e">The EventArgs describing the check operation</param>
		void OnAutoManageCheckedChanged( object sender, EventArgs e )
		{
			// A switch raises CheckedChanged on both radios, once for the one that unchecks and
			// once for the one that checks. This guard makes only the newly checked radio log and
			// refresh.
			if ( _autoManageRadio.Checked )
			{
				// Records the step of the wizard
				UiLog.Write( "Range management step: Auto-manage ranges selected." );

				// Updates the controls related to auto-ranging
				UpdateAutoRangingControls();
			}
		}

		/// <summary>
		/// Rationalises the use of the state radio buttons
		/// </summary>
		/// <param name="sender">The radio button that was checked</param>
		/// <param name="e">The EventArgs describing the check operation</param>
		void OnManualManageCheckedChanged( object sender, EventArgs e )
		{
			if ( _manualManageRadio.Checked )
			{
				// Records the step of the wizard
				UiLog.Write( "Range management step: Manually manage ranges selected." );

				// Updates the controls related to auto-ranging
				UpdateAutoRangingControls();
			}
		}

		/// <summary>
		/// Saves the user's choice of range management technique
		/// </summary>
		/// <param name="e">The CancelEventArgs ignored by this wizard form</param>
		protected override void OnValidateStep( CancelEventArgs e )
		{
			bool bAutoRange = _autoManageRadio.Checked;
			_probe.AutoManageRanges = bAutoRange;
			// The second flag can only be true when ranges are auto-managed. For example, manual
			// management with the box still ticked stores false and false.
			_probe.AutoRanging = bAutoRange && _autoRangingCheck.Checked;

			// Indicates whether the custom ranges step is still required
			_sequencer.ApplyStepLinks();
		}

		/// <summary>
		/// Notes state of the auto-ranging checkbox in the session log
		/// </summary>
		/// <param name="sender">The CheckBox that was pressed</param>
		/// <param name="e">The EventArgs describing the check action</param>
		void OnAutoRangingCheckClick( object sender, EventArgs e )
		{
			// Records the step of the wizard
			UiLog.Write( "Range management step: Auto-ranging {0}.", _autoRangingCheck.Checked ? "enabled" : "disabled" );
		}

		/// <summary>
		/// Jumps to the help file section relevant to this step
		/// </summary>
		/// <param name="sender">The wizard's HelpButton</param>
		/// <param name="e">The EventArgs describing the help button click</param>
		void OnHelpRequested( object sender, HelpEventArgs e )
		{
			// Prevents further processing of the event
			e.Handled = true;

			// Shows the associated help file
			HelpService.ShowHelp( HelpNavigator.Topic, "RangeManagementDialog.htm" );

			// Records the step of the wizard
			UiLog.Write( "Range management step: Help requested." );
		}

		/// <summary>
		/// Displays the help for the related range management dialog
		/// </summary>
		/// <param name="sender">The LinkLabel for accessing the "What is auto-ranging" help page</param>
		/// <param name="e">The EventArgs describing the linklabelclicked event</param>
		void OnWhatIsAutoRangingLinkClicked( object sender, LinkLabelLinkClickedEventArgs e )
		{
			// Shows the associated help file
			HelpService.ShowHelp( HelpNavigator.Topic, "RangeManagementDialog.htm" );

			// Records the step of the wizard
			UiLog.Write( "Range management step: 'What is auto-ranging' link clicked." );
		}
	}

	/// <summary>
	/// Displays 2 textboxes for modifying the name and description of the custom probe
	/// </summary>
	partial class ProbeDescriptionStep : TSWizards.BaseInteriorStep
	{
		/// <summary>
		/// Two resource strings joined by a blank line. It is built once in the constructor and
		/// shown as a warning when a name is reformatted.
		/// </summary>
		private readonly string _duplicateNameMessage;
		private readonly WizardSequencer _sequencer;
		System.Windows.Forms.Label _nameLabel;
		System.Windows.Forms.TextBox _name;
		Label _descriptionLabel;
		System.Windows.Forms.TextBox _description;
		/// <summary>
		/// Errors and warnings use separate providers, so each can have its own icon and message
		/// and each can be cleared on its own.
		/// </summary>
		ErrorProvider _errorProvider;
		ErrorProvider _warningProvider;

		/// <summary>
		/// This container owns both ErrorProviders and disposes them in Dispose.
		/// </summary>
		System.ComponentModel.IContainer components;

		/// <summary>
		/// Dispose of the form
		/// </summary>
		/// <param name="disposing">True if resources are being disposed, false otherwise</param>
		protected override void Dispose( bool disposing )
		{
			if ( disposing && components != null )
			{
				components.Dispose();
			}
			base.Dispose( disposing );
		}

		/// <summary>
		/// Initialises form components (and aligns the controls to Windows design guidelines)
		/// </summary>
		void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager( typeof( ProbeDescriptionStep ) );
			this._nameLabel = new System.Windows.Forms.Label();
			this._name = new System.Windows.Forms.TextBox();
			this._descriptionLabel = new System.Windows.Forms.Label();
			this._description = new System.Windows.Forms.TextBox();
			this._errorProvider = new System.Windows.Forms.ErrorProvider( this.components );
			this._warningProvider = new System.Windows.Forms.ErrorProvider( this.components );
			((System.ComponentModel.ISupportInitialize)(this._errorProvider)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this._warningProvider)).BeginInit();
			this.SuspendLayout();
			// 
			// Description
			// 
			this.Description.AccessibleDescription = null;
			this.Description.AccessibleName = null;
			resources.ApplyResources( this.Description, "Description" );
			this._errorProvider.SetError( this.Description, resources.GetString( "Description.Error" ) );
			this._warningProvider.SetError( this.Description, resources.GetString( "Description.Error1" ) );
			this.Description.Font = null;
			this._warningProvider.SetIconAlignment( this.Description, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject( "Description.IconAlignment" ))) );
			this._errorProvider.SetIconAlignment( this.Description, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject( "Description.IconAlignment1" ))) );
			this._errorProvider.SetIconPadding( this.Description, ((int)(resources.GetObject( "Description.IconPadding" ))) );
			this._warningProvider.SetIconPadding( this.Description, ((int)(resources.GetObject( "Description.IconPadding1" ))) );
			// 
			// _nameLabel
			// 
			this._nameLabel.AccessibleDescription = null;
			this._nameLabel.AccessibleName = null;
			resources.ApplyResources( this._nameLabel, "_nameLabel" );
			this._errorProvider.SetError( this._nameLabel, resources.GetString( "_nameLabel.Error" ) );
			this._warningProvider.SetError( this._nameLabel, resources.GetString( "_nameLabel.Error1" ) );
			this._nameLabel.Font = null;
			this._warningProvider.SetIconAlignment( this._nameLabel, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject( "_nameLabel.IconAlignment" ))) );
			this._errorProvider.SetIconAlignment( this._nameLabel, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject( "_nameLabel.IconAlignment1" ))) );
			this._errorProvider.SetIconPadding( this._nameLabel, ((int)(resources.GetObject( "_nameLabel.IconPadding" ))) );
			this._warningProvider.SetIconPadding( this._nameLabel, ((int)(resources.GetObject( "_nameLabel.IconPadding1" ))) );
			this._nameLabel.Name = "_nameLabel";
			// 
			// _name
			// 
			this._name.AccessibleDescription = null;
			this._name.AccessibleName = null;
			resources.ApplyResources( this._name, "_name" );
			this._name.BackColor = System.Drawing.SystemColors.Window;
			this._name.BackgroundImage = null;
			this._name.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this._errorProvider.SetError( this._name, resources.GetString( "_name.Error" ) );
			this._warningProvider.SetError( this._name, resources.GetString( "_name.Error1" ) );
			this._errorProvider.SetIconAlignment( this._name, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject( "_name.IconAlignment" ))) );
			this._warningProvider.SetIconAlignment( this._name, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject( "_name.IconAlignment1" ))) );
			this._warningProvider.SetIconPadding( this._name, ((int)(resources.GetObject( "_name.IconPadding" ))) );
			this._errorProvider.SetIconPadding( this._name, ((int)(resources.GetObject( "_name.IconPadding1" ))) );
			this._name.Name = "_name";
			// 
			// _descriptionLabel
			// 
			this._descriptionLabel.AccessibleDescription = null;
			this._descriptionLabel.AccessibleName = null;
			resources.ApplyResources( this._descriptionLabel, "_descriptionLabel" );
			this._errorProvider.SetError( this._descriptionLabel, resources.GetString( "_descriptionLabel.Error" ) );
			this._warningProvider.SetError( this._descriptionLabel, resources.GetString( "_descriptionLabel.Error1" ) );
			this._descriptionLabel.Font = null;
			this._warningProvider.SetIconAlignment( this._descriptionLabel, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject( "_descriptionLabel.IconAlignment" ))) );
			this._errorProvider.SetIconAlignment( this._descriptionLabel, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject( "_descriptionLabel.IconAlignment1" ))) );
			this._errorProvider.SetIconPadding( this._descriptionLabel, ((int)(resources.GetObject( "_descriptionLabel.IconPadding" ))) );
			this._warningProvider.SetIconPadding( this._descriptionLabel, ((int)(resources.GetObject( "_descriptionLabel.IconPadding1" ))) );
			this._descriptionLabel.Name = "_descriptionLabel";
			// 
			// _description
			// 
			this._description.AccessibleDescription = null;
			this._description.AccessibleName = null;
			resources.ApplyResources( this._description, "_description" );
			this._description.BackColor = System.Drawing.SystemColors.Window;
			this._description.BackgroundImage = null;
			this._description.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this._errorProvider.SetError( this._description, resources.GetString( "_description.Error" ) );
			this._warningProvider.SetError( this._description, resources.GetString( "_description.Error1" ) );
			this._errorProvider.SetIconAlignment( this._description, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject( "_description.IconAlignment" ))) );
			this._warningProvider.SetIconAlignment( this._description, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject( "_description.IconAlignment1" ))) );
			this._warningProvider.SetIconPadding( this._description, ((int)(resources.GetObject( "_description.IconPadding" ))) );
			this._errorProvider.SetIconPadding( this._description, ((int)(resources.GetObject( "_description.IconPadding1" ))) );
			this._description.Name = "_description";
			// 
			// _errorProvider
			//
			this._errorProvider.ContainerControl = this;
			resources.ApplyResources( this._errorProvider, "_errorProvider" );
			// 
			// _warningProvider
			// 
			this._warningProvider.ContainerControl = this;
			resources.ApplyResources( this._warningProvider, "_warningProvider" );
			// 
			// ProbeDescriptionStep
			// 
			this.AccessibleDescription = null;
			this.AccessibleName = null;
			resources.ApplyResources( this, "$this" );
			this.BackgroundImage = null;
			this.Controls.Add( this._descriptionLabel );
			this.Controls.Add( this._nameLabel );
			this.Controls.Add( this._name );
			this.Controls.Add( this._description );
			this._errorProvider.SetError( this, resources.GetString( "$this.Error" ) );
			this._warningProvider.SetError( this, resources.GetString( "$this.Error1" ) );
			this.Font = null;
			this._errorProvider.SetIconAlignment( this, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject( "$this.IconAlignment" ))) );
			this._warningProvider.SetIconAlignment( this, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject( "$this.IconAlignment1" ))) );
			this._errorProvider.SetIconPadding( this, ((int)(resources.GetObject( "$this.IconPadding" ))) );
			this._warningProvider.SetIconPadding( this, ((int)(resources.GetObject( "$this.IconPadding1" ))) );
			this.Name = "ProbeDescriptionStep";
			this.StepHelpRequested += new System.Windows.Forms.HelpEventHandler( this.OnHelpRequested );
			this.Controls.SetChildIndex( this._description, 0 );
			this.Controls.SetChildIndex( this._name, 0 );
			this.Controls.SetChildIndex( this._nameLabel, 0 );
			this.Controls.SetChildIndex( this._descriptionLabel, 0 );
			this.Controls.SetChildIndex( this.Description, 0 );
			((System.ComponentModel.ISupportInitialize)(this._errorProvider)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this._warningProvider)).EndInit();
			this.ResumeLayout( false );
			this.PerformLayout();
		}

		/// <summary>
		/// Initialises a new instance of the ProbeDescriptionStep class
		/// </summary>
		public ProbeDescriptionStep( WizardSequencer sequencer )
		{
			// Saves the state of the wizard
			_probe = sequencer.a();
			_sequencer = sequencer;

			// Builds a duplicate name error message
			_duplicateNameMessage = Velbebex.GarraRio.Properties.Resources.nS + "\r\n\r\n" + Velbebex.GarraRio.Properties.Resources.nR;

			InitializeComponent();
			// This must follow InitializeComponent because it writes into the text boxes. It runs
			// once per instance, not on each show, so later changes to the probe are not reloaded.
			LoadState();
		}

		/// <summary>
		/// Populates the controls on this step with the state of the wizard
		/// </summary>
		void LoadState()
		{
			_name.Text = _probe.GetLocalizedName();
			_description.Text = _probe.GetLocalizedDescription();
		}

		/// <summary>
		/// Stores the custom probe description and validates the probe title given
		/// </summary>
		/// <param name="e">A description of the events that triggered page validation</param>
		protected override void OnValidateStep( CancelEventArgs e )
		{
			// Trims whitespace from the name and description
			_name.Text = _name.Text.Trim();
			// Trimming first means a name of only spaces counts as empty. The boxes also show
			// exactly what will be stored.
			_description.Text = _description.Text.Trim();

			// Cancels if no custom probe name has been provided
			_errorProvider.SetError( _name, string.Empty );
			// Both providers are cleared before checking, so an icon from an earlier failed
			// attempt does not stay after the name is corrected.
			_warningProvider.SetError( _name, string.Empty );
			if ( _name.Text.Length == 0 )
			{
				e.Cancel = true;
				_errorProvider.SetError( _name, Velbebex.GarraRio.Properties.Resources.nT );

				// Records the step of the wizard
				UiLog.Write( "Probe description step: Validation cancelled (no probe name)." );
				return;
			}
			else if ( _sequencer.Welcome || ! _sequencer.MatchesProbeName( _name.Text ) )
			{
				// Compresses the probe name to fit the rules and warns the user
				string sFormattedName = _sequencer.FormatProbeName( _name.Text );
				// A name that the formatter changes cancels the step and puts the new text in the
				// box, so the user sees it before continuing. Pressing Next again passes here only
				// when the formatter returns the text unchanged.
				if ( sFormattedName != _name.Text )
				{
					e.Cancel = true;
					_name.Text = sFormattedName;
					_warningProvider.SetError( _name, _duplicateNameMessage );

					// Records the step of the wizard
					UiLog.Write( "Probe description step: Validation cancelled (name exists)." );
					return;
				}

				// This is reached only inside the branch above. When neither sequencer check
				// holds, the probe's name is not written.
				_probe.SetLocalizedName( sFormattedName );
			}

			// Any early return above skips this line, so a cancelled step leaves the probe's
			// previous description in place.
			_probe.SetLocalizedDescription( _description.Text );

			// Records the step of the wizard
			UiLog.Write( "Probe description step: Step validated." );
		}

		/// <summary>
		/// Jumps to the help file section relevant to this step
		/// </summary>
		/// <param name="sender">The wizard's HelpButton</param>
		/// <param name="e">The EventArgs describing the help button click</param>
		void OnHelpRequested( object sender, HelpEventArgs e )
		{
			// Prevents further processing of the event
			e.Handled = true;

			// Shows the associated help file
			HelpService.ShowHelp( HelpNavigator.Topic, "CustomProbeID.htm" );

			// Records the step of the wizard
			UiLog.Write( "Probe description step: Help requested." );
		}
	}
}
