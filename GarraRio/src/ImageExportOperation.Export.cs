/// <summary>
/// The export itself: the active window's capture written by a FileSaver.
/// </summary>
partial class ImageExportOperation
{
    partial void Export(InterfaceManager interfaceManager, ref bool exported)
    {
        FileSaver saver = new FileSaver(null, interfaceManager, null, null);
        saver.Animated = isAnimatedImageType;
        int captureIndex = bufferRange != null ? bufferRange.Minimum : interfaceManager.ActiveWindow.CircularBuffer.DisplayIndex;
        saver.Save(destinationFile, FileTypeDetector.DetectFileType(destinationFile), savePreference, captureIndex, numFiles);
        exported = saver.IsSaved;
    }
}
