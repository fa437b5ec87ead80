/*
 * Dialog that lists reference waveforms in a tree under three headers (available, library and
 * loaded). Check boxes choose which references appear as channels on the current diagram, and
 * buttons or double-clicks import, copy, edit or remove them. The tree is rebuilt in OnLoad, and
 * myNodes maps each waveform to its node. That map is the shared state that selection, editing and
 * removal look up. Renames are only recorded in myDataNameUpdate while the dialog is open.
 * buttonOK_Click applies them, and the check states, to the diagrams' channel repositories before
 * closing with OK.
 */
using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;
using Velbebex.Common;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;

internal partial class ReferenceWaveformDialog : DialogBase
{
    #region Private Methods

    private void OnCancelClick(object sender, EventArgs e)
    {
        // Cancels loading in the reference collection and the instrument I/O, and records the
        // cancel in myCancelled.
        myReferences.CancelLoad();
        myCancelled = true;
        myApp.Ivector.IoCancel();
    }

    private void LoadCheckedReferences()
    {
        // A fresh queue is built on each call, so any earlier pending queue is dropped.
        myLoadQueue = new Queue<ReferenceWaveform>();
        foreach (ReferenceWaveform reference in myReferences.Library)
        {
            // Every library reference must have a node in myNodes, or the indexer throws;
            // PopulateTree and Add(data, location) keep that true.
            if (!myNodes[reference].Checked)
            {
                myReferences.Unload(reference);
            }
            else if (!reference.IsLoaded)
            {
                myLoadQueue.Enqueue(reference);
            }
        }
        // Loading starts only after the whole library has been sorted into unloads and queued
        // loads.
        LoadNext();
    }

    protected override void OnLoad(EventArgs e)
    {
        // Building the tree before base.OnLoad means Load event handlers already see the populated
        // tree and button states.
        PopulateTree();
        base.OnLoad(e);
    }

    private void UpdateSelectionState()
    {
        foreach (KeyValuePair<ReferenceWaveform, TreeNode> pair in myNodes)
        {
            // Resets every node to normal colours, clearing the manual highlight of the previous
            // selection; OnTreeControlAfterSelect re-highlights the new node after this runs.
            pair.Value.BackColor = SystemColors.Window;
            pair.Value.ForeColor = SystemColors.WindowText;
        }

        bool inLibrary = false;
        bool inAvailable = false;
        bool inLoaded = false;
        ReferenceWaveform data = GetCurrentDataItem();
        // A header node or no selection gives null here, which leaves every button below disabled.
        if (data != null)
        {
            inLibrary = myReferences.Library.Contains(data);
            inAvailable = myReferences.Available.Contains(data);
            inLoaded = myReferences.Loaded.Contains(data);
        }
        // Only library references can be edited or removed; copy works from any group, export from
        // library or loaded.
        buttonEdit.Enabled = inLibrary;
        buttonRemove.Enabled = inLibrary;
        buttonCopy.Enabled = inLibrary || inAvailable || inLoaded;
        buttonExport.Enabled = inLibrary || inLoaded;
    }

