/*
 * Generic holder limited to value types, with static long, string and lock fields shared per
 * closed type; the constructor does nothing.
 */
using Velbebex.Common;

internal class TempFileStore<T> where T: struct 
{
    #region Private member variables
    private static long _count = 0;
    private static string _tempFile;
    private static object _lockObject = new object();
    #endregion Private member variables

    #region Constructors
    public TempFileStore()
    {

    }
    #endregion Constructors
}
