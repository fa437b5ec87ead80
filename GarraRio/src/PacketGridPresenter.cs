using Velbebex.GarraRio;
using System;
using System.Collections.Generic;
using System.Windows.Forms;

/*\
 * This class contains functions which deal with the use of the shared control.
 * It should feed the shared control, react to events, etc.
\*/
internal class PacketGridPresenter
   {
   /// <summary>
   /// The frame types which are currently selected.
   /// </summary>
   private readonly List<string> selectedFrameTypes;
   /// <summary>
   /// The columns which are currently visible.
   /// </summary>
   private readonly List<string> visibleColumns;
   /// <summary>
   /// The control that should be dealt with throughout this class.
   /// </summary>
   private FilterPresenter sink;
   /// <summary>
   /// The table model this presenter belongs to.
   /// </summary>
   private readonly PacketTableModel model;

   /// <summary>
   /// Whether or not a control is attached and reports itself as active.
   /// </summary>
   public bool IsSinkActive { get { return sink != null && sink.IsActive; } }

   /// <summary>
   /// The table model this presenter belongs to.
   /// </summary>
   public PacketTableModel Model { get { return model; } }

   internal PacketGridPresenter(PacketTableModel parent)
      {
      model = parent;
      sink = null;
      selectedFrameTypes = new List<string>();
      visibleColumns = new List<string>();
      }

   /// <summary>
   /// Sets the control to be used by this class.
   /// </summary>
   /// <param name="filterSink">The control to use.</param>
   public void AttachSink(FilterPresenter filterSink)
      {
      sink = filterSink;
      }

   /// <summary>
   /// Reads the visible columns and selected frame types from the model and updates the control.
   /// </summary>
   public void SyncFromModel()
      {
      // The selections are rebuilt from the decoder's columns, which exist once it is initialized.
      if (model.Cache.Decoder.IsInitialized)
         {
         visibleColumns.Clear();
         selectedFrameTypes.Clear();
         foreach (GridColumn column in model.GetColumnProperties().Values)
            if (column.IsVisible)
               visibleColumns.Add(column.GetHeaderText());
         foreach (string frameType in model.Cache.Decoder.GetFrameTypes())
            if (!model.Cache.Decoder.ShouldBeExcluded(frameType))
               selectedFrameTypes.Add(frameType);

         if (sink != null)
            {
            List<string> options;
            int selected;
            model.GetProtocolOptions(out options, out selected);
            sink.SetProtocolOptions(options, selected);
            }
         }
      }

   /// <summary>
   /// Retrieves all frame types and the selected ones.
   /// </summary>
   /// <param name="frameTypes">Will be the list of possible frame types.</param>
   /// <param name="filteredFrameTypes">Will be the list of selected frame types.</param>
   public void GetFrameSelection(out List<string> frameTypes, out List<string> filteredFrameTypes)
      {
      frameTypes = new List<string>();
      foreach (string frameType in model.Cache.Decoder.GetFrameTypes())
         frameTypes.Add(frameType);
      // This hands out the live selection list, not a copy, so a caller that changes it changes
      // this presenter's selection as well.
      filteredFrameTypes = selectedFrameTypes;
      }

   /// <summary>
   /// Retrieves all columns and the visible ones.
   /// </summary>
   /// <param name="columns">Will be the list of possible columns.</param>
   /// <param name="filteredColumns">Will be the list of visible columns.</param>
   public void GetColumnSelection(out List<string> columns, out List<string> filteredColumns)
      {
      columns = new List<string>();
      foreach (GridColumn column in model.GetColumnProperties().Values)
         columns.Add(column.GetHeaderText());
      // This hands out the live visible-column list, not a copy, so a caller that changes it
      // changes this presenter's state as well.
      filteredColumns = visibleColumns;
      }

   /// <summary>
   /// Updates the visible column list.
   /// </summary>
   public void RefreshVisibleColumns()
      {
      visibleColumns.Clear();
      foreach (GridColumn column in model.GetColumnProperties().Values)
         if (column.IsVisible)
            visibleColumns.Add(column.GetHeaderText());
      if (sink != null)
         sink.RefreshColumns();
      }

   /// <summary>
   /// Retrieves the map names and the selected one.
   /// </summary>
   /// <param name="mapNames">Will be the list of map names.</param>
   /// <param name="selectedMap">Will be the selected map name.</param>
   public void GetPersistedMap(out List<string> mapNames, out string selectedMap)
      {
      mapNames = model.Cache.GetMapNames();
      selectedMap = model.Cache.GetSelectedMapName();
      }

   /// <summary>
   /// Retrieves the scale values and the current one.
   /// </summary>
   /// <param name="scaleValues">Will be the list of scale values.</param>
   /// <param name="scale">Will be the current scale value.</param>
   public void GetScaleValues(out List<float> scaleValues, out float scale)
      {
      scaleValues = model.Cache.GetScaleOptions();
      scale = model.Cache.GetScale();
      }

   /// <summary>
   /// Selects or deselects a frame type and reapplies the frame filter.
   /// </summary>
   public void SetFrameTypeSelected(string frameType, bool selected)
      {
      if (selected)
         {
         // The selection is kept free of duplicates, so selecting an already selected frame type
         // only reapplies the filter.
         if (!selectedFrameTypes.Contains(frameType))
            selectedFrameTypes.Add(frameType);
         }
      else if (selectedFrameTypes.Contains(frameType))
         selectedFrameTypes.Remove(frameType);
      // The filter is reapplied even when the selection did not change.
      model.ApplyFrameFilter(selectedFrameTypes);
      }

   /// <summary>
   /// Shows or hides a column.
   /// </summary>
   public void SetColumnVisible(string column, bool visible)
      {
      if (visible)
         {
         // The visible list is kept free of duplicates; the model is told about the change either
         // way.
         if (!visibleColumns.Contains(column))
            visibleColumns.Add(column);
         }
      else if (visibleColumns.Contains(column))
         visibleColumns.Remove(column);
      model.SetColumnVisibility(column, visible);
      }

   /// <summary>
   /// Clears the chosen protocol file and sets the protocol in the cache.
   /// </summary>
   public void SetProtocolName(string protocolName)
      {
      // Choosing a protocol by name first selects the placeholder, which clears any chosen
      // protocol file before the cache switches protocol.
      this.ApplyChosenValue(Velbebex.GarraRio.Properties.Resources.NoProtocol);
      model.Cache.SetProtocol(protocolName);
      }

   /// <summary>
   /// Passes a changed scale to the cache.
   /// </summary>
   public void SetScale(float scale)
      {
      model.Cache.SetScale(scale);
      }

   /// <summary>
   /// Applies the protocol option chosen in the control, asking for a file where needed.
   /// </summary>
   public void ApplyChosenValue(object value)
      {
      // A placeholder value is selected as it is; any other value needs a file, either taken as
      // given or picked in a dialog.
      bool isPlaceholder = model.IsPlaceholderProtocol(value as string);
      string chosen = string.Empty;
      List<string> options;
      int selected;
      if (!isPlaceholder)
         {
         // With an initialized decoder the value itself is used as the file; otherwise the user is
         // asked for one.
         if (model.Cache.Decoder.IsInitialized)
            chosen = value as string;
         else
            {
            FileDialogService dialog = FileDialogService.CreateCaptureOpenDialog();
            DropHostForm host = model.Panel.ParentForm as DropHostForm;
            // Reconnection on the host form is held off while the modal dialog is open and started
            // again once it closes.
            if (host != null)
               host.BlockReconnect = 15;
            dialog.ShowModal(host);
            if (host != null)
               host.DoReconnect();
            if (dialog.DialogResult == DialogResult.OK)
               chosen = dialog.FileName;
            }
         // An empty choice, from a cancelled dialog or an empty value, only restores the option
         // list so the control shows the previous selection again.
         if (string.IsNullOrEmpty(chosen))
            {
            model.GetProtocolOptions(out options, out selected);
            // Unlike the other methods here, this one does not check for a missing control and
            // needs one to be attached.
            sink.SetProtocolOptions(options, selected);
            return;
            }
         }
      if (isPlaceholder)
         model.SelectProtocol(value as string);
      else
         model.SelectProtocol(chosen);
      model.GetProtocolOptions(out options, out selected);
      sink.SetProtocolOptions(options, selected);
      }

   /// <summary>
   /// Updates the control.
   /// </summary>
   public void RefreshSink()
      {
      if (sink != null)
         sink.RefreshView();
      }

   /// <summary>
   /// Resets the model and updates the control afterwards.
   /// </summary>
   public void ResetToDefaults()
      {
      // The model is reset first so the selections below are rebuilt from the default column and
      // frame state.
      model.ResetAllState();
      visibleColumns.Clear();
      selectedFrameTypes.Clear();
      foreach (GridColumn column in model.GetColumnProperties().Values)
         if (column.IsVisible)
            visibleColumns.Add(column.GetHeaderText());
      foreach (string frameType in model.Cache.Decoder.GetFrameTypes())
         if (!model.Cache.Decoder.ShouldBeExcluded(frameType))
            selectedFrameTypes.Add(frameType);
      // The cache selections are reset after the local lists are rebuilt, so both describe the
      // same default state.
      model.Cache.ResetFrameTypeSelection();
      model.Cache.ResetColumnSelection();

      if (sink != null)
         {
         List<string> options;
         int selected;
         model.GetProtocolOptions(out options, out selected);
         sink.SetProtocolOptions(options, selected);
         }
      }

   /// <summary>
   /// Rebuilds the selections and resets the control.
   /// </summary>
   public void ResetFilters()
      {
      visibleColumns.Clear();
      selectedFrameTypes.Clear();
      foreach (GridColumn column in model.GetColumnProperties().Values)
         if (column.IsVisible)
            visibleColumns.Add(column.GetHeaderText());
      foreach (string frameType in model.Cache.Decoder.GetFrameTypes())
         if (!model.Cache.Decoder.ShouldBeExcluded(frameType))
            selectedFrameTypes.Add(frameType);
      model.Cache.ResetFrameTypeSelection();
      model.Cache.ResetColumnSelection();

      // Unlike a full reset, the control only resets its view here and is not given the protocol
      // options again.
      if (sink != null)
         sink.ResetView();
      }

   /// <summary>
   /// Enables or disables the control.
   /// </summary>
   /// <param name="enable">Whether or not the control is enabled.</param>
   public void SetSinkEnabled(bool enable)
      {
      if (sink != null)
         sink.SetEnabled(enable);
      }

   /// <summary>
   /// Nothing is buffered here, so there is nothing to flush; it exists so that shutdown can call
   /// it.
   /// </summary>
   public void Flush()
      { }

   private string RemoveSpaces(string text)
      {
      if (string.IsNullOrEmpty(text))
         return text;
      return text.Replace(" ", string.Empty);
      }
   }