    private void PopulateTree()
    {
        ComponentResourceManager resources = new ComponentResourceManager(typeof(ReferenceWaveformDialog));
        // Everything is cleared together so image indexes restart at 0 and stay in step with the
        // nodes that Add creates.
        myDataNameUpdate = new Dictionary<ReferenceWaveform, ReferenceWaveform>();
        myNodes = new Dictionary<ReferenceWaveform, TreeNode>();
        myImages.Images.Clear();
        myTree.Nodes.Clear();

        myAvailable = new TreeNode(resources.GetString("ReferenceWaveform.Available"));
        foreach (ReferenceWaveform reference in myReferences.Available)
        {
            myAvailable.Nodes.Add(Add(reference));
        }
        myTree.Nodes.Add(myAvailable);

        myImportedReferencesNode = new TreeNode(resources.GetString("ReferenceWaveform.Library"));
        foreach (ReferenceWaveform reference in myReferences.Library)
        {
            myImportedReferencesNode.Nodes.Add(Add(reference));
        }
        myTree.Nodes.Add(myImportedReferencesNode);

        myLoadedReferences = new TreeNode(resources.GetString("ReferenceWaveform.Loaded"));
        foreach (ReferenceWaveform reference in myReferences.Loaded)
        {
            myLoadedReferences.Nodes.Add(Add(reference));
        }

        // tick the references that are shown as channels
        foreach (ChannelBase channel in myApp.CurrentDiagram.ChannelRepository.Channels)
        {
            ReferenceChannel referenceChannel = channel as ReferenceChannel;
            if (referenceChannel != null)
            {
                TreeNode node;
                if (myNodes.TryGetValue(referenceChannel.ReferenceWaveform, out node))
                {
                    node.Checked = referenceChannel.IsEnabled;
                }
            }
        }
        myTree.Nodes.Add(myLoadedReferences);

        // The first child of the first non-empty group is selected, searched in the order
        // available, library, loaded.
        TreeNode selected = null;
        if (myAvailable.Nodes.Count > 0)
        {
            selected = myAvailable.Nodes[0];
        }
        else if (myImportedReferencesNode.Nodes.Count > 0)
        {
            selected = myImportedReferencesNode.Nodes[0];
        }
        else if (myLoadedReferences.Nodes.Count > 0)
        {
            selected = myLoadedReferences.Nodes[0];
        }
        if (selected != null)
        {
            myTree.SelectedNode = selected;
            // Highlight colours are applied directly here as well as through the selection
            // handler, so the initial selection shows as highlighted.
            selected.BackColor = SystemColors.MenuHighlight;
            selected.ForeColor = SystemColors.HighlightText;
        }
        UpdateSelectionState();
        myTree.ExpandAll();
    }

    private TreeNode Add(ReferenceWaveform data)
    {
        // The index is taken before the image is added, so it points at the swatch added below;
        // with 3 images already, the node and its swatch both use index 3.
        int imageIndex = myImages.Images.Count;
        TreeNode node = new TreeNode(data.Name, imageIndex, imageIndex);
        // Dictionary.Add throws on a waveform that already has a node, so each waveform appears in
        // the tree once. The returned node is not yet attached to a parent.
        myNodes.Add(data, node);
        myImages.Images.Add(MeasurementScaleDialog.Create(data.Colour, myImages.ImageSize));
        return node;
    }

    #region Tree Appearance Control Methods

    /// <summary>
    /// Paints header nodes bold like the channel tree, and paints available references by hand
    /// because they have no check box. Other nodes use the default drawing.
    /// </summary>
    private void OnTreeControlDrawNode(object sender, DrawTreeNodeEventArgs e)
    {
        // top level nodes
        if (e.Node.Parent == null)
        {
            // title style to show that these are not selectable options
            Color colourBackground = SystemColors.Window;
            Color colourText = SystemColors.WindowText;

            // Get the Tree Control's font and make it bold
            Font font = myTree.Font;
            font = new Font(font.FontFamily, font.Size, font.Style | FontStyle.Bold);

            // Make the node cover a bit of the right as well
            Rectangle bounds = e.Node.Bounds;
            bounds.X = 5;
            bounds.Width = TextRenderer.MeasureText(e.Node.Text, font).Width;

            // Draw the background
            using (SolidBrush brush = new SolidBrush(colourBackground))
                e.Graphics.FillRectangle(brush, Rectangle.Inflate(bounds, 2, 0));

            // Draw the text bold
            TextRenderer.DrawText(e.Graphics, e.Node.Text, font, bounds, colourText, colourBackground);
            font.Dispose();

            // Prevent the normal drawing mechanism from painting over our drawing
            e.DrawDefault = false;
        }
        else if (e.Node.Parent == myAvailable)
        {
            // available references have no check box, so draw the image, text and tree lines
            Color colourBackground = SystemColors.Window;
            Color colourText = SystemColors.WindowText;
            if (e.Node.IsSelected)
            {
                colourBackground = SystemColors.Highlight;
                colourText = SystemColors.HighlightText;
            }

            Image image = myImages.Images[e.Node.ImageIndex];
            // The swatch is drawn at x 26 and centred vertically in the row, where a check box
            // would otherwise sit.
            Point imageLocation = new Point(26, (e.Node.Bounds.Height - image.Height) / 2 + e.Node.Bounds.Top);
            e.Graphics.DrawImage(image, imageLocation);

            Font font = myTree.Font;
            font = new Font(font.FontFamily, font.Size, font.Style);

            Rectangle bounds = e.Node.Bounds;
            // The text starts 4 pixels past the right edge of the swatch.
            bounds.X = 30 + image.Width;
            bounds.Width = TextRenderer.MeasureText(e.Node.Text, font).Width;

            using (SolidBrush brush = new SolidBrush(colourBackground))
                e.Graphics.FillRectangle(brush, bounds);

            TextRenderer.DrawText(e.Graphics, e.Node.Text, font, bounds, colourText, colourBackground);

            Pen pen = new Pen(SystemColors.ControlDark);
            pen.DashStyle = DashStyle.Dot;
            // Integer division happens before the conversion to float, e.g. a row from 40 to 57
            // gives middle 48.
            float middle = (e.Node.Bounds.Bottom - e.Node.Bounds.Top) / 2 + e.Node.Bounds.Top;
            // The vertical dotted line at x 13 runs the full row height except on the last child,
            // where it stops at the middle so the connector ends in a corner.
            float lineEnd = (e.Node.Parent.LastNode != e.Node) ? e.Node.Bounds.Bottom : middle;
            e.Graphics.DrawLine(pen, 13f, e.Node.Bounds.Top, 13f, lineEnd);
            e.Graphics.DrawLine(pen, 13f, middle, 25f, middle);

            e.DrawDefault = false;
        }
        else
        {
            e.DrawDefault = true;
        }
    }

