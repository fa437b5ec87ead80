using System.Drawing;

public partial class SpriteGroup {
    private SpriteUpdateHandler formatHandler;

    /// <summary>
    /// Lets the update handler adjust the sprites, saves the background from location less the
    /// offset over twice the offset, then draws every sprite at location.
    /// </summary>
    public void Draw(Point location) {
        if (formatHandler != null) {
            formatHandler(location);
        }
        screenLocation = location;
        backgroundSaver.SaveBackground(location - backgroundExtentsOffset, offsetThenSize);
        foreach (ISprite adornment in adornments) {
            adornment.Draw(location);
        }
        drawn = true;
    }
}
