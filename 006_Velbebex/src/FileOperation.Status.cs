/// <summary> The state that the operations share </summary>
abstract partial class FileOperation
{
    /// <summary> How far the operation has got </summary>
    protected OperationStatus status;

    /// <summary> How the result is saved </summary>
    protected SavePreference savePreference;
}