    /// <summary>
    /// Any collapse reported with the Collapse action is cancelled, so the groups stay expanded.
    /// </summary>
    private void OnBeforeCollapse(object sender, TreeViewCancelEventArgs e)
    {
        // prevent the first level being collapsed
        e.Cancel = (e.Action == TreeViewAction.Collapse);
    }

    private void OnBeforeCheck(object sender, TreeViewCancelEventArgs e)
    {
        // top level nodes and available references cannot be checked
        e.Cancel = e.Node.Parent == null || e.Node.Parent == myAvailable;
    }

    #endregion

    /// <summary>
    /// Handle the Click event
    /// This will tell users how to use this dialogue to view ReferenceWaveform waveforms
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void linkLabelExplain_LinkClicked(Object sender, LinkLabelLinkClickedEventArgs e)
    {
        // Opens the explanation section of the dialog's help topic, then logs the click.
        HelpService.ShowHelp(HelpNavigator.Topic, "referencewaveformsdialog.htm#explain");
        UiLog.Write("Reference dialog: Explain Reference clicked.");
    }

    private void buttonHelp_Click(object sender, EventArgs e)
    {
        UiLog.Write("Reference dialog: Help requested");
        HelpService.ShowHelp(HelpNavigator.Topic, "referencewaveformsdialog.htm");
    }

    /// <summary>
    /// Shared by the import dialog: it sets the reference-waveform filter, e.g. "Reference Waveform
    /// (*.ext)|*.ext" for extension "ext", and starts in the last folder used. RestoreDirectory
    /// puts the process's current directory back after the dialog closes.
    /// </summary>
    private static void SetupExportDialog(FileDialog dialog)
    {
        dialog.AddExtension = true;
        dialog.CheckPathExists = true;
        dialog.DefaultExt = ReferenceWaveform.FileExtension;
        dialog.DereferenceLinks = true;
        dialog.Filter = "Reference Waveform" + String.Format(
            " (*.{0})|*.{0}", ReferenceWaveform.FileExtension);
        dialog.FilterIndex = 0;

        dialog.InitialDirectory = AppPaths.CurrentReferenceWaveformsFolder;
        dialog.RestoreDirectory = true;
        dialog.ValidateNames = true;
    }

