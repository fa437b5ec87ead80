/*
 * Shows one trigger condition for a presenter through the `ITriggerConditionView` interface. The
 * presenter fills the source, direction and condition lists, sets selections by index, and
 * supplies a diagram with a description. Visibility and read-only flags each call
 * `UpdateControlStates` only when their value changes, and `UpdateControlStates` also runs on load
 * and whenever Enabled changes. `SetSmartView` attaches a pulse-width host and binds the controls
 * to it.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using TriggerDiagram.Elements;

internal partial class StandardTriggerView : UserControl, ITriggerConditionView
{
	public void SetDirectionLabel(string directionLabelText)
	{
		// A null or empty label falls back to the default direction text.
		if (string.IsNullOrEmpty(directionLabelText))
		{
			directionLabelText = defaultDirectionLabel;
		}
		directionLabel.Text = directionLabelText;
	}

	public void SetTriggerDiagramAndDescription(Diagram diagram, string description)
	{
		this.diagram = diagram;
		// The diagram layout is computed for the picture box's current size before the repaint, so
		// the drawing matches the box.
		this.diagram.EvaluateLayout(new System.Drawing.RectangleF(System.Drawing.PointF.Empty, diagramPictureBox.Size), 9, 30);
		diagramPictureBox.Refresh();
		descriptionLabel.Text = description;
	}

	public void PopulateSources(IEnumerable<string> sources)
	{
		// Clearing first makes each call replace the list rather than append to it; the same holds
		// for directions and conditions.
		sourceComboBox.Items.Clear();
		foreach (string text in sources)
		{
			sourceComboBox.Items.Add(text);
		}
	}

	public void PopulateDirections(IEnumerable<string> directions)
	{
		directionComboBox.Items.Clear();
		foreach (string text in directions)
		{
			directionComboBox.Items.Add(text);
		}
	}

	public void PopulateConditions(IEnumerable<string> choices)
	{
		conditionComboBox.Items.Clear();
		foreach (string text in choices)
		{
			conditionComboBox.Items.Add(text);
		}
	}

	public void SetSource(int sourceIndex)
	{
		sourceComboBox.SelectedIndex = sourceIndex;
	}

	public void SetDirection(int index)
	{
		directionComboBox.SelectedIndex = index;
	}

	public void SetSmartView(IPulseWidthHost smartView)
	{
		// The flag is true only on the first host assignment and is passed to `BindControls`. The
		// host refreshes its model before the controls are bound, and a null argument would fail
		// at that call.
		bool flag = this.smartView == null;
		this.smartView = smartView;
		this.smartView.ModelUpdate();
		BindControls(flag);
	}

	private void OnValueChanged(float value)
	{
		// Needs a host from `SetSmartView` before any value change arrives.
		smartView.Refresh();
	}

	public void SetAdditionalSmartView(PulseWidthController smartView)
	{
		additionalSmartView = smartView;
	}

	public void SetCondition(int index)
	{
		conditionComboBox.SelectedIndex = index;
	}

	public bool PwqTypeVisible
	{
		get
		{
			return pwqTypeVisible;
		}
		set
		{
			// Setting a flag to its current value does nothing; a real change re-evaluates every
			// control state.
			if (pwqTypeVisible != value)
			{
				pwqTypeVisible = value;
				UpdateControlStates();
			}
		}
	}

	public bool DirectionVisible
	{
		get
		{
			return directionVisible;
		}
		set
		{
			if (directionVisible != value)
			{
				directionVisible = value;
				UpdateControlStates();
			}
		}
	}

	public bool Threshold1Readonly
	{
		get
		{
			return threshold1Readonly;
		}
		set
		{
			if (threshold1Readonly != value)
			{
				threshold1Readonly = value;
				UpdateControlStates();
			}
		}
	}

	public bool Threshold2Visible
	{
		get
		{
			return threshold2Visible;
		}
		set
		{
			if (threshold2Visible != value)
			{
				threshold2Visible = value;
				UpdateControlStates();
			}
		}
	}

	public bool HysteresisVisible
	{
		get
		{
			return hysteresisVisible;
		}
		set
		{
			if (hysteresisVisible != value)
			{
				hysteresisVisible = value;
				UpdateControlStates();
			}
		}
	}

	public bool Time1Visible
	{
		get
		{
			return time1Visible;
		}
		set
		{
			if (time1Visible != value)
			{
				time1Visible = value;
				UpdateControlStates();
			}
		}
	}

	public bool Time2Visible
	{
		get
		{
			return time2Visible;
		}
		set
		{
			if (time2Visible != value)
			{
				time2Visible = value;
				UpdateControlStates();
			}
		}
	}

	public void SuspendControlStateUpdates()
	{
		controlStateUpdatesSuspended = true;
	}

	public void ResumeControlStateUpdates()
	{
		// Resume triggers an update only after a matching suspend, so calling it on its own does
		// nothing.
		if (controlStateUpdatesSuspended)
		{
			controlStateUpdatesSuspended = false;
			UpdateControlStates();
		}
	}

	protected override void OnLoad(EventArgs e)
	{
		base.OnLoad(e);
		UpdateControlStates();
	}

	protected override void OnEnabledChanged(EventArgs e)
	{
		base.OnEnabledChanged(e);
		UpdateControlStates();
	}

	/// <summary>
	/// Forwards to the control's own Enabled property, so setting it through the interface also
	/// reaches `OnEnabledChanged` and its state update.
	/// </summary>
	bool ITriggerConditionView.Enabled
	{
		get
		{
			return Enabled;
		}
		set
		{
			Enabled = value;
		}
	}

	protected override void Dispose(bool disposing)
	{
		if (disposing && components != null)
		{
			components.Dispose();
		}
		base.Dispose(disposing);
	}

	private readonly string primaryLabelText;

	private readonly string secondaryLabelText;

	private readonly string defaultDirectionLabel;

	private IPulseWidthHost smartView;

	private PulseWidthController additionalSmartView;

	private Diagram diagram;

	private bool controlStateUpdatesSuspended;

	private bool threshold1Readonly;

	private bool threshold2Visible;

	private bool pwqTypeVisible;

	private bool directionVisible;

	private bool time1Visible;

	private bool time2Visible;

	private bool hysteresisVisible;

	private System.ComponentModel.IContainer components;

	private PictureBox diagramPictureBox;

	private ITabHost tabHost;
}
