/// <summary>
/// Subclass of AppException with no members of its own; its message and inner-exception
/// constructors pass their arguments straight to the base.
/// </summary>
class DuplicateItemException: AppException
{
	public DuplicateItemException()
	{
	}

	public DuplicateItemException(string message) : base(message)
	{
	}

	public DuplicateItemException(string message, System.Exception innerException) : base(message, innerException)
	{
	}
}
