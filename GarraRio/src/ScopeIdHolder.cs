/// <summary>
/// Holds one private int id, with no members to read it.
/// </summary>
internal class ScopeIdHolder
{
    #region Creation and Initialization Code

    private int id;

    #endregion
}
