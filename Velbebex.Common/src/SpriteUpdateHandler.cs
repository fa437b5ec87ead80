using System.Drawing;

/// <summary>
/// Called by SpriteGroup before it draws at location, so the group's sprites can be updated.
/// </summary>
public delegate void SpriteUpdateHandler(Point location);
