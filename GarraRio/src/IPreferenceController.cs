/// <summary>
/// One page of the preferences dialog: its pending changes, applied or reset together.
/// </summary>
internal interface IPreferenceController
{
    bool HasChanged { get; set; }

    bool Restart { get; }

    event ChangeHandler Changed;

    void Apply();

    void Reset();
}
