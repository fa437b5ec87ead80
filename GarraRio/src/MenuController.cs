/*
 * Exposes the buffer navigator and toggles the enabled state of four navigation controls and the
 * visibility of a panel. Previous and next clicks are logged, then passed to the navigator as seek
 * requests.
 */
using System;
using System.Windows.Forms;

internal partial class MenuController
{
	public BufferNavigatorPresenter GetBuffer()
	{
		return this.bufferNavigator;
	}

	public void SetPreviousEnabled(bool value)
	{
		// Enabled is written only when it differs from the requested value, so repeated calls with
		// the same value leave the control untouched.
		if (this.ewo.a.Enabled != value)
		{
			this.ewo.a.Enabled = value;
		}
	}

	public void SetFirstEnabled(bool value)
	{
		if (this.ewo.c.Enabled != value)
		{
			this.ewo.c.Enabled = value;
		}
	}

	public void SetLastEnabled(bool value)
	{
		if (this.ewo.ewt.Enabled != value)
		{
			this.ewo.ewt.Enabled = value;
		}
	}

	public void SetNextEnabled(bool value)
	{
		if (this.ewo.b.Enabled != value)
		{
			this.ewo.b.Enabled = value;
		}
	}

	public void SetPanelVisible(bool value)
	{
		if (this.ewp.Visible != value)
		{
			this.ewp.Visible = value;
		}
	}

	public bool GetPanelVisible()
	{
		return this.ewp.Visible;
	}

	private void OnActivated(object sender, EventArgs e)
	{
		this.wasActivated = true;
	}

	private void OnPreviousClicked(object sender, EventArgs e)
	{
		UiLog.Write("Circular buffer, move previous clicked", new object[0]);
		// The move is left entirely to the navigator; this handler neither checks nor updates the
		// buttons' enabled state.
		this.bufferNavigator.SeekTo(BufferPosition.Previous);
	}

	private void OnNextClicked(object sender, EventArgs e)
	{
		UiLog.Write("Circular buffer, move next clicked", new object[0]);
		this.bufferNavigator.SeekTo(BufferPosition.Next);
	}

	private readonly BufferNavigatorPresenter bufferNavigator;

	private ToolbarButtons toolbar;

	private bool wasActivated;
}
