/// <summary>
/// The state of a command-line file operation.
/// </summary>
internal enum OperationStatus
{
    InProgress,
    Failed
}