    private void buttonImport_Click(object sender, EventArgs e)
    {
        // show a file dialogue to allow the user to select the file to open
        OpenFileDialog fd = new OpenFileDialog();
        // Reconnection is blocked for the whole import and resumed by DoReconnect at the end,
        // whether or not files were chosen.
        myApp.Ivector.BlockReconnect = true;
        SetupExportDialog(fd);
        fd.CheckFileExists = true;
        fd.Multiselect = true;
        fd.ShowReadOnly = false;
        fd.Title = "Import Reference Waveform";
        fd.FileName = string.Empty;
        if (fd.ShowDialog(this) == DialogResult.OK && fd.FileNames != null && fd.FileNames.Length > 0)
        {
            foreach (string file in fd.FileNames)
            {
                if (!String.IsNullOrEmpty(file))
                {
                    // The folder of each imported file becomes the starting folder for the next
                    // file dialog.
                    AppPaths.CurrentReferenceWaveformsFolder = Path.GetDirectoryName(file);
                    ReferenceWaveform item = myReferences.Import(file);
                    TreeNode newNode = null;
                    // have we already imported this ReferenceWaveform waveform?
                    if (item != null
                        && !myNodes.TryGetValue(item, out newNode))
                    {
                        // The name is made unique before the reference joins the library;
                        // Add(item, -1) then appends it at the end.
                        item.SetName(myReferences.CreateName(item.Name));
                        // Add the new ReferenceWaveform Waveform to the library.
                        newNode = Add(item, -1);
                    }
                    myTree.Invalidate();
                    if (newNode != null)
                    {
                        myTree.SelectedNode = newNode;
                    }
                    UiLog.Write("ReferenceWaveform Waveform import file {0}.", file);
                }
            }
        }
        myApp.Ivector.DoReconnect();
    }

    private void OnTreeControlNodeMouseDoubleClick(object sender, TreeNodeMouseClickEventArgs e)
    {
        // check if the node was not already selected and is not a top level node
        if (myTree.SelectedNode != e.Node && e.Node.Parent != null)
        {
            myTree.SelectedNode = e.Node;
        }

        if (e.Node.Parent == myAvailable || e.Node.Parent == myLoadedReferences)
        {
            // Available and loaded references are copied into the library
            OnCopy(sender, e);
        }
        else
        {
            // Library references are edited
            OnEdit(sender, e);
        }
    }

    private void OnTreeControlNodeMouseClick(object sender, TreeNodeMouseClickEventArgs e)
    {
        // Available nodes have no check box; a click from x 26 onward, where the owner-drawn
        // swatch begins, selects the node.
        if (e.X >= 26 && e.Node.Parent == myAvailable)
        {
            myTree.SelectedNode = e.Node;
        }
    }

    private void OnTreeControlAfterSelect(object sender, TreeViewEventArgs e)
    {
        // UpdateSelectionState resets every node's colours, so the new node must be highlighted
        // after it, not before.
        UpdateSelectionState();
        e.Node.BackColor = SystemColors.MenuHighlight;
        e.Node.ForeColor = SystemColors.HighlightText;
    }

    private void OnEdit(object sender, EventArgs e)
    {
        ReferenceWaveform data = GetCurrentDataItem();
        // Only library references open the properties dialog; selections in other groups do
        // nothing.
        if (data != null && myReferences.Library.Contains(data))
        {
            DisplayItemDialog(data);
        }
    }

    private void OnCopy(object sender, EventArgs e)
    {
        ReferenceWaveform data = GetCurrentDataItem();
        if (data == null)
        {
            return;
        }

        bool isChecked = false;
        // A loaded reference is moved rather than duplicated: its check state is kept for the
        // copy, and its own node and entry are deleted.
        if (myReferences.Loaded.Contains(data))
        {
            isChecked = myTree.SelectedNode.Checked;
            Delete(data);
        }

        Color colour = data.Colour;
        if (myTree.SelectedNode.Parent == myAvailable)
        {
            // blend the colour of an available reference with the background colour
            Color background = myApp.ColoursConfig.Background;
            Color original = data.Colour;
            // An available reference's colour is averaged with the display background to tell the
            // copy apart, e.g. (200, 100, 0) on black gives (100, 50, 0).
            colour = Color.FromArgb((original.R + background.R) / 2, (data.Colour.G + background.G) / 2, (data.Colour.B + background.B) / 2);
        }

        string name = myReferences.CreateName(data.Name);
        // The copy gets a unique name and joins the library through Add, which also appends and
        // expands its node before it is selected.
        ReferenceWaveform copy = new ReferenceWaveform(name, colour, myApp.CurrentDiagram, data);
        TreeNode node = Add(copy, -1);
        node.Checked = isChecked;
        myTree.Invalidate();
        myTree.SelectedNode = node;
    }

