using System;

/// <summary>
/// What a trigger needs of its source channels.
/// </summary>
[Flags]
internal enum SourceCapabilities
{
    None = 0,
    Logic = 1,
    Digital = 2,
    SourceSupportsWindow = 4
}
