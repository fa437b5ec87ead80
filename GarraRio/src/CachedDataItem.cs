/*
 * Subclass of CacheDataBase whose CacheData override and Refresh both do nothing.
 */
using System.Drawing.Drawing2D;

internal class CachedDataItem : CacheDataBase
{
	#region Protected member functions

	protected override void CacheData(CaptureData data)
	{
	} // CacheData

	public void Refresh() { } // Refresh

	#endregion
} // CachedDataItem
