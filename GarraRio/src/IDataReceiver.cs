/// <summary>
/// Takes each publication of the current buffer element; work it starts joins the node.
/// </summary>
internal interface IDataReceiver
{
    void ReceiveData(AcquisitionState state, BufferSynchroniser.SyncNode node);
}
