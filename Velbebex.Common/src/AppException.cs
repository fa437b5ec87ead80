using System;

/// <summary>
/// The base of the application's own exceptions.
/// </summary>
public class AppException : Exception
{
	public AppException()
	{
	}

	public AppException(string message) : base(message)
	{
	}

	public AppException(string message, Exception innerException) : base(message, innerException)
	{
	}
}
