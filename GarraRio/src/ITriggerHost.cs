/// <summary>
/// Takes the buffer a view's capture commits to the trigger.
/// </summary>
internal interface ITriggerHost
{
    void Commit(int bufferIndex);
}
