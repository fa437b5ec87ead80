using System.Collections.ObjectModel;
using Velbebex.Common.Dal;

/// <summary>
/// The toolbar trigger's presenter: its view, the advanced dialog's presenter and the capture
/// window whose trigger it sets.
/// </summary>
internal partial class TriggerControl : IModelPresenter
{
    private readonly ITriggerView m_UCTriggerEdge1;

    private readonly AdvancedTriggerPresenter m_UCTriggerStandard;

    private readonly InterfaceManager m_ViewportOwner;

    private CaptureWindow2 m_TriggerFacade;

    private string[] m_SourceChannelNames = new string[0];

    private ReadOnlyCollection<TriggerMode> M_AllTriggerModes;

    /// <summary>
    /// The toolbar choice set last: 0 the mode without Advanced offered, 1 the source, 2 the mode.
    /// </summary>
    private int MasterIndex;

    private bool m_Updating;

    public TriggerControl(TriggerController2 view, AdvancedTriggerPresenter advancedPresenter, InterfaceManager viewportOwner)
    {
        this.m_UCTriggerEdge1 = view;
        this.m_UCTriggerStandard = advancedPresenter;
        this.m_ViewportOwner = viewportOwner;
    }

    /// <summary>
    /// The capture window whose trigger is shown (and whose levels set on the graph it follows);
    /// anything else clears it.
    /// </summary>
    public void SetModel(object model)
    {
        if (this.m_TriggerFacade != null)
            this.m_TriggerFacade.GetTriggerController().LevelsChanged -= this.OnLevelsChanged;
        this.m_TriggerFacade = model as CaptureWindow2;
        if (this.m_TriggerFacade != null)
            this.m_TriggerFacade.GetTriggerController().LevelsChanged += this.OnLevelsChanged;
        this.UpdateView();
    }

    /// <summary>
    /// A level set on the graph, or read under a new probe, shows in the toolbar.
    /// </summary>
    private void OnLevelsChanged(object sender, System.EventArgs e)
    {
        this.UpdateView();
    }

    /// <summary>
    /// Fills the view from the capture window's trigger; with no window every control is off. A
    /// source written back while filling does not fill it again.
    /// </summary>
    public void UpdateView()
    {
        if (this.m_Updating)
        {
            return;
        }
        this.m_Updating = true;
        bool hasTrigger = this.m_TriggerFacade != null;
        bool triggered = hasTrigger && this.m_TriggerFacade.GetTriggerController().TriggerConfig.CurrentMode != TriggerMode.None;
        bool edge = triggered && !IsAdvancedTrigger(this.m_TriggerFacade);
        this.m_UCTriggerEdge1.SuppressEvents = true;
        this.ContentTriggerModes();
        this.ContentTriggerSources();
        this.ContentPicklistsFromFacade();
        if (hasTrigger)
        {
            // Dropout and logic triggers have no threshold direction.
            if (this.m_TriggerFacade.GetTriggerController().GetTriggerAdapter().DirectionAdapter != null)
            {
                this.m_UCTriggerEdge1.PopulateDirection(this.GetTriggerDirection);
            }
            this.m_UCTriggerEdge1.PopulateRapid(this.m_TriggerFacade.GetTriggerController().TriggerConfig.NumRapidBlocks);
        }
        this.m_UCTriggerEdge1.ModeEnabled(hasTrigger);
        this.m_UCTriggerEdge1.AdvancedTriggersEnabled(hasTrigger && this.m_TriggerFacade.GetTriggerController().HasAdvancedChoice());
        this.m_UCTriggerEdge1.SourceEnabled(edge);
        this.m_UCTriggerEdge1.DirectionsEnabled(edge);
        this.m_UCTriggerEdge1.ThresholdEnabled(edge);
        this.m_UCTriggerEdge1.PreTriggerEnabled(triggered);
        this.m_UCTriggerEdge1.PostTriggerEnabled(triggered);
        this.m_UCTriggerEdge1.DelayEnabled(triggered && this.m_TriggerFacade.GetTriggerController().TriggerConfig.CurrentTimeDelayEnabled);
        this.m_UCTriggerEdge1.RapidEnabled(hasTrigger && this.m_TriggerFacade.GetTriggerController().TriggerConfig.CurrentMode == TriggerMode.Rapid);
        this.m_UCTriggerEdge1.SuppressEvents = false;
        this.m_UCTriggerEdge1.UpdateControls();
        this.m_Updating = false;
    }

    private void SendModelUpdated()
    {
        this.UpdateView();
        this.RequestViewportUpdate();
    }
}
