/// <summary>
/// Holds a default friendly name and a menu name, both fixed at construction and returned unchanged
/// by the two accessors.
/// </summary>
internal class NamePair
{
  private readonly string m_defaultFriendlyName;
  private readonly string m_menuName;

  public NamePair(string defaultName, string menuName)
  {
    m_defaultFriendlyName = defaultName;
    m_menuName = menuName;
  }

  public string DefaultName()
  {
    return m_defaultFriendlyName;
  }

  public string MenuName()
  {
    return m_menuName;
  }
}
