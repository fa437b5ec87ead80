/*
 * Keeps a capture window's smart view, file drop handler, buffer synchroniser, alarm registry,
 * stop-on-data receiver and context menu together for menu handling.
 */
using System.Windows.Forms;

/// <summary>
/// Holds the window's collaborators for context menu handling; the constructor only stores them.
/// </summary>
internal class CaptureWindowContextMenu
{
    private readonly FileDropHandler fileDragDropHandler;
    private readonly PropertiesPanelHost captureWindowSmartView;
    private readonly BufferSynchroniser synchroniser;
    private readonly AlarmRegistry alarmController;
    private readonly ContextMenuStrip contextMenuStrip;
    private readonly StopOnDataReceiver commandLineHandler;

    /// <summary>
    /// Every argument is stored exactly as given and none is checked for null, so a null shows up
    /// only when that collaborator is used.
    /// </summary>
    internal CaptureWindowContextMenu(PropertiesPanelHost captureWindowSmartView, FileDropHandler fileDragDropHandler, BufferSynchroniser synchroniserUpdateNotifier, AlarmRegistry alarmController, StopOnDataReceiver commandLineHandler, ContextMenuStrip contextMenuStrip)
    {
        this.captureWindowSmartView = captureWindowSmartView;
        this.contextMenuStrip = contextMenuStrip;
        this.alarmController = alarmController;
        this.synchroniser = synchroniserUpdateNotifier;
        this.fileDragDropHandler = fileDragDropHandler;
        this.commandLineHandler = commandLineHandler;
    }
}
