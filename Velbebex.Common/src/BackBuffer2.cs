/// <summary>
/// Base back buffer over a GDI+ Graphics, exposing it through a GdiPlusContext wrapped in
/// PenDrawingWrapper and through a visitor hook; subclasses supply Size.
/// </summary>
public abstract class BackBuffer2 : IBackBuffer {
    protected readonly System.Drawing.Graphics graphics;
    protected readonly PenDrawingWrapper graphicsContext;

    protected BackBuffer2(System.Drawing.Graphics graphics) {
        this.graphics = graphics;
        graphicsContext = new PenDrawingWrapper(new GdiPlusContext(this.graphics));
    }

    public IGraphicsContext GetGraphicsContext() {
        return graphicsContext;
    }

    /// <summary>
    /// Here the static type is BackBuffer2, so the visitor's OperateOn(BackBuffer2) overload runs
    /// unless a subclass hides this method.
    /// </summary>
    public void DispatchTo(IBufferVisitor dispatchClient) {
        dispatchClient.OperateOn(this);
    }

    public System.Drawing.Graphics GetGraphics() {
        return graphics;
    }

    public abstract System.Drawing.Size Size { get; }
}