    private void OnRemove(object sender, EventArgs e)
    {
        ReferenceWaveform data = GetCurrentDataItem();
        if (data != null)
        {
            DialogResult res = CustomMessageBox.Show(this, Velbebex.GarraRio.Properties.Resources.removeReferenceWaveformMessage, Velbebex.GarraRio.Properties.Resources.removeReferenceWaveformCaption, MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1, "referencewaveformdelete");
            // Any answer other than Yes leaves the reference in place.
            if (res != DialogResult.Yes)
            {
                return;
            }
            Remove(data);
            myTree.Invalidate();
        }
    }

    /// <summary>
    /// Linear search over myNodes by node identity; returns null when a header is selected or
    /// nothing is selected.
    /// </summary>
    private ReferenceWaveform GetCurrentDataItem()
    {
        foreach (KeyValuePair<ReferenceWaveform, TreeNode> pair in myNodes)
        {
            if (myTree.SelectedNode == pair.Value)
            {
                ReferenceWaveform data = pair.Key;
                return data;
            }
        }
        return null;
    }

    private void Remove(ReferenceWaveform data)
    {
        // After leaving the collection, the reference's channel is removed from every diagram.
        // Only the first matching channel in each diagram is removed.
        myReferences.Remove(data);

        int channelIndex = -1;
        ICollection<Instrument> diagrams = myApp.Diagrams;
        foreach (Instrument diagram in diagrams)
        {
            ReferenceChannel referenceWaveformChannel = null;
            foreach (ChannelBase channel in diagram.ChannelRepository.Channels)
            {
                ReferenceChannel reference = channel as ReferenceChannel;
                if (reference != null && reference.ReferenceWaveform == data)
                {
                    referenceWaveformChannel = reference;
                    // channelIndex keeps the index from the last diagram where a channel was
                    // found, and only the current diagram's viewports are refreshed with it.
                    channelIndex = referenceWaveformChannel.Index;
                    break;
                }
            }
            if (referenceWaveformChannel != null)
            {
                diagram.ChannelRepository.Remove(referenceWaveformChannel);
            }
        }
        Instrument diagram2 = myApp.CurrentDiagram;
        if (diagram2 != null && !diagram2.IsNull && channelIndex >= 0)
        {
            diagram2.ViewportGrid.UpdateViewportsByChannel(channelIndex);
        }
        myTree.Nodes.Remove(myNodes[data]);
        myNodes.Remove(data);
        // When removal leaves no reference selected, the last library entry is selected, e.g. with
        // 3 left, Library[2]'s node.
        if (myTree.SelectedNode == null || myTree.SelectedNode.Parent == null)
        {
            int index = myReferences.Library.Count;
            if (index > 0)
            {
                myTree.SelectedNode = myNodes[myReferences.Library[index - 1]];
            }
        }
    }

    /// <summary>
    /// Counterpart of Remove for loaded references: it deletes through the collection and drops the
    /// node, but touches no diagram channels. The fallback selection is the last loaded reference.
    /// </summary>
    private void Delete(ReferenceWaveform data)
    {
        myReferences.Delete(data);
        myTree.Nodes.Remove(myNodes[data]);
        myNodes.Remove(data);

        if (myTree.SelectedNode == null || myTree.SelectedNode.Parent == null)
        {
            int index = myReferences.Loaded.Count;
            if (index > 0)
            {
                myTree.SelectedNode = myNodes[myReferences.Loaded[index - 1]];
            }
        }
    }

    private TreeNode Add(ReferenceWaveform data, int location)
    {
        // The reference is registered in the collection before its node is made, so both stay in
        // step. A location of -1 appends to the library group; any other value inserts at that
        // index.
        myReferences.Add(data);
        TreeNode node = Add(data);
        if (location == -1)
        {
            myImportedReferencesNode.Nodes.Add(node);
        }
        else
        {
            myImportedReferencesNode.Nodes.Insert(location, node);
        }
        // Expanding keeps the new node visible, since groups cannot be collapsed by the user
        // anyway.
        myTree.ExpandAll();
        return node;
    }

