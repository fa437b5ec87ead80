using System;
using Velbebex.Common;
using Velbebex.Common.Dal;
using Velbebex.GarraRio;
using Velbebex.GarraRio.DeviceConfiguration.Adapters.TriggerAdapters;
using System.Collections.ObjectModel;
using System.Collections.Generic;


internal partial class TriggerControl : VisibilityPresenterBase
{

    /// <summary>
    /// Gets the capture window that holds the trigger settings.
    /// </summary>
    public CaptureWindow2 TriggerFacade
    {
        get { return this.m_TriggerFacade; }
    }

    #region Public methods =======================================================================================

    /// <summary>
    /// Modify the selected channel
    /// </summary>
    /// <param name="name"></param>
    public void SetChannelByName(string name)
    {
        // IndexOf gives -1 for an unknown name, and the range check below then skips the change.
        int index = Array.IndexOf(this.m_SourceChannelNames, name);

        // Set even when the name is rejected and nothing else changes.
        this.MasterIndex = 1;
        System.Collections.ObjectModel.ReadOnlyCollection<int> indexes = TriggerDirectionNames.GetSourceChannels(this.m_TriggerFacade);
        // The name's position in m_SourceChannelNames is used as an index into the source indexes,
        // so both lists must be in the same order.
        if (indexes.Count > 0 && index >= 0 && index <= (indexes.Count - 1))
        {
            this.m_TriggerFacade.GetTriggerController().GetTriggerAdapter().SetSources(new int[] { indexes[index] });
            this.SendModelUpdated();
        }
    }

    /// <summary>
    /// Modify the selected trigger mode
    /// </summary>
    public void SetTriggerMode(int Modeindex)
    {
        // 0 when Advanced was dropped from the choices, 2 when every mode is offered.
        this.MasterIndex = this.ModeChoices.Count != new List<TriggerMode>(this.m_TriggerFacade.GetTriggerController().TriggerConfig.ModeChoices).Count ? 0 : 2;
        // An index past the end falls back to Repeat; a negative index is not handled and throws.
        if (Modeindex >= this.M_AllTriggerModes.Count)
            Modeindex = this.M_AllTriggerModes.IndexOf(TriggerMode.Repeat);

        this.m_TriggerFacade.GetTriggerController().TriggerConfig.Mode = this.M_AllTriggerModes[Modeindex];
    }

    public TriggerThresholdDirection GetTriggerDirection
    {
        get { return this.m_TriggerFacade.GetTriggerController().GetTriggerAdapter().DirectionAdapter.GetDirection(); }
    }

    public TriggerThresholdDirection SetThresholdDirection
    {
        set { this.m_TriggerFacade.GetTriggerController().GetTriggerAdapter().DirectionAdapter.SetDirection(value); }
    }

    public void SetTimeDelayEnabled(bool bEnableTriggerDelay)
    {
        this.m_TriggerFacade.GetTriggerController().TriggerConfig.TimeDelayEnabled = bEnableTriggerDelay;
    }

    /// <summary>
    /// Refreshes the trigger view.
    /// </summary>
    public void RefreshTriggerView()
    {
        this.m_UCTriggerStandard.RefreshView();
    }

    protected override void DoSetVisibility(bool visibility)
    {
    }

    protected override bool Visible
    {
        get
        {
            return true;
        }
    }
    #endregion


    #region Private static methods ===============================================================================
    /// <summary>
    /// Is this the advanced (example advanced digital only) condition?
    /// </summary>
    /// <param name="currentFacade">Current Facade</param>
    /// <returns>Boolean</returns>
    public static bool IsAdvancedTrigger(CaptureWindow2 currentFacade)
    {
        bool isAdvanced = false;
        if (currentFacade != null)
        {
            isAdvanced = (currentFacade.GetTriggerController().GetAdvancedType() != AdvancedTriggerType.NonAdvancedEdge);
        }
        return isAdvanced;
    }
    #endregion

    #region Private methods ======================================================================================

