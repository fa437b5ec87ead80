/*
 * Immutable pair of an integer index and a character, both fixed by the internal constructor and
 * exposed only through read-only properties.
 */
using System;

internal class IndexedCharacter
{
    #region Private member variables
    private readonly int _index;
    private readonly char _value;
    #endregion Private member variables
    #region Public Properties
    public int Index
    {
        get { return _index; }
    }
    public char Value
    {
        get { return _value; }
    }
    #endregion Public Properties

    #region Constructors
    internal IndexedCharacter(int index, char value)
    {
        _index = index;
        _value = value;
    }
    #endregion Constructors
}
