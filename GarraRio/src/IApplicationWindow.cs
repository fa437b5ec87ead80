/*
 * Contract for the main application window, through which other code drives message dialogs, a
 * modal busy form and its progress, capture controls, the connect-device button, tray display,
 * title and window placement without holding the concrete form.
 */
using System.Drawing;
using System.Windows.Forms;

internal interface IApplicationWindow
{
	FileDropHandler GetFileDragDropHandler();

	DialogResult ShowDialog(string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon);

	/// <summary>
	/// The suppress flag is passed by reference, so the implementation can both read it and write a
	/// new value back to the caller.
	/// </summary>
	DialogResult ShowModalBusyForm(string message, string buttonMessage, string buttonMessag1, string dontShow, ref bool suppress);

	bool ShowInSystemTray { get; set; }

	void IncrementBusyForm(float steps);

	void CloseBusyForm();

	DialogResult PowerSourceBusyFormResult { get; }

	void EnableCapture(bool enabled);

	void ShowStarted(bool isStarted);

	void EnableCaptureWindowGuiItems(bool enabled);

	Rectangle Bounds { get; }

	void SetCustomPosition(Rectangle bounds);

	FormWindowState WindowState { get; set; }

	void DisableConnectDeviceButton();

	void EnableConnectDeviceButton();

	void SetTitle(string title);

	void CloseAllDialogs();

	void DoReconnect();

	void SetBusyFormProgress(float steps, float total);

	void StopAutoUpdateTimer();

	void OpenDeviceDialog();
}
