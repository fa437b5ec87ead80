/*
 * Shared single instance that passes the Graphics context given to SetGraphics, with the colour
 * config, to each BitmapFactory it creates.
 */
using System.Drawing;

class GraphicsFactory
{
    public static readonly GraphicsFactory Instance = new GraphicsFactory();

    private Graphics gContext;

    public IGraphicsHost CreateView(AppearanceProxy coloursConfig)
    {
        return new BitmapFactory(coloursConfig, gContext);
    }

    public void SetGraphics(Graphics newGContext)
    {
        gContext = newGContext;
    }

}
