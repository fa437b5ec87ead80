/*
 * Holds a single Guid in a private field and exposes it through the Value() accessor.
 */
using System;

internal class GuidHolder
{
    #region Private Fields

    private Guid value;

    #endregion

    #region Public Procedures and Functions

    [System.Runtime.CompilerServices.SpecialName]
    public Guid Value()
    {
        return value;
    }
    #endregion
}