    /// <summary>
    /// Content the various picklist menu's with the relevent information from the facade
    /// </summary>
    private void ContentPicklistsFromFacade()
    {
        if (this.m_TriggerFacade != null)
        {
            TriggerConfiguration triggerState = this.m_TriggerFacade.GetTriggerController().TriggerConfig;
            this.m_UCTriggerEdge1.PopulateDelayTriggerSwitch(triggerState.CurrentTimeDelayEnabled);
        }
    }

    /// <summary>
    /// The mode choices without the Advanced trigger in case we don't want to use it
    /// </summary>
    private List<TriggerMode> ModeChoices
    {
        get
        {
            // Copied so that removing Advanced does not change the facade's list.
            List<TriggerMode> returnTriggerModeList = new List<TriggerMode>(this.m_TriggerFacade.GetTriggerController().TriggerConfig.ModeChoices);
            if (!OperatingModeSettings.Instance.GetRapidTrigger())
            {
                // Remove Advanced mode option from list
                returnTriggerModeList.Remove(TriggerMode.Advance);
            }
            return returnTriggerModeList;
        }
    }

    /// <summary>
    /// Content the modes selection menu with list of modes
    /// </summary>
    private void ContentTriggerModes()
    {
        if (this.m_TriggerFacade != null)
        {
            //Strip out advanced mode
            this.M_AllTriggerModes = new ReadOnlyCollection<TriggerMode>(this.ModeChoices);

            // A current mode that is not offered, e.g. Advanced once removed, gives -1 and falls
            // back to Auto.
            int writeMode = this.M_AllTriggerModes.IndexOf(this.m_TriggerFacade.GetTriggerController().TriggerConfig.CurrentMode);
            if (writeMode < 0)
            {
                // Safe to switch to auto.
                writeMode = this.M_AllTriggerModes.IndexOf(TriggerMode.Auto);
                this.SetTriggerMode(writeMode);
            }
           
            this.m_UCTriggerEdge1.PopulateModes(this.M_AllTriggerModes, writeMode);
        }
    }

    /// <summary>
    /// Content the trigger source selection menu with list of modes
    /// </summary>
    private void ContentTriggerSources()
    {
        if (this.m_TriggerFacade != null)
        {
            // Populate the source selection combobox
            System.Collections.ObjectModel.ReadOnlyCollection<int> indexes = TriggerDirectionNames.GetSourceChannels(this.m_TriggerFacade);
            List<string> lNames = new List<string>(TriggerDirectionNames.GetSourceNames(this.m_TriggerFacade, indexes));
            int activeSrc = TriggerDirectionNames.GetMainSource(this.m_TriggerFacade);
            // No active source falls back to the first offered source, or 0 when none are offered.
            if ( activeSrc < 0 )
            {
                activeSrc = 0;
                if(indexes.Count > 0)
                {
                    activeSrc = indexes[0];
                }
            }
            this.m_SourceChannelNames = lNames.ToArray();
            int writeIndex = indexes.IndexOf(activeSrc);
            // When the active source is not offered, the first name is selected and written back
            // to the trigger.
            if (writeIndex < 0)
            {
                writeIndex = 0;
                if (writeIndex < this.m_SourceChannelNames.Length)
                {
                    this.SetChannelByName(this.m_SourceChannelNames[writeIndex]);
                }
            }

            this.m_UCTriggerEdge1.PopulateChannels(this.m_SourceChannelNames, writeIndex);
        }
    }

    /// <summary>
    /// Requests a display update of the graph in the current viewport.
    /// </summary>
    public void RequestViewportUpdate()
    {
        // No viewport or no graph child means nothing to update, which is not an error.
        if (this.m_ViewportOwner.a() == null)
        {
            return;
        }

        GraphView2 graphFacade = this.m_ViewportOwner.a().CurrentViewportChild as GraphView2;
        if (graphFacade == null || graphFacade.GetData() == null || graphFacade.GetData().GetDrawingFactory() == null)
        {
            return;
        }

        graphFacade.GetData().GetDrawingFactory().RequestDisplayUpdate();
    }
    #endregion

}
