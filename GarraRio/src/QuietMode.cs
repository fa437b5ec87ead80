/// <summary>
/// How an image export runs without asking the user; the export operation only carries it.
/// </summary>
internal enum QuietMode
{
}
