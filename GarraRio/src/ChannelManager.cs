/*
 * Keeps one channel object per session number, with an on/off flag for each, and rebuilds that set
 * from the repository in UpdateChannels, which the constructor runs and which removes stale or
 * disabled channels and adds enabled ones. Queries on the channels filter on IsConnected and the
 * on flag, then sort. At most eight channels may be on: SetChannelActive refuses a ninth, and
 * UpdateChannels switches off any channels beyond the eighth. Subscribers hear about changes
 * through the channel map event, whose flag is true when UpdateChannels changed the set of
 * channels and false when SetChannelActive toggled one. The selected channel lives in the viewport
 * host, and its session number is kept so the selection can be restored after a rebuild.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;

internal partial class ChannelManager : IDisposable
{
  private bool m_disposed;
  private readonly ChannelRepository m_repository;
  /// <summary>
  /// Built by the constructor from the same model selector, transform registry and test store; it
  /// creates every channel and holds the current selection.
  /// </summary>
  private readonly ViewportHost m_modelAgent;
  private readonly ITransformRegistry m_viewDataTransformFactory;

  /// <summary>
  /// Keyed by session number; m_channelStates holds the on/off state of each channel.
  /// </summary>
  private readonly Dictionary<int, Channel2> m_sessionController = new Dictionary<int, Channel2>();

  /// <summary>
  /// Its keys are the same instances stored in m_sessionController, and RemoveChannel drops an
  /// entry from both maps. Indexer reads such as m_channelStates[channel] throw if a channel has no
  /// entry.
  /// </summary>
  private readonly Dictionary<Channel2, bool> m_channelStates = new Dictionary<Channel2, bool>();

  private readonly ViewportManager m_viewportParent;

  /// <summary>
  /// Cleared through ResetActiveChannel when its channel is removed or switched off.
  /// </summary>
  private Channel2 m_activeChannel;

  private readonly DeviceModelSelector m_models;

  /// <summary>
  /// -1 stands for no remembered selection; SetSelectedChannel stores the chosen channel's a()
  /// value here.
  /// </summary>
  private int m_previousChannel = -1;

  private EventHandler<ChannelManager.ChannelMapChangedEventArgs> m_channelMapStatusChanged;

  internal class ChannelMapChangedEventArgs : EventArgs
  {
    public readonly bool ChannelMapChanged;

    public ChannelMapChangedEventArgs(bool channelMapChanged)
    {
      ChannelMapChanged = channelMapChanged;
    }
  }

  public ChannelManager(ChannelRepository repository, DeviceModelSelector modelProxy, ITransformRegistry viewDataTransformFactory, bool addDeviceChannels, ViewportManager parent, TestDataStore testStore)
  {
    m_repository = repository;
    m_modelAgent = new ViewportHost(modelProxy, viewDataTransformFactory, testStore);
    m_viewDataTransformFactory = viewDataTransformFactory;
    m_viewportParent = parent;
    m_models = modelProxy;
    // The handler is attached before UpdateChannels builds the first map; addDeviceChannels
    // decides whether new device channels start on.
    m_models.ModelChanged += new DeviceModelSelector.ModelChangedHandler(OnSetupChanged);
    UpdateChannels(addDeviceChannels);
  }

  private bool HasSelectedChannel()
  {
    return !(GetSelectedChannel() == null);
  }

  /// <summary>
  /// Returns null with session 0 when no channel matches the GUID.
  /// </summary>
  public Channel2 FindChannelByGuid(Guid channelReference, out int session)
  {
    Channel2 ret = null;
    session = 0;
    // A linear scan that takes the first match in dictionary order. Because a miss also returns
    // session 0, callers must test the returned channel rather than the session.
    foreach (KeyValuePair<int, Channel2> kvp in m_sessionController)
    {
      if (kvp.Value.Guid == channelReference)
      {
        ret = kvp.Value;
        session = kvp.Key;
        break;
      }
    }

    return ret;
  }

  /// <summary>
  /// The keys are copied first because RemoveChannel changes the dictionary.
  /// </summary>
  private void RemoveAllChannels()
  {
    ArrayList sessions = new ArrayList(m_sessionController.Keys);
    foreach (int session in sessions)
    {
      RemoveChannel(session);
    }
  }

  /// <summary>
  /// The session must exist, or the indexer throws. The transform is removed and the channel
  /// disposed before it is dropped from both maps.
  /// </summary>
  private void RemoveChannel(int session)
  {
    Channel2 controller = m_sessionController[session];
    // The transform is removed by the channel's data source before the channel is disposed.
    m_viewDataTransformFactory.RemoveTransform(controller.DataSource);
    controller.Dispose();
    m_sessionController.Remove(session);
    m_channelStates.Remove(controller);

    // The active channel is compared by its a() value against the removed session, not by
    // reference.
    if (m_activeChannel != null)
    {
      if (m_activeChannel.a() == session)
        ResetActiveChannel();
    }
  }

  public ReadOnlyCollection<DataSourceModel> GetDeviceChannels()
  {
    return m_repository.lst();
  }

  public ReadOnlyCollection<ChannelDescriptor> GetChannelDescriptors()
  {
    return m_repository.lss();
  }

  public Channel2[] GetActiveChannels()
  {
    List<Channel2> selectedChannels = new List<Channel2>();
    foreach (Channel2 channelController in m_sessionController.Values)
    {
      // A disconnected channel is left out even when its flag is on.
      if (channelController.IsConnected && m_channelStates[channelController])
        selectedChannels.Add(channelController);
    }
    
    // The sort uses Channel2's default ordering, so the result does not depend on dictionary
    // order.
    selectedChannels.Sort();

    return selectedChannels.ToArray();
  }

  public uint CountActiveChannels()
  {
    uint count = 0;
    foreach (Channel2 channelController in m_sessionController.Values)
    {
      if (channelController.IsConnected && m_channelStates[channelController])
        count++;
    }
    
    return count;
  }

  public Channel2[] GetAvailableChannels()
  {
    List<Channel2> selectedChannels = new List<Channel2>();
    foreach (Channel2 channelController in m_sessionController.Values)
    {
      if (channelController.IsConnected)
        selectedChannels.Add(channelController);
    }

    selectedChannels.Sort();

    return selectedChannels.ToArray();
  }

  public Channel2 GetChannelById(int session)
  {
    Channel2 ret;
    // On a miss, TryGetValue leaves ret null, so an unknown session returns null.
    m_sessionController.TryGetValue(session, out ret);

    return ret;
  }

  /// <summary>
  /// Synchronized locks on this instance, so adding and removing handlers never overlap.
  /// </summary>
  [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
  public void AddChannelMapChangedHandler(EventHandler<ChannelMapChangedEventArgs> value)
  {
    m_channelMapStatusChanged += value;
  }

  [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
  public void RemoveChannelMapChangedHandler(EventHandler<ChannelMapChangedEventArgs> value)
  {
    m_channelMapStatusChanged -= value;
  }

  private void ChannelMapChanged(bool updateTraceTransform)
  {
    // When there are no subscribers, nothing is raised.
    if (m_channelMapStatusChanged != null)
      m_channelMapStatusChanged(this, new ChannelMapChangedEventArgs(updateTraceTransform));
  }

  /// <summary>
  /// Turning a channel on is refused once eight channels are already on; turning one off always
  /// goes through.
  /// </summary>
  public void SetChannelActive(Channel2 channel, bool isChecked)
  {
    // Nothing happens when the requested state equals the current one.
    if (m_channelStates[channel] != isChecked)
    {
      int channelCount = 0;
      if (isChecked == true)
      {
        foreach (KeyValuePair<Channel2, bool> kvp in m_channelStates)
        {
          if (kvp.Key.IsConnected && kvp.Value == true)
            channelCount++;
        }
      }

      // Example: seven connected channels on gives a count of 7, so an eighth is allowed; with
      // eight on, a ninth is refused. When turning a channel off the count stays 0, so the change
      // always passes.
      if (channelCount < 8)
      {
        m_channelStates[channel] = isChecked;
        ChannelMapChanged(false);
      }

      // Compares a() values rather than references. The active channel is reset only when it is
      // switched off.
      if (m_activeChannel != null && m_activeChannel.a() == channel.a() && !isChecked)
        ResetActiveChannel();
    }
  }

  /// <summary>
  /// First removes channels the repository no longer has, then adds or removes channels by whether
  /// they are enabled, then caps the channels that are on at eight.
  /// </summary>
  internal void UpdateChannels(bool addDeviceChannels)
  {
    if (m_disposed)
      return;

    // Calls lsq() on every current channel before the map is reconciled.
    foreach (Channel2 scopeController in m_sessionController.Values)
      scopeController.lsq();

    #region Ensure we have controllers for all channels in the repository

    bool channelMapChanged = false;

    #region Remove old controllers

    // Stale sessions are collected first because RemoveChannel changes m_sessionController, which
    // the loop is enumerating.
    List<int> removed = new List<int>();
    foreach (Channel2 controller in m_sessionController.Values)
    {
      int session = controller.a();
      // A null from the repository for a session marks that channel as stale.
      if (m_repository.a(session) == null)
      {
        removed.Add(session);
        channelMapChanged = true;
      }
    }
    foreach (int removedSession in removed)
      RemoveChannel(removedSession);

    #endregion

    IList<ChannelSource> channelDataSources = m_repository.lsr();

    for (int index = 0; index < channelDataSources.Count; index++)
    {
      ChannelSource channelDataSource = channelDataSources[index];

      // DataSourceModel sources are neither added nor removed here.
      if (channelDataSource is DataSourceModel)
        continue;

      int session = channelDataSource.a();

      if (channelDataSource.IsEnabled)
      {
        Channel2 channelController;
        // An existing channel is kept as it is, with its on/off flag unchanged.
        if (!m_sessionController.TryGetValue(channelDataSource.a(), out channelController))
        {
          channelController = m_modelAgent.CreateChild(channelDataSource);

          m_sessionController.Add(session, channelController);

          // A new device channel starts on only when addDeviceChannels is set; all other new
          // channels start off.
          m_channelStates[channelController] = channelDataSource.IsDevice ? addDeviceChannels : false;
          channelMapChanged = true;
        }
      }
      else
      {
        if (m_sessionController.ContainsKey(session))
        {
          RemoveChannel(session);
          channelMapChanged = true;
        }
      }
    }

    // Example: with ten channels on, the ninth and tenth in dictionary order are switched off.
    int count = 0;

    List<Channel2> removedControllers = new List<Channel2>();
    // Channels after the eighth one that is on are collected, in dictionary order, and switched
    // off below.
    foreach (var channelState in m_channelStates)
    {
      if (channelState.Value)
        ++count;

      if (count > 8 && channelState.Value)
        removedControllers.Add(channelState.Key);
    }

    foreach (Channel2 controller in removedControllers)
    {
      m_channelStates[controller] = false;
      // Only when addDeviceChannels is false is each switched-off channel passed to the viewport
      // parent by its a() value.
      if (!addDeviceChannels)
        m_viewportParent.AddChannelToViewportChild(controller.a());
    }

    // Switching channels off at the cap does not set channelMapChanged, so the cap alone raises no
    // event.
    if (channelMapChanged)
    {
      // Reselects the previously selected channel when it still exists after the changes.
      if (m_sessionController.ContainsKey(m_previousChannel))
        SetSelectedChannel(m_sessionController[m_previousChannel]);

      ChannelMapChanged(true);
    }

    // The active channel is reset when it has no entry in the state map or its flag is off.
    if (m_activeChannel != null)
    {
      bool enabled;
      if (!m_channelStates.TryGetValue(m_activeChannel, out enabled) || !enabled)
        ResetActiveChannel();
    }

    #endregion
  }

  public bool IsChannelActive(int session)
  {
    Channel2 controller;
    bool enable;
    if (m_sessionController.TryGetValue(session, out controller) &&
        m_channelStates.TryGetValue(controller, out enable))
    {
      // A disconnected channel reports false even when its flag is on.
      if (controller.IsConnected)
        return enable;

      return false;
    }

    return false;
  }

  /// <summary>
  /// Stores the session number so the selection can be restored after the channel map changes, then
  /// reapplies the model settings.
  /// </summary>
  public void SetSelectedChannel(Channel2 value)
  {
    // A null channel is stored as -1, so nothing is reselected on the next rebuild.
    m_previousChannel = value != null ? value.a() : -1;

    m_modelAgent.SetCurrentChild(value);

    // The current child is set before the model is reapplied and the sample limits are checked.
    m_models.ReapplyInitial();

    m_models.CurrentModel.GetActiveSampleSettings().ValidateLimitSamples();
  }

  public Channel2 GetSelectedChannel()
  {
    return m_modelAgent.CurrentChild;
  }

  private void ActiveChannelChanged()
  {
    if (ActiveChannelChangedCallback != null)
      ActiveChannelChangedCallback();
  }

  public Channel2 GetSelectedChannelIfActive()
  {
    // Checks only that the channel still has an entry, not whether it is switched on.
    if (m_activeChannel == null ||
        !m_channelStates.ContainsKey(m_activeChannel))
      return null;

    return m_activeChannel;
  }

  public Channel2 GetChannelScope(ChannelSource channelDataSource)
  {
    // Creates a new channel on each call; it is not added to the session map.
    return m_modelAgent.CreateChild(channelDataSource);
  }

  public ChannelTransform GetChannelTransform(ChannelDescriptor axis)
  {
    return m_modelAgent.CreateChildModel(axis);
  }
}
