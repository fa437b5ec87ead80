/*
 * Keeps three binding lists of packet records for one decoded channel: a view list bound to the
 * grid, a list of all accepted packets, and a filtered list. A background worker drains a queue of
 * packet batches into the all and filtered lists, applying the trigger, the frame-type selection
 * and the parsed column filter conditions, then posts the filtered list to the grid on the UI
 * thread. The queue, the version counter and the list replacement are guarded by queueLock, and a
 * null batch stops the worker. ReloadPackets must run before packets are queued, since it creates
 * the lists and the delegates used for posting to the UI thread.
 */
using Velbebex.GarraRio.SerialDecoding;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Threading;
using System.Windows.Forms;

internal partial class PacketTableModel
   {
   private readonly DataCache cache;
   private readonly ColumnFilterPanel panel;
   private readonly PacketGridPresenter presenter;
   /// <summary>
   /// Batches wait here in arrival order until the worker takes them; a null entry is the stop
   /// marker that ends ProcessQueue.
   /// </summary>
   private readonly List<List<SerialPacket>> pendingBatches = new List<List<SerialPacket>>();
   /// <summary>
   /// Guards pendingBatches, listsVersion and the list fields while they are replaced or filled,
   /// and is the monitor the worker waits on and producers pulse.
   /// </summary>
   private readonly Object queueLock = new Object();
   /// <summary>
   /// Counts the times ReloadPackets made new lists, so a batch taken before cannot reach them.
   /// Guarded by queueLock.
   /// </summary>
   private int listsVersion;
   /// <summary>
   /// The list set as the grid's DataSource; its contents are replaced from the filtered list in
   /// AppendToView.
   /// </summary>
   private IBindingList viewPackets;
   /// <summary>
   /// Every packet accepted by AddPacket, in order, before any filtering; ReapplyFilters rebuilds
   /// the filtered list from it.
   /// </summary>
   private IBindingList allPackets;
   private IBindingList filteredPackets;
   /// <summary>
   /// Filled by ParseFilterSpec: the key is the first part of a segment, and each entry holds the
   /// second part as key and the array of values as value.
   /// </summary>
   private Dictionary<string, DictionaryEntry> filterConditions;
   private CellFormatter cellFormatter;
   private SerialPacket lastPacket;
   /// <summary>
   /// Assigned in ProcessQueue to the presenter's own selection list, so later selection changes in
   /// the presenter are seen here; null until the first batch is processed, which makes
   /// IsFrameFilteredOut drop everything.
   /// </summary>
   private List<string> selectedFrameTypes;
   public PacketGridPresenter Presenter { get { return presenter; } }
   public DataCache Cache { get { return cache; } }

   /// <summary>
   /// Whether or not incoming packets are numbered and appended instead of replacing the previous ones.
   /// </summary>
   private bool numberingEnabled;
   /// <summary>
   /// Whether or not the statistics columns are shown.
   /// </summary>
   private bool statisticsEnabled;
   /// <summary>
   /// Sort state stored by SetSortColumn and applied to the grid each time AppendToView runs.
   /// </summary>
   private bool sortRequested;
   private string sortColumn;
   private ListSortDirection sortDirection;
   /// <summary>
   /// Whether or not a matching packet is found for the trigger.
   /// </summary>
   private bool triggerFound;
   private string triggerValue;
   private string triggerField;
   private bool layoutChanged;
   private string filterKey;
   private string filterValue;
   private string filterSpec;
   private string protocolPath;
   private bool protocolLoaded;
   /// <summary>
   /// Count of non-expandable columns hidden through SetColumnVisibility; GetCellValue subtracts it
   /// from the record's protocol column count.
   /// </summary>
   private int hiddenColumnCount;
   private Thread workerThread;
   /// <summary>
   /// Both delegates are created once in ReloadPackets and passed to BeginInvoke when work has to
   /// move to the UI thread.
   /// </summary>
   private Action<IBindingList> appendAction;
   private Action<bool> clearAction;
   public bool NumberingEnabled { get { return numberingEnabled; } set { numberingEnabled = value; } }
   public ColumnFilterPanel Panel { get { return panel; } }
   public string Name { get { return cache.Settings.Protocol; } }
   /// <summary>The decoded channel, which the table's tab names after the protocol.</summary>
   public override string ToString() { return cache.Channel.Name; }
   public ColumnFilterPanel View() { return panel; }
   public DataCache GetDecoder() { return cache; }
   public List<DataGridViewColumn> Columns { get { return panel.Columns; } }
   public DataGridViewRowCollection Rows { get { return ((DataGridView)panel.Grid).Rows; } }
   /// <summary>
   /// True only when the cache exists and is running, decoding is enabled and the table is not
   /// hidden; the checks stop at the first failing one.
   /// </summary>
   public bool CanDecode
      {
      get
         {
         if (cache == null)
            return false;
         if (!cache.IsRunning)
            return false;
         if (!cache.Decoder.Options.IsDecodingEnabled)
            return false;
         if (cache.Decoder.Options.IsTableHidden)
            return false;
         return true;
         }
      }

   /// <summary>
   /// The protocol path starts at the NoProtocol resource text, which IsPlaceholderProtocol treats
   /// as no protocol chosen; the presenter is created before the panel, and both receive this
   /// model.
   /// </summary>
   public PacketTableModel(DataCache dataCache)
      {
      cache = dataCache;
      panel = null;
      filterConditions = new Dictionary<string, DictionaryEntry>();
      triggerField = string.Empty;
      triggerValue = string.Empty;
      filterKey = string.Empty;
      filterValue = string.Empty;
      filterSpec = string.Empty;
      protocolPath = Velbebex.GarraRio.Properties.Resources.NoProtocol;
      lastPacket = null;
      hiddenColumnCount = 0;
      presenter = new PacketGridPresenter(this);
      panel = new ColumnFilterPanel(this);
      }

   /// <summary>
   /// Creates the packet lists and binds the view list to the grid, so it can show the data.
   /// </summary>
   public void ReloadPackets()
      {
      lastPacket = null;
      filterConditions = new Dictionary<string, DictionaryEntry>();
      // Each list is requested separately so the view, the full list and the filtered list are
      // three distinct lists.
      // The lists are replaced under the lock the worker fills them under; the batches decoded
      // before are of the protocol whose lists these replace, and go (a stop marker stays).
      lock (queueLock)
         {
         // Removes every queued batch but keeps null stop markers, so a pending Shutdown still
         // ends the worker.
         pendingBatches.RemoveAll(queued => queued != null);
         // A worker that took a batch before this point sees a different version after it and
         // discards that batch instead of adding it to the new lists.
         listsVersion++;
         viewPackets = cache.Decoder.GetPacketDefinitions(cache.Settings.Protocol);
         allPackets = cache.Decoder.GetPacketDefinitions(cache.Settings.Protocol);
         filteredPackets = cache.Decoder.GetPacketDefinitions(cache.Settings.Protocol);
         }
      hiddenColumnCount = 0;
      // Binding the new view list makes the grid show it instead of the old one.
      if (panel != null && panel.Grid != null)
         ((DataGridView)panel.Grid).DataSource = viewPackets;
      // Column properties are created here when the decoder is not yet initialized, before the
      // presenter and the panel read the columns.
      if (!cache.Decoder.IsInitialized)
         cache.Decoder.CreateColumnProperties();
      if (presenter != null)
         presenter.SyncFromModel();
      if (panel != null)
         panel.LoadFromViewModel();
      // Created only once and reused on later reloads; PostToView and ClearListsOnUiThread depend
      // on them being set.
      if (appendAction == null)
         appendAction = new Action<IBindingList>(AppendToView);
      if (clearAction == null)
         clearAction = new Action<bool>(ClearLists);
      }

   /// <summary>
   /// Shows that packets are waiting to be processed.
   /// </summary>
   public void ShowPendingStatus()
      {
      if (panel != null)
         panel.SetFilterText(Velbebex.GarraRio.Properties.Resources.DecodingPending);
      }

   public void RefreshGrid()
      {
      panel.ApplyForeColor();
      }

   /// <summary>
   /// Queues packets for the worker thread, which adds them to the packet lists.
   /// </summary>
   /// <param name="packetList">The packets to add.</param>
   public void EnqueuePackets(List<SerialPacket> packetList)
      {
      // A batch decoded before the protocol changed is of the old decoder, not of these lists.
      if (!IsOfCurrentDecoder(packetList))
         return;
      panel.ApplyForeColor();
      // A new worker is created when none exists or the current one's state compares equal to one
      // of these states; otherwise the batch is only queued for the worker already running.
      if (workerThread == null || workerThread.ThreadState == ThreadState.Aborted || workerThread.ThreadState == ThreadState.Stopped || workerThread.ThreadState == ThreadState.Suspended || workerThread.ThreadState == ThreadState.Unstarted)
         {
         workerThread = new Thread(new ParameterizedThreadStart(ProcessQueue));
         // Nothing ends the worker when the program closes, so it must not hold the program open.
         workerThread.IsBackground = true;
         workerThread.Start();
         }
      lock (queueLock)
         {
         pendingBatches.Add(packetList);
         // Wakes the worker blocked in Monitor.Wait inside ProcessQueue so it picks up the new
         // batch.
         Monitor.PulseAll(queueLock);
         }
      }

   /// <summary>
   /// Whether the packets were made by the cache's decoder now (an empty batch is of any decoder).
   /// </summary>
   private bool IsOfCurrentDecoder(List<SerialPacket> packets)
      {
      // Only the first packet's Packetizer is compared with the cache's current decoder by
      // reference; a batch is assumed to come from a single decoder.
      return packets.Count == 0 || packets[0].Packetizer == cache.Decoder;
      }

   /// <summary>
   /// Returns null both when the decoder has no columns and when the name is not one of its keys.
   /// </summary>
   public GridColumn GetColumnProperty(string columnName)
      {
      if (cache.Decoder.ColumnProperties.Count <= 0)
         return null;
      if (cache.Decoder.ColumnProperties.ContainsKey(columnName))
         return cache.Decoder.ColumnProperties[columnName];
      return null;
      }

   public Dictionary<string, GridColumn> GetColumnProperties()
      {
      return cache.Decoder.ColumnProperties;
      }

   /// <summary>
   /// This setter and the four below look the column up by key and do nothing for an unknown name;
   /// each forwards to a different GridColumn setter, which the body shows.
   /// </summary>
   public void SetColumnString(string columnName, string filter)
      {
      if (cache.Decoder.ColumnProperties.Count > 0 && cache.Decoder.ColumnProperties.ContainsKey(columnName))
         cache.Decoder.ColumnProperties[columnName].SetFilter(filter);
      }

   public void SetColumnIndex(string columnName, int width)
      {
      if (cache.Decoder.ColumnProperties.Count > 0 && cache.Decoder.ColumnProperties.ContainsKey(columnName))
         cache.Decoder.ColumnProperties[columnName].SetWidth(width);
      }

   public void SetColumnHidden(string columnName, bool expandable)
      {
      if (cache.Decoder.ColumnProperties.Count > 0 && cache.Decoder.ColumnProperties.ContainsKey(columnName))
         cache.Decoder.ColumnProperties[columnName].SetIsExpandable(expandable);
      }

   public void SetColumnPosition(string columnName, int index)
      {
      if (cache.Decoder.ColumnProperties.Count > 0 && cache.Decoder.ColumnProperties.ContainsKey(columnName))
         cache.Decoder.ColumnProperties[columnName].SetIndex(index);
      }

   public void SetColumnCaption(string columnName, string displayFormat)
      {
      if (cache.Decoder.ColumnProperties.Count > 0 && cache.Decoder.ColumnProperties.ContainsKey(columnName))
         cache.Decoder.ColumnProperties[columnName].SetDisplayFormat(displayFormat);
      }

   /// <summary>
   /// Returns the text of a cell of the view list.
   /// </summary>
   public string GetCellValue(int rowIndex, string columnName)
      {
      // Each of these guards returns an empty string, covering a missing or empty view list, a row
      // index past the end, and a null row.
      if (viewPackets == null)
         return string.Empty;
      if (viewPackets.Count <= 0)
         return string.Empty;
      if (rowIndex >= viewPackets.Count)
         return string.Empty;
      if (viewPackets[rowIndex] == null)
         return string.Empty;
      PacketRecord record = (PacketRecord)viewPackets[rowIndex];
      // The record is updated for this column before its content is read.
      record.Update(columnName);
      string value = record.GetPropertyContentBasedOnDataProperty(columnName);
      if (cellFormatter != null)
         {
         GridColumn column = GetColumnProperty(columnName);
         // The formatter is consulted only for columns that are not expandable, and its result
         // replaces the raw value only when it is not null.
         if (column != null && !column.IsExpandable)
            {
            // For example, a record with 8 protocol-related columns while 2 non-expandable columns
            // are hidden passes 6 to the formatter.
            int protocolColumn = record.GetProtocolRelatedColumnCount() - hiddenColumnCount;
            string formatted = cellFormatter.ResolveRowValue(GetColumnProperty(columnName).GetHeaderText(), record, protocolColumn);
            if (formatted != null)
               value = formatted;
            }
         }
      return value;
      }

   /// <summary>
   /// Returns whether the given packet lies within the cache's time tolerance of the last packet.
   /// </summary>
   /// <param name="packet">The packet to analyze.</param>
   public bool IsNearLastPacket(SerialPacket packet)
      {
      // Without a previous packet or a packet to compare, the result is false.
      if (lastPacket == null || packet == null)
         return false;
      float startDifference = Math.Abs(packet.CalculatedTimeStart - lastPacket.CalculatedTimeStart);
      float endDifference = Math.Abs(packet.CalculatedTimeEnd - lastPacket.CalculatedTimeEnd);
      // Both the start times and the end times must differ by strictly less than the tolerance:
      // with a tolerance of 0.5, starts 0.3 apart and ends 0.6 apart give false.
      if (startDifference < cache.TimeTolerance && endDifference < cache.TimeTolerance)
         return true;
      return false;
      }

   /// <summary>
   /// Shows or hides the filter row of the panel.
   /// </summary>
   /// <param name="enable">Whether or not the filter row is shown.</param>
   public void SetGridEnabled(bool enable)
      {
      if (panel != null)
         panel.SetFilterRowVisible(enable);
      }

   /// <summary>
   /// Shows or hides the statistics columns.
   /// </summary>
   public void SetStatisticsEnabled(bool enable)
      {
      // Without a panel nothing changes, not even the stored flag.
      if (panel != null)
         {
         bool changed = false;
         if (statisticsEnabled != enable)
            changed = true;
         statisticsEnabled = enable;
         if (viewPackets != null)
            {
            // For each statistics header, columns already in the requested state are skipped when
            // the decoder is initialized, so SetColumnVisibility, which shifts hiddenColumnCount
            // on every call, is not called twice for the same state.
            List<string> headers = cache.Decoder.GetStatisticColumnHeaders();
            bool apply;
            foreach (string header in headers)
               {
               apply = true;
               if (cache.Decoder.IsInitialized)
                  {
                  foreach (KeyValuePair<string, GridColumn> entry in cache.Decoder.ColumnProperties)
                     {
                     if (entry.Value.GetHeaderText() == header)
                        {
                        if (entry.Value.IsVisible && enable)
                           {
                           apply = false;
                           break;
                           }
                        if (!entry.Value.IsVisible && !enable)
                           {
                           apply = false;
                           break;
                           }
                        }
                     }
                  }
               if (apply)
                  SetColumnVisibility(header, enable);
               }
            }
         // The presenter's visible-column list is rebuilt only when the flag actually changed.
         if (changed)
            presenter.RefreshVisibleColumns();
         }
      }

   /// <summary>
   /// Acts on the first column whose header text matches; hiddenColumnCount moves by one for
   /// non-expandable columns on each call, whatever the column's previous state was.
   /// </summary>
   public void SetColumnVisibility(string header, bool visible)
      {
      foreach (KeyValuePair<string, GridColumn> entry in cache.Decoder.ColumnProperties)
         {
         if (entry.Value.GetHeaderText() == header)
            {
            entry.Value.SetVisible(visible);
            if (visible)
               {
               if (!entry.Value.IsExpandable)
                  hiddenColumnCount--;
               }
            else if (!entry.Value.IsExpandable)
               hiddenColumnCount++;
            if (panel == null)
               break;
            // The panel is addressed by the column's dictionary key, not by its header text.
            panel.SetColumnVisible(entry.Key, visible);
            break;
            }
         }
      }

   /// <summary>
   /// Puts the clicked cell's full text in its tooltip.
   /// </summary>
   public void HandleCellClick()
      {
      // The cell's column is mapped to its DataPropertyName, which GetCellValue uses as the column
      // name.
      DataGridViewCell cell = panel.Grid.CurrentCell;
      if (cell != null)
         panel.SetCellTooltip(GetCellValue(cell.RowIndex, panel.Grid.Columns[cell.ColumnIndex].DataPropertyName));
      }

   public void SetGridRowIndex(int index)
      {
      if (panel != null)
         panel.RefreshColumnCells(index);
      }

   /// <summary>
   /// Restores the filter visibility of the panel.
   /// </summary>
   public void ResetGridView()
      {
      if (panel != null)
         panel.ResetFilterVisibility();
      }

   /// <summary>
   /// Clears the trigger and sort state and queues all cached packets again.
   /// </summary>
   public void RebuildFromCache()
      {
      // Clearing the trigger, last packet and sort state makes the re-queued packets go through
      // trigger matching and sorting from the start.
      triggerFound = false;
      lastPacket = null;
      sortRequested = false;
      sortColumn = null;
      // The cache's packets are copied into a new list before queuing; when numbering is off, the
      // worker clears both lists before adding this batch.
      EnqueuePackets(new List<SerialPacket>(cache.GetPackets()));
      }

   /// <summary>
   /// Sets the trigger condition and reapplies the filters.
   /// </summary>
   /// <returns>True if a trigger value is set, false otherwise.</returns>
   public bool SetTriggerCondition(string field, string value)
      {
      // With the same field and the same value nothing is refiltered and false is returned; a new
      // field with an empty value is stored but also returns false without refiltering.
      if (triggerField == field)
         {
         if (triggerValue == value)
            return false;
         triggerField = field;
         triggerValue = value;
         }
      else
         {
         triggerField = field;
         triggerValue = value;
         if (string.IsNullOrEmpty(triggerValue))
            return false;
         }
      triggerFound = false;
      lastPacket = null;
      ((IPacketBindingList)viewPackets).RaiseListChanged = false;
      // The filter pass runs under queueLock so the worker cannot change the lists during it.
      lock (queueLock)
         ReapplyFilters();
      // The rebuilt filtered list is posted to the grid, on the UI thread when needed.
      PostToView(filteredPackets);
      if (string.IsNullOrEmpty(triggerValue))
         return false;
      return true;
      }

   /// <summary>
   /// The frame selection used by ReapplyFilters is read from the presenter.
   /// </summary>
   public void ApplyFrameFilter(List<string> frameTypes)
      {
      triggerFound = false;
      lastPacket = null;
      ((IPacketBindingList)viewPackets).RaiseListChanged = false;
      lock (queueLock)
         ReapplyFilters();
      PostToView(filteredPackets);
      }

   public void SetFilterSpec(string spec)
      {
      // An unchanged specification is ignored, so no refilter happens.
      if (filterSpec == spec)
         return;
      filterSpec = spec;
      // The conditions are parsed before the refilter, which reads them.
      ParseFilterSpec();
      triggerFound = false;
      lastPacket = null;
      ((IPacketBindingList)viewPackets).RaiseListChanged = false;
      lock (queueLock)
         ReapplyFilters();
      PostToView(filteredPackets);
      }

   /// <summary>
   /// Only stored here; the grid is sorted by this column the next time AppendToView runs.
   /// </summary>
   public void SetSortColumn(string column, ListSortDirection direction)
      {
      sortRequested = true;
      sortColumn = column;
      sortDirection = direction;
      }

   public bool IsPlaceholderProtocol(string protocol)
      {
      if (protocol == Velbebex.GarraRio.Properties.Resources.NoProtocol)
         return true;
      return false;
      }

   /// <summary>
   /// protocolLoaded becomes true only for a path that is not the placeholder and names an existing
   /// file.
   /// </summary>
   public void SelectProtocol(string path)
      {
      protocolPath = path;
      protocolLoaded = !IsPlaceholderProtocol(path) && File.Exists(path);
      }

   public void GetProtocolOptions(out List<string> options, out int selectedIndex)
      {
      options = new List<string>();
      options.Add(Velbebex.GarraRio.Properties.Resources.NoProtocol);
      options.Add(Velbebex.GarraRio.Properties.Resources.BrowseProtocol);
      // The list always starts with the NoProtocol and BrowseProtocol texts; the current path is
      // added third only if it names an existing file and is not one of those two.
      if (!options.Contains(protocolPath) && !string.IsNullOrEmpty(protocolPath) && File.Exists(protocolPath))
         options.Add(protocolPath);
      // For example, a path to a file that no longer exists is not in the list, so the index falls
      // back to 0, the NoProtocol entry.
      selectedIndex = options.IndexOf(protocolPath);
      if (selectedIndex < 0)
         selectedIndex = 0;
      }

   public void GetTriggerCondition(out string field, out string value)
      {
      field = triggerField;
      value = triggerValue;
      }

   public void GetFilterKeys(out string key, out string value)
      {
      key = filterKey;
      value = filterValue;
      }

   /// <summary>
   /// Adds the packet to the list of all packets, and to the filtered list if it passes the filters.
   /// </summary>
   /// <param name="packet">The packet to add.</param>
   private void AddPacket(SerialPacket packet)
      {
      // Null packets are ignored, and while the cache is paused nothing is added.
      if (packet == null)
         return;
      if (cache.IsPaused)
         return;
      // Numbers continue from the all-packets count: with 4 packets already stored, the next one
      // becomes number 5.
      if (numberingEnabled)
         packet.UpdatePacketNumber(allPackets.Count + 1);
      allPackets.Add(packet.PacketInfo);
      // The trigger check runs first and latches triggerFound, so once a packet matches the
      // trigger, later packets only need to pass the frame and column filters; a packet that fails
      // the trigger skips the other checks.
      if (MatchesTrigger(packet) && !IsFrameFilteredOut(packet) && !IsFilteredOut(packet))
         filteredPackets.Add(packet.PacketInfo);
      }

   private void RemovePacket(SerialPacket packet)
      {
      if (packet == null)
         return;
      if (allPackets.Contains(packet.PacketInfo))
         allPackets.Remove(packet.PacketInfo);
      if (filteredPackets.Contains(packet.PacketInfo))
         filteredPackets.Remove(packet.PacketInfo);
      }

   /// <summary>
   /// Drops all queued packet batches.
   /// </summary>
   public void ClearPendingBatches()
      {
      lock (queueLock)
         {
         pendingBatches.Clear();
         }
      // After the queue is emptied the presenter's control and the cell formatter are refreshed or
      // cleared as well.
      if (presenter != null)
         presenter.RefreshSink();
      if (cellFormatter != null)
         cellFormatter.Clear();
      }

   /// <summary>
   /// Resets all settings and columns to their defaults and clears the packet lists.
   /// </summary>
   public void ResetAllState()
      {
      numberingEnabled = false;
      statisticsEnabled = false;
      triggerFound = false;
      triggerField = string.Empty;
      triggerValue = string.Empty;
      sortRequested = false;
      sortColumn = null;
      layoutChanged = false;
      filterKey = string.Empty;
      filterValue = string.Empty;
      filterSpec = string.Empty;
      hiddenColumnCount = 0;
      protocolLoaded = false;
      protocolPath = Velbebex.GarraRio.Properties.Resources.NoProtocol;
      // Recomputes protocolLoaded from the placeholder path, which leaves it false.
      SelectProtocol(protocolPath);
      lastPacket = null;

      SetGridEnabled(false);
      // Each column's visibility, filter, width, index and display format is reset to its default,
      // and each setter is called only where the value differs.
      foreach (KeyValuePair<string, GridColumn> entry in cache.Decoder.ColumnProperties)
         {
         if (!entry.Value.IsVisible)
            SetColumnVisibility(entry.Value.GetHeaderText(), entry.Value.DefaultVisible);
         if (!string.IsNullOrEmpty(entry.Value.GetFilter()))
            SetColumnString(entry.Key, string.Empty);
         if (entry.Value.Width != entry.Value.DefaultWidth)
            SetColumnIndex(entry.Key, entry.Value.DefaultWidth);
         if (entry.Value.GetIndex() != entry.Value.DefaultIndex)
            SetColumnPosition(entry.Key, entry.Value.DefaultIndex);
         if (entry.Value.GetDisplayFormat() != entry.Value.GetInitialDisplayFormat())
            SetColumnCaption(entry.Key, entry.Value.GetInitialDisplayFormat());
         }

      // Zeroed again because the SetColumnVisibility calls in the loop changed the count.
      hiddenColumnCount = 0;
      cache.Decoder.CreateColumnProperties();
      filterConditions.Clear();
      // The lists are cleared on the UI thread because the grid is bound to the view list.
      ClearListsOnUiThread();
      }

   /// <summary>
   /// Hard-resets the decoder view to its default state.
   /// </summary>
   public void ResetAndRefresh()
      {
      // Does the same as ResetAllState and then also resets the presenter's selections, the cell
      // formatter and the panel.
      numberingEnabled = false;
      statisticsEnabled = false;
      triggerFound = false;
      triggerField = string.Empty;
      triggerValue = string.Empty;
      sortRequested = false;
      sortColumn = null;
      layoutChanged = false;
      filterKey = string.Empty;
      filterValue = string.Empty;
      filterSpec = string.Empty;
      hiddenColumnCount = 0;
      protocolLoaded = false;
      protocolPath = Velbebex.GarraRio.Properties.Resources.NoProtocol;
      SelectProtocol(protocolPath);
      lastPacket = null;

      SetGridEnabled(false);
      foreach (KeyValuePair<string, GridColumn> entry in cache.Decoder.ColumnProperties)
         {
         if (!entry.Value.IsVisible)
            SetColumnVisibility(entry.Value.GetHeaderText(), entry.Value.DefaultVisible);
         if (!string.IsNullOrEmpty(entry.Value.GetFilter()))
            SetColumnString(entry.Key, string.Empty);
         if (entry.Value.Width != entry.Value.DefaultWidth)
            SetColumnIndex(entry.Key, entry.Value.DefaultWidth);
         if (entry.Value.GetIndex() != entry.Value.DefaultIndex)
            SetColumnPosition(entry.Key, entry.Value.DefaultIndex);
         if (entry.Value.GetDisplayFormat() != entry.Value.GetInitialDisplayFormat())
            SetColumnCaption(entry.Key, entry.Value.GetInitialDisplayFormat());
         }

      hiddenColumnCount = 0;
      cache.Decoder.CreateColumnProperties();
      filterConditions.Clear();
      ClearListsOnUiThread();
      // The presenter rebuilds its visible-column and frame-type lists from the columns recreated
      // above.
      if (presenter != null)
         presenter.ResetFilters();
      if (cellFormatter != null)
         cellFormatter.Reset();
      if (panel != null)
         panel.Reset();
      }

   private void ClearListsOnUiThread()
      {
      // Without a view list or a panel nothing is cleared; from another thread the clearing is
      // queued on the panel's thread and runs later.
      if (viewPackets != null && panel != null)
         if (panel.InvokeRequired)
            panel.BeginInvoke(clearAction, new object[] { false });
         else
            ClearLists(false);
      }

   public void Shutdown()
      {
      lock (queueLock)
         {
         // The null marker goes to the end of the queue, so batches already waiting are processed
         // before the worker stops.
         pendingBatches.Add(null);
         Monitor.PulseAll(queueLock);
         }
      if (workerThread != null)
         workerThread.Join(2000); // wait for the thread to finish
      if (presenter != null)
         presenter.Flush();
      if (cellFormatter != null)
         cellFormatter.Reset();

      // The lists are dropped after the worker has been told to stop.
      viewPackets = null;
      allPackets = null;
      filteredPackets = null;
      GC.Collect();
      GC.WaitForPendingFinalizers();
      GC.Collect();
      }

   /// <summary>
   /// thread method to read packet batches from the queue and to give them to the packet lists
   /// </summary>
   /// <param name="state">void parameter for the <see cref="ParameterizedThreadStart"/> signature</param>
   private void ProcessQueue(object state)
      {
      while (true)
         {
         List<SerialPacket> batch;
         List<string> frameTypes;
         int version;
         lock (queueLock) //The lock(...) {...} statement uses Monitor.Enter(...) and Monitor.Exit(...) pair under the hood 
            {
            // The status text shows whether more batches are waiting, before the worker blocks.
            if (panel != null)
               {
               if (pendingBatches.Count < 1)
                  {
                  panel.SetFilterText(string.Empty);
                  }
               else
                  {
                  panel.SetFilterText(Velbebex.GarraRio.Properties.Resources.DecodingPending);
                  }
               }
            // Monitor.Wait releases queueLock while blocked and takes it back when pulsed; the
            // loop checks the count again after each wake-up.
            while (pendingBatches.Count == 0)
               Monitor.Wait(queueLock);

            // Batches are taken from the front, so they are processed in the order they were
            // queued.
            batch = pendingBatches[0];
            pendingBatches.RemoveAt(0);
            // The version is noted together with the batch so a later ReloadPackets can be
            // detected.
            version = listsVersion;

            }
         // A null batch is the stop marker from Shutdown; the status text is updated one last time
         // and the loop ends.
         if (batch == null)
            {
            lock (queueLock) //The lock(...) {...} statement uses Monitor.Enter(...) and Monitor.Exit(...) pair under the hood 
               {
               if (panel != null)
                  {
                  if (pendingBatches.Count < 1)
                     {
                     panel.SetFilterText(string.Empty);
                     }
                  else
                     {
                     panel.SetFilterText(Velbebex.GarraRio.Properties.Resources.DecodingPending);
                     }
                  }
               }
            break;
            }
         lastPacket = null;

         lock (queueLock)
            {
            // The lists were replaced since the batch was taken, so the batch belongs to the old
            // lists and is dropped.
            if (version != listsVersion)
               {
               continue;
               }
            // Without numbering, each batch replaces the previous contents, and the trigger search
            // starts again for it.
            if (numberingEnabled == false)
               {
               triggerFound = false;
               filteredPackets.Clear();
               allPackets.Clear();
               }
            selectedFrameTypes = new List<string>();
            // Refreshes the frame selection that IsFrameFilteredOut reads while the packets are
            // added.
            presenter.GetFrameSelection(out frameTypes, out selectedFrameTypes);
            ((IPacketBindingList)viewPackets).RaiseListChanged = false;
            // The rows read their decoder as they are added; a protocol switch disposes it under the
            // cache's lock, so they are added under that lock, and only while it is the cache's.
            lock (cache.SyncRoot)
               if (batch != null && IsOfCurrentDecoder(batch))
                  foreach (SerialPacket packet in batch)
                     {
                     AddPacket(packet);
                     }

            batch = null;
            // Posted while still holding queueLock; from the worker thread PostToView only queues
            // AppendToView on the UI thread, which takes the lock later.
            PostToView(filteredPackets);
            if (panel != null)
               {
               if (pendingBatches.Count < 1)
                  {
                  panel.SetFilterText(string.Empty);
                  }
               else
                  {
                  panel.SetFilterText(Velbebex.GarraRio.Properties.Resources.DecodingPending);
                  }
               }
            }
         }
      }

   /// <summary>
   /// Parses the filter specification into the filter conditions.
   /// </summary>
   private void ParseFilterSpec()
      {
      // Conditions are rebuilt from scratch, so removed segments do not linger.
      filterConditions = new Dictionary<string, DictionaryEntry>();
      // For example, "[Addr$eq$1;2]" gives the segment "Addr$eq$1;2]"; dropping its last character
      // and splitting on '$' yields "Addr", "eq" and "1;2", stored as key "Addr" with entry ("eq",
      // ["1", "2"]).
      string[] segments = filterSpec.Split(new string[] { "[" }, StringSplitOptions.RemoveEmptyEntries);
      foreach (string segment in segments)
         {
         string content = segment.Substring(0, segment.Length - 1);
         string[] parts = content.Split('$');
         // Segments without exactly three '$'-separated parts are skipped; a key that appears
         // twice makes Dictionary.Add throw.
         if (parts.Length == 3)
            {
            string[] values = parts[2].Split(';');
            if (values != null && values.Length > 0)
               filterConditions.Add(parts[0], new DictionaryEntry(parts[1], values));
            }
         }
      }

   /// <summary>
   /// Adds the packets to the display view
   /// </summary>
   /// <param name="packets">The packets to add</param>
   private void AppendToView(IBindingList packets)
      {
      // Runs on the panel's thread, through PostToView or BeginInvoke; without a view list nothing
      // happens.
      if (viewPackets != null)
         {
         // The view list is filled under queueLock so the worker cannot change the source list
         // while it is copied.
         lock (queueLock)
            {
            ((IPacketBindingList)viewPackets).AddPackets(packets);
            }
         // The grid is sorted again only when a sort column is set and that column exists in the
         // grid with a header cell.
         if (!string.IsNullOrEmpty(sortColumn) && panel != null &&
            panel.Grid != null && ((DataGridView)panel.Grid).Columns != null && ((DataGridView)panel.Grid).Columns[sortColumn] != null && ((DataGridView)panel.Grid).Columns[sortColumn].HeaderCell != null)
            {
            ((DataGridView)panel.Grid).Sort(((DataGridView)panel.Grid).Columns[sortColumn], sortDirection);
            // The header glyph is set to match the direction just applied.
            if (sortDirection == ListSortDirection.Ascending)
               ((DataGridView)panel.Grid).Columns[sortColumn].HeaderCell.SortGlyphDirection = SortOrder.Ascending;
            else if (sortDirection == ListSortDirection.Descending)
               ((DataGridView)panel.Grid).Columns[sortColumn].HeaderCell.SortGlyphDirection = SortOrder.Descending;
            }
         ((IPacketBindingList)viewPackets).RaiseListChanged = true;
         ((IPacketBindingList)viewPackets).ResetBindingMessage();
         }
      }

   /// <summary>
   /// Clears all packet lists.
   /// </summary>
   /// <param name="clear">Unused.</param>
   private void ClearLists(bool clear)
      {
      // All three lists are cleared only when the view list exists; the argument is not read.
      if (viewPackets != null)
         {
         viewPackets.Clear();
         filteredPackets.Clear();
         allPackets.Clear();
         }
      }

   private void ReapplyFilters()
      {
      int triggerIndex;
      // The trigger index is 0 when no trigger is set or it was already found; otherwise it counts
      // the records checked before the first match, so a match on the fourth record gives 3.
      if (string.IsNullOrEmpty(triggerValue))
         {
         triggerFound = true;
         triggerIndex = 0;
         }
      else if (triggerFound)
         triggerIndex = 0;
      else
         {
         triggerIndex = 0;
         foreach (PacketRecord record in allPackets)
            {
            if (record != null && record.GetPacketInfo() != null && !triggerFound)
               {
               if (record.GetPacketInfo().DoesMatchTriggerCondition(triggerField, triggerValue))
                  {
                  triggerFound = true;
                  break;
                  }
               triggerFound = false;
               triggerIndex++;
               }
            }
         }
      // The filtered list is filled from all packets and then trimmed from the trigger index on.
      if (triggerIndex <= allPackets.Count)
         {
         ((IPacketBindingList)filteredPackets).AddPackets(allPackets);
         ((IPacketBindingList)filteredPackets).ApplyTrigger(triggerIndex);
         }
      List<string> frameTypes, selected, excluded;
      // The frame filter is applied only when at least one known frame type is deselected, and the
      // column conditions only when a specification was parsed into at least one condition.
      if (filteredPackets.Count > 0)
         {
         presenter.GetFrameSelection(out frameTypes, out selected);
         excluded = new List<string>();
         foreach (string frameType in frameTypes)
            if (!selected.Contains(frameType))
               excluded.Add(frameType);
         if (excluded.Count != 0)
            {
            ((IPacketBindingList)filteredPackets).ApplyFilter("Frame", selected.ToArray());
            }
         if (filteredPackets.Count > 0 && !filterSpec.Equals(string.Empty) && filterConditions.Count > 0)
            ((IPacketBindingList)filteredPackets).ApplyFilter(filterConditions);
         }
      }

   private bool MatchesTrigger(FilterablePacket packet)
      {
      // A null packet leaves the latch as it is and reports its current state.
      if (packet == null)
         return triggerFound;
      // Once found, the trigger stays found until something resets triggerFound; an empty trigger
      // value counts as found.
      if (!triggerFound)
         {
         if (string.IsNullOrEmpty(triggerValue))
            triggerFound = true;
         else if (packet.DoesMatchTriggerCondition(triggerField, triggerValue))
            triggerFound = true;
         else triggerFound = false;
         }
      return triggerFound;
      }

   private bool IsFrameFilteredOut(FilterablePacket packet)
      {
      if (packet == null)
         return false;
      // An empty or missing frame selection filters out every packet.
      if (selectedFrameTypes == null || selectedFrameTypes.Count <= 0)
         return true;
      if (packet.DoesMatchFilterCondition("Frame", selectedFrameTypes.ToArray()))
         return false;
      return true;
      }

   private bool IsFilteredOut(FilterablePacket packet)
      {
      if (packet == null)
         return false;
      // With no specification or no parsed conditions, no packet is filtered out.
      if (string.IsNullOrEmpty(filterSpec) || filterConditions == null || filterConditions.Count <= 0)
         return false;
      if (packet.DoesMatchFilterCondition(filterConditions))
         return false;
      return true;
      }

   private void PostToView(IBindingList packets)
      {
      // Without a panel nothing is posted; from another thread the append is queued on the panel's
      // thread instead of running at once.
      if (panel != null)
         {
         if (panel.InvokeRequired)
            panel.BeginInvoke(appendAction, new object[] { packets });
         else
            AppendToView(packets);
         }
      }

   /// <summary>
   /// Shifts column indices after the decoder's column count changed, comparing its columns with
   /// the previous key-to-index map.
   /// </summary>
   private void ReindexColumns(Dictionary<string, int> previousColumns, int previousCount)
      {
      if (previousCount != cache.Decoder.ColumnProperties.Count)
         {
         // For each removed column, every other column at or after its old index moves down one,
         // never below 0: removing index 2 turns indices 2, 3 and 4 into 1, 2 and 3.
         if (previousCount > cache.Decoder.ColumnProperties.Count)
            {
            Dictionary<string, int> removed = new Dictionary<string, int>();
            foreach (KeyValuePair<string, int> previous in previousColumns)
               if (!cache.Decoder.ColumnProperties.ContainsKey(previous.Key))
                  removed.Add(previous.Key, previous.Value);
            foreach (KeyValuePair<string, int> gone in removed)
               {
               foreach (KeyValuePair<string, GridColumn> column in cache.Decoder.ColumnProperties)
                  {
                  if (column.Key != gone.Key && column.Value.GetIndex() >= gone.Value)
                     {
                     column.Value.SetIndex(column.Value.GetIndex() - 1);
                     if (column.Value.GetIndex() < 0)
                        column.Value.SetIndex(0);
                     }
                  }
               }
            }
         else if (previousCount < cache.Decoder.ColumnProperties.Count)
            {
            Dictionary<string, int> added = new Dictionary<string, int>();
            foreach (KeyValuePair<string, GridColumn> column in cache.Decoder.ColumnProperties)
               if (!previousColumns.ContainsKey(column.Key))
                  added.Add(column.Key, column.Value.GetIndex());
            foreach (KeyValuePair<string, int> created in added)
               {
               foreach (KeyValuePair<string, GridColumn> column in cache.Decoder.ColumnProperties)
                  {
                  if (column.Key != created.Key && column.Value.GetIndex() >= created.Value)
                     {
                     column.Value.SetIndex(column.Value.GetIndex() + 1);
                     if (column.Value.GetIndex() > cache.Decoder.ColumnProperties.Count - 1)
                        column.Value.SetIndex(cache.Decoder.ColumnProperties.Count - 1);
                     }
                  }
               }
            }
         }
      }
   }
