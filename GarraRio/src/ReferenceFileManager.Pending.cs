internal partial class ReferenceFileManager
{
    /// <summary>
    /// Saves the references still waiting for their file.
    /// </summary>
    private void lyb()
    {
        while (this.pendingReferences != null && this.pendingReferences.Count > 0)
        {
            this.SaveReference(this.pendingReferences.Dequeue());
        }
    }
}
