/// <summary>
/// A range of values from Minimum to Maximum.
/// </summary>
internal interface IScreenBounds<T>
{
	T Minimum { get; }

	T Maximum { get; }
}
