/// <summary>
/// A settings document that can't be read: not XML, no root node or no valid version.
/// </summary>
public class InvalidSettingsException : AppException
{
	public InvalidSettingsException(string message) : base(message)
	{
	}
}
