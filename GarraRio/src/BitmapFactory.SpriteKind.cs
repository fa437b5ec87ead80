internal partial class BitmapFactory
{
	/// <summary>
	/// Which sprite a graph handle shows.
	/// </summary>
	internal enum SpriteKind
	{
		TriggerMarker
	}
}