    private void DisplayItemDialog(ReferenceWaveform data)
    {
        WaveformPropertiesDialog itemDialog = new WaveformPropertiesDialog(data.Name, data.Colour);
        DialogResult dr = itemDialog.ShowDialog(this);

        if (dr == DialogResult.OK)
        {
            // update the tree node, retaining selection and if necessary colours
            TreeNode node = myNodes[data];
            // The map entry is removed first because a rename yields a new waveform object. The
            // same node is then re-added under whichever object is current.
            myNodes.Remove(data);
            // A changed title is made unique first; an unchanged one keeps data.Name.
            string nameOfRef = itemDialog.GetTitle() == data.Name ? data.Name : myReferences.CreateName(itemDialog.GetTitle());
            if (nameOfRef != data.Name || itemDialog.GetColor() != data.Colour)
            {
                // Rename returns a new object; the old one is swapped out of the collection, and
                // its swatch image is replaced in place so node.ImageIndex still matches.
                ReferenceWaveform newData = data.Rename(nameOfRef, itemDialog.GetColor());
                myReferences.Replace(data, newData);
                myImages.Images[node.ImageIndex] = MeasurementScaleDialog.Create(newData.Colour, myImages.ImageSize);
                node.Text = newData.Name;

                // keep a record of the change so that the channels can be updated
                myDataNameUpdate[data] = newData;

                // update tree
                myTree.Invalidate();

                // use the new items for subsequent code
                data = newData;
            }
            myNodes.Add(data, node);
        }
    }

    /// <summary>
    /// Applies the dialog's changes in order: renames first, then the removal of channels whose
    /// references are gone, then check states. It returns without closing when there is no usable
    /// current diagram.
    /// </summary>
    private void buttonOK_Click(object sender, EventArgs e)
    {
        Instrument diagram = myApp.CurrentDiagram;
        if (diagram == null || diagram.IsNull)
        {
            return;
        }
        ICollection<Instrument> allDiagrams = myApp.Diagrams;
        ChannelBase triggerableChannel;

        if (myDataNameUpdate.Count > 0)
        {
            foreach (KeyValuePair<ReferenceWaveform, ReferenceWaveform> pair in myDataNameUpdate)
            {
                foreach (Instrument scope in allDiagrams)
                {
                    // replace the changed reference in every diagram
                    triggerableChannel = scope.ChannelRepository.Replace(pair.Key, pair.Value);
                    scope.ViewportGrid.ResetAdornments();
                    // refresh viewport
                    if (triggerableChannel != null && scope == diagram)
                    {
                        scope.ViewportGrid.UpdateViewportsByChannel(triggerableChannel.Index);
                    }
                }
            }
            diagram.Update();
        }

        // Built after the renames so its keys are the new waveform objects that myNodes also
        // holds. Two channels sharing one waveform would make Add throw.
        Dictionary<ReferenceWaveform, ReferenceChannel> dictionary = new Dictionary<ReferenceWaveform, ReferenceChannel>();
        foreach (ChannelBase channel in diagram.ChannelRepository.Channels)
        {
            ReferenceChannel reference = channel as ReferenceChannel;
            if (reference != null)
            {
                dictionary.Add(reference.ReferenceWaveform, reference);
            }
        }

        // remove channels whose references are no longer listed
        foreach (KeyValuePair<ReferenceWaveform, ReferenceChannel> item in dictionary)
        {
            // A channel whose waveform no longer has a node was removed in the dialog, so that
            // channel is removed from all diagrams.
            if (!myNodes.ContainsKey(item.Key))
            {
                // Delete the item from all the diagrams, then update the current diagram
                int index = dictionary[item.Key].Index;
                foreach (Instrument triggerDiagram in allDiagrams)
                {
                    triggerDiagram.ChannelRepository.Remove(item.Value);
                }
                diagram.ViewportGrid.UpdateViewportsByChannel(index);
            }
        }

        foreach (KeyValuePair<ReferenceWaveform, TreeNode> node in myNodes)
        {
            if (node.Value.Checked)
            {
                // it is checked, is it visible on the current scope?
                if (!dictionary.ContainsKey(node.Key))
                {
                    // Not visible and we need it to be
                    myNewOrChangedReferences.Add(node.Key);
                }
            }
            else
            {
                // it is unchecked, should it be visible on the current scope?
                if (dictionary.ContainsKey(node.Key))
                {
                    // visible but we do not need it to be
                    ReferenceChannel removed = dictionary[node.Key];
                    // An unchecked reference loses its channel on the current diagram only; other
                    // diagrams keep theirs.
                    diagram.ChannelRepository.Remove(removed);
                    diagram.ViewportGrid.UpdateViewportsByChannel(removed.Index);
                }
            }
        }
        DialogResult = DialogResult.OK;
        Close(); // close with result ok
    }

    #endregion
}
