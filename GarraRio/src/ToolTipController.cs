/// <summary>
/// Keeps at most one highlighted graphic. SetTarget returns early for the current target; otherwise
/// it clears the old one, hiding its highlight and removing the tooltip, and if the new item is a
/// GraphicBase it highlights it and installs a tooltip provider, which is the item itself when it
/// is IToolTipLocatable, else one obtained from IToolTipHost, else null. Items that are not
/// graphics only clear the old target.
/// </summary>
internal class ToolTipController
{
    private GraphicBase current;

    public void SetTarget(object item)
    {
        if (item == (object) this.current)
            return;

        this.ClearTarget();
        GraphicBase graphic = item as GraphicBase;

        if (graphic != null)
        {
            graphic.ShowHighlight();
            UpdateToolTip(graphic);
            this.current = graphic;
        }
    }

    public void ClearTarget()
    {
        if (this.current != null)
        {
            this.current.HideHighlight();
            this.current = (GraphicBase) null;
            UpdateToolTip((GraphicBase) null);
        }
    }

    private static void UpdateToolTip(GraphicBase item)
    {
        IToolTipLocatable toolTipProvider = (object) item as IToolTipLocatable;

        if (toolTipProvider == null)
        {
            IToolTipHost toolTipHost = (object) item as IToolTipHost;

            if (toolTipHost != null)
                toolTipProvider = toolTipHost.GetToolTipProvider();
        }

        InteractionManager.GetInstance().SetToolTipProvider(toolTipProvider, 21);
    }

    public ToolTipController()
    {
    }
}
