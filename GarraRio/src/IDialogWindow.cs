/*
 * Dialog window contract covering layout, size, visibility, notes text and minimized height, with
 * visibility and window-state events plus the methods that raise them.
 */
using System;
using System.Drawing;

internal interface IDialogWindow
{
	void PerformLayout();

	event EventHandler IsVisibleChanged;

	void OnIsVisibleChanged(EventArgs e);

	event EventHandler WindowStateChanged;

	void OnWindowStateChanged(EventArgs args);

	void SetControlBoxStates();

	Size Size { get; set; }

	bool Visible { get; set; }

	string Notes { get; set; }

	int MinimizedHeight { get; }
}
