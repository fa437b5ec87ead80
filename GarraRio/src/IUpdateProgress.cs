/// <summary>
/// Receives the releases found while the release notes are fetched.
/// </summary>
internal interface IUpdateProgress
{
    int Range { set; }

    /// <summary>
    /// Called once per candidate entry, with null for an entry that is not a newer release.
    /// </summary>
    void Update(UpdateChecker2.ReleaseInfo release);

    void Done();
}
