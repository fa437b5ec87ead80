using System;

/// <summary>
/// A control that tells when the pointer rests on it and when it leaves it.
/// </summary>
public interface IHoverable
{
    event EventHandler Hover;
    event EventHandler UnHover;
    bool CanHover { get; }
}
