/*
 * Connects the toolbar trigger controls held in TriggerData to a TriggerControl presenter. Each
 * control event, when live, pushes the new choice to the presenter or to the TriggerController,
 * while the Populate, Show and UpdateControls methods write values back into the controls. The
 * suppressEvents flag breaks that loop: writes made while it is set leave the handlers idle, and
 * every writer restores the earlier value so that suppression can nest. Until the presenter is set
 * through a and has a facade, IsLive is false and the handlers do nothing.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows.Forms;
using Velbebex.Common.Dal;

/// <summary>
/// The toolbar trigger (mode, source, direction, threshold, pre-trigger, delay, rapid count): the
/// view of TriggerControl, which sets each choice on the capture window's trigger.
/// </summary>
internal partial class TriggerController2 : ITriggerView
{
	private readonly TriggerData data;

	private TriggerControl presenter;

	/// <summary>
	/// Holds the direction values in the same order as the Direction combo items, so a selected
	/// index maps straight back to a value; PopulateDirection rebuilds it.
	/// </summary>
	private List<TriggerThresholdDirection> directions = new List<TriggerThresholdDirection>();

	private bool suppressEvents;

	public TriggerController2(TriggerData data)
	{
		this.data = data;
		data.Mode.SelectedIndexChanged += delegate
		{
			if (this.IsLive)
			{
				this.presenter.SetTriggerMode(data.Mode.SelectedIndex);
				this.presenter.UpdateView();
			}
		};
		data.Source.SelectedIndexChanged += delegate
		{
			// After Fill gives no selection the index is -1, which is skipped here.
			if (this.IsLive && data.Source.SelectedIndex >= 0)
			{
				this.presenter.SetChannelByName((string)data.Source.SelectedItem);
			}
		};
		data.Direction.SelectedIndexChanged += delegate
		{
			if (this.IsLive && data.Direction.SelectedIndex >= 0)
			{
				this.presenter.SetThresholdDirection = this.directions[data.Direction.SelectedIndex];
				this.presenter.RequestViewportUpdate();
			}
		};
		data.Threshold.ValueChanged += delegate
		{
			// Only the first source sync adapter gets the threshold. Unscale turns the displayed
			// value back into the stored one, as the reverse of the Scale used in UpdateControls.
			ThresholdTriggerAdapter[] adapters = this.IsLive ? this.Trigger.GetTriggerAdapter().SourceSyncAdapters : null;
			if (adapters != null && adapters.Length > 0)
			{
				adapters[0].SetUpperThreshold(this.presenter.TriggerFacade.GeometricScale.Unscale((float)data.Threshold.Value));
				this.presenter.RequestViewportUpdate();
			}
		};
		data.PreTrigger.ValueChanged += delegate
		{
			if (this.IsLive)
			{
				this.Trigger.GetPreTriggerCalculator().SetPreTrigger((float)data.PreTrigger.Value);
				// The controls are redrawn from the trigger so they show the values it now holds.
				this.UpdateControls();
			}
		};
		data.DelaySwitch.CheckedChanged += delegate
		{
			if (this.IsLive)
			{
				this.presenter.SetTimeDelayEnabled(data.DelaySwitch.Checked);
				this.Trigger.GetPreTriggerCalculator().Recalculate();
				this.presenter.UpdateView();
			}
		};
		data.Delay.ValueChanged += delegate
		{
			if (this.IsLive)
			{
				this.Trigger.GetPreTriggerCalculator().TimeDelay = (float)data.Delay.Value;
				this.Trigger.GetPreTriggerCalculator().Recalculate();
				this.UpdateControls();
			}
		};
		data.Rapid.ValueChanged += delegate
		{
			if (this.IsLive)
			{
				this.Trigger.TriggerConfig.NumRapidBlocks = (int)data.Rapid.Value;
				// Re-shows the stored count, clamped to the Rapid control's range.
				this.PopulateRapid(this.Trigger.TriggerConfig.NumRapidBlocks);
			}
		};
		// The advanced dialog may have changed the trigger while it was open.
		data.d.Closed += delegate
		{
			if (this.presenter != null)
			{
				this.presenter.UpdateView();
			}
		};
	}

	public void a(TriggerControl presenter)
	{
		this.presenter = presenter;
	}

	private bool IsLive => !this.suppressEvents && this.presenter != null && this.presenter.TriggerFacade != null;

	private TriggerController Trigger => this.presenter.TriggerFacade.GetTriggerController();

	/// <summary>
	/// Values outside the control's range are clamped to it.
	/// </summary>
	private void Show(NumericUpDown control, float value)
	{
		// The earlier flag is kept and restored, so a suppression set by a caller through
		// SuppressEvents survives this write.
		bool suppressed = this.suppressEvents;
		this.suppressEvents = true;
		// Out-of-range values are clamped: with Minimum 0 and Maximum 100, a value of 150 shows as
		// 100.
		control.Value = Math.Min(control.Maximum, Math.Max(control.Minimum, (decimal)value));
		this.suppressEvents = suppressed;
	}

	private void Fill(ToolStripComboBox combo, IEnumerable items, int index)
	{
		bool suppressed = this.suppressEvents;
		this.suppressEvents = true;
		combo.Items.Clear();
		foreach (object item in items)
		{
			combo.Items.Add(item);
		}
		// An index outside the new items leaves no selection, as with the -1 that IndexOf gives
		// for an unavailable direction.
		combo.SelectedIndex = index >= 0 && index < combo.Items.Count ? index : -1;
		this.suppressEvents = suppressed;
	}

	public void PopulateChannels(IList channels, int index)
	{
		this.Fill(this.data.Source, channels, index);
	}

	public void PopulateModes(ReadOnlyCollection<TriggerMode> modeChoices, int index)
	{
		this.Fill(this.data.Mode, modeChoices, index);
	}

	public void PopulateDirection(TriggerThresholdDirection direction)
	{
		// Needs the presenter and its facade, because Trigger reads through both.
		this.directions = new List<TriggerThresholdDirection>(this.Trigger.GetTriggerAdapter().DirectionAdapter.AvailableDirections);
		this.Fill(this.data.Direction, TriggerDirectionNames.GetDirectionLabels(this.directions, false), this.directions.IndexOf(direction));
	}

	public void PopulateDelayTriggerSwitch(bool isDelayed)
	{
		bool suppressed = this.suppressEvents;
		this.suppressEvents = true;
		this.data.DelaySwitch.Checked = isDelayed;
		this.suppressEvents = suppressed;
	}

	public void PopulateRapid(int numElements)
	{
		this.Show(this.data.Rapid, numElements);
	}

	public void AdvancedTriggersEnabled(bool enabled)
	{
		this.data.Advanced.Enabled = enabled;
	}

	public void ModeEnabled(bool enabled)
	{
		this.data.Mode.Enabled = enabled;
	}

	public void SourceEnabled(bool enabled)
	{
		this.data.Source.Enabled = enabled;
	}

	public void DirectionsEnabled(bool enabled)
	{
		this.data.Direction.Enabled = enabled;
	}

	public void ThresholdEnabled(bool enabled)
	{
		this.data.Threshold.Enabled = enabled;
	}

	public void PreTriggerEnabled(bool enabled)
	{
		this.data.PreTrigger.Enabled = enabled;
	}

	/// <summary>
	/// The delay switch starts the capture at a delay after the trigger.
	/// </summary>
	public void PostTriggerEnabled(bool enabled)
	{
		this.data.DelaySwitch.Enabled = enabled;
	}

	public void DelayEnabled(bool enabled)
	{
		this.data.Delay.Enabled = enabled;
	}

	public void RapidEnabled(bool enabled)
	{
		this.data.Rapid.Enabled = enabled;
	}

	public void SetDelayVisible(bool visible)
	{
		this.data.DelaySwitch.Visible = visible;
		this.data.Delay.Visible = visible;
	}

	public bool SuppressEvents
	{
		set { this.suppressEvents = value; }
	}

	/// <summary>
	/// Shows the threshold (in the source's probe units, as its axis reads), pre-trigger and delay
	/// the trigger holds now.
	/// </summary>
	public void UpdateControls()
	{
		// Without a presenter or facade the controls keep their values.
		if (this.presenter == null || this.presenter.TriggerFacade == null)
		{
			return;
		}
		ThresholdTriggerAdapter[] adapters = this.Trigger.GetTriggerAdapter().SourceSyncAdapters;
		if (adapters != null && adapters.Length > 0)
		{
			// Scale converts the stored upper threshold into the units shown in the control.
			this.Show(this.data.Threshold, this.presenter.TriggerFacade.GeometricScale.Scale(adapters[0].GetUpperThreshold()));
		}
		this.Show(this.data.PreTrigger, this.Trigger.TriggerConfig.CurrentPreTrigger);
		this.Show(this.data.Delay, this.Trigger.GetPreTriggerCalculator().TimeDelay);
	}
}
