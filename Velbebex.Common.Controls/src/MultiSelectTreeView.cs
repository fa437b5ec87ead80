/*
 * A TreeView that keeps its own multi-node selection in place of the built-in single selection.
 * The base SelectedNode is emptied before and after each select, the chosen nodes are tracked in
 * selectedNodes, and they are painted with system highlight colours. Mouse-up, item-drag and most
 * navigation keys funnel into SelectNode, which branches on Ctrl (toggle, with parent and child
 * handling), Shift (a range walk from the focused node to the target) or neither (replace the
 * selection), and then raises OnAfterSelect. ChangeSelectedNodeBackground adds and colours
 * entries, and DeselectNodes clears them all. Label editing starts only on request or after a
 * click on the already focused node; the typed text then goes through ValidateLabelEdit
 * subscribers before it is accepted or the edit is reopened.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;

public class MultiSelectTreeView : TreeView
{
    /// <summary>
    /// The focused node, set by every call to ChangeSelectedNodeBackground with true and cleared by
    /// DeselectNodes; FocusedNode exposes it.
    /// </summary>
    private TreeNode selectedNode;
    /// <summary>
    /// Nodes currently selected, in the order they were added. Children of a listed node are
    /// coloured with it but are entries of their own only when selected separately.
    /// </summary>
    private List<TreeNode> selectedNodes;
    /// <summary>
    /// Delegate chain behind the ValidateLabelEdit event, invoked by OnValidateLabelEdit.
    /// </summary>
    private LabelEditValidateHandler labelEditValidator;
    /// <summary>
    /// Backs LabelEditEnabled; when false, a click on the focused node never arms the delayed edit.
    /// </summary>
    private bool isOptimizedForMouseSelection;
    /// <summary>
    /// Node text captured by EditSelectedItem before the base BeforeLabelEdit handlers run;
    /// OnBeforeLabelEdit puts it back when the native edit starts.
    /// </summary>
    private string previousLabel;
    /// <summary>
    /// Node text after the base BeforeLabelEdit handlers ran; OnAfterLabelEdit restores it when
    /// validation rejects a label.
    /// </summary>
    private string newLabel;
    /// <summary>
    /// Set by a double-click so the mouse-up that follows does not arm the click-to-edit.
    /// </summary>
    private bool isRenaming;
    /// <summary>
    /// Armed by a mouse-up on the focused node and cleared by OnClick; if message 275 arrives while
    /// it is set, editing starts.
    /// </summary>
    private bool isClickPosibly;

    public event LabelEditValidateHandler ValidateLabelEdit
    {
        add { labelEditValidator += value; }
        remove { labelEditValidator -= value; }
    }

    /// <summary>
    /// Assigning clears every selection first and then routes the value through SelectNode, so any
    /// held Ctrl or Shift still applies; assigning null leaves nothing selected.
    /// </summary>
    public TreeNode FocusedNode
    {
        get { return selectedNode; }
        set
        {
            DeselectNodes();

            if (value != null)
            {
                SelectNode(value);
            }
        }
    }

    /// <summary>
    /// Returns the live list rather than a copy; changes made through it skip the colouring done by
    /// ChangeSelectedNodeBackground.
    /// </summary>
    public List<TreeNode> SelectedNodes
    {
        get { return selectedNodes; }
    }

    /// <summary>
    /// Does not touch TreeView.LabelEdit; it only decides whether clicking the focused node can
    /// start editing.
    /// </summary>
    public bool LabelEditEnabled
    {
        get { return isOptimizedForMouseSelection; }
        set { isOptimizedForMouseSelection = value; }
    }

    public MultiSelectTreeView() : base()
    {
        InitializeControl();
        selectedNodes = new List<TreeNode>();
    }

    /// <summary>
    /// Expects a focused node, because EditSelectedItem reads selectedNode.Text without a null
    /// check.
    /// </summary>
    public void EditFocusedNode()
    {
        EditSelectedItem();
    }

    /// <summary>
    /// Swaps one list entry for another only when the old one is present; the new node is appended
    /// at the end and no colours change.
    /// </summary>
    public void ReplaceSelectedNode(TreeNode selectedNodeBackup, TreeNode selectedNodeCurrent)
    {
        if (selectedNodes.Contains(selectedNodeBackup))
        {
            selectedNodes.Remove(selectedNodeBackup);
            selectedNodes.Add(selectedNodeCurrent);
        }
    }

    protected override void OnBeforeSelect(TreeViewCancelEventArgs e)
    {
        base.SelectedNode = null; // Mandatory to avoid over render
        base.OnBeforeSelect(e);
    }

    protected override void OnAfterSelect(TreeViewEventArgs e)
    {
        base.OnAfterSelect(e);

        // Emptied again after the handlers run, so the native selection stays empty and
        // SelectedNodes and FocusedNode remain the only record of what is selected.
        base.SelectedNode = null;
    }

    /// <summary>
    /// The base is not called here, so BeforeLabelEdit subscribers are reached only through the
    /// direct base call in EditSelectedItem. When the native edit begins, the text is reset to the
    /// value saved before those subscribers ran; selectedNode must be non-null.
    /// </summary>
    protected override void OnBeforeLabelEdit(NodeLabelEditEventArgs e)
    {
        selectedNode.Text = previousLabel;
    }

    /// <summary>
    /// LabelEdit is switched off and the native commit cancelled up front, so the text changes only
    /// if a handler sets it. A null label means the user cancelled or left the text unchanged, and
    /// nothing further happens.
    /// </summary>
    protected override void OnAfterLabelEdit(NodeLabelEditEventArgs e)
    {
        base.LabelEdit = false;
        e.CancelEdit = true;

        if (e.Label == null)
        {
            return;
        }

        LabelEditValidationArgs args = new LabelEditValidationArgs(e.Label);
        OnValidateLabelEdit(args);

        // On rejection the node text goes back to newLabel and the edit box reopens, so the user
        // stays in edit mode until a label passes or the edit is abandoned; base AfterLabelEdit
        // subscribers run only when validation passes.
        if (args.Cancel)
        {
            e.Node.Text = newLabel;
            LabelEdit = true;
            e.Node.BeginEdit();
        }
        else
        {
            base.OnAfterLabelEdit(e);
        }
    }

    /// <summary>
    /// Every subscriber receives the same args object, so any one of them can set Cancel.
    /// </summary>
    protected virtual void OnValidateLabelEdit(LabelEditValidationArgs e)
    {
        if (labelEditValidator != null)
        {
            labelEditValidator(this, e);
        }
    }

    protected override void OnClick(EventArgs e)
    {
        isClickPosibly = false;
        base.OnClick(e);
    }

    /// <summary>
    /// Marks the double-click so the next mouse-up on the focused node does not arm the delayed
    /// edit.
    /// </summary>
    protected override void OnDoubleClick(EventArgs e)
    {
        isRenaming = true;

        base.OnDoubleClick(e);
    }

    /// <summary>
    /// Messages reach this method because InitializeControl enables EnableNotifyMessage. The first
    /// message numbered 275 after a click is armed disarms it and starts editing, so editing begins
    /// after the mouse-up instead of inside it.
    /// </summary>
    protected override void OnNotifyMessage(Message m)
    {
        if ((isClickPosibly) && (m.Msg == 275))
        {
            isClickPosibly = false;
            EditSelectedItem();
        }

        base.OnNotifyMessage(m);
    }

    /// <summary>
    /// Dragging an unselected node selects it first, with modifiers applied. Dragging a node that
    /// is already selected keeps the whole selection for the drag.
    /// </summary>
    protected override void OnItemDrag(ItemDragEventArgs e)
    {
        TreeNode node = e.Item as TreeNode;

        if (node != null)
        {
            if (!selectedNodes.Contains(node))
            {
                SelectNode(node);
            }
        }

        base.OnItemDrag(e);
    }

    /// <summary>
    /// SelectedNode here is the base property, so the native selection is emptied before the base
    /// handles the press.
    /// </summary>
    protected override void OnMouseDown(MouseEventArgs e)
    {
        this.SelectedNode = null;

        base.OnMouseDown(e);
    }

    /// <summary>
    /// Selection happens on mouse-up, using the node under the pointer; a release over empty space
    /// changes nothing.
    /// </summary>
    protected override void OnMouseUp(MouseEventArgs e)
    {
        TreeNode node = GetNodeAt(e.Location);

        if (node != null)
        {
            if ((ModifierKeys == Keys.None) && (e.Button == MouseButtons.Left))
            {
                TreeNode currentSelectedNode = selectedNode;
                TreeNode nodeAtMouseLocation = GetNodeAt(e.Location);

                // A plain left click on the node that is already focused: when it ends a
                // double-click the flag is only reset; otherwise, with LabelEditEnabled, it arms
                // the delayed edit.
                if (currentSelectedNode == nodeAtMouseLocation)
                {
                    if (isRenaming)
                    {
                        isRenaming = false;
                    }
                    else
                    {
                        if (isOptimizedForMouseSelection)
                        {
                            isClickPosibly = true;
                        }
                    }
                }
            }

            // Runs for any button and modifier combination, so right clicks select as well and
            // Ctrl or Shift clicks reach the multi-select branches.
            SelectNode(node);
        }

        base.OnMouseUp(e);
    }

    /// <summary>
    /// Navigation keys move the focus through either SelectNode, which honours modifiers, or
    /// UnselectThanSelect, which gives a single selection. A bare Shift press is ignored so that
    /// Shift only acts as a modifier of the next key.
    /// </summary>
    protected override void OnKeyDown(KeyEventArgs e)
    {
        base.OnKeyDown(e);

        if (e.KeyCode == Keys.ShiftKey)
        {
            return;
        }

        Keys modifier = ModifierKeys;
        // True only when Shift is the sole modifier; it chooses the sibling-bounded form of Home
        // and End.
        bool isCtrlPressed = (modifier == Keys.Shift);

        // With nothing focused, the top visible node is selected first and the key then acts from
        // it. In an empty tree TopNode is null and the handler returns.
        if (FocusedNode == null)
        {
            if (TopNode != null)
            {
                ChangeSelectedNodeBackground(TopNode, true);
            }
        }

        if (FocusedNode == null)
        {
            return;
        }

        // Left collapses an expanded node that has children; otherwise it moves to the parent as a
        // single selection, and on a collapsed root it does nothing.
        if (e.KeyCode == Keys.Left)
        {
            if (FocusedNode.IsExpanded && (FocusedNode.Nodes.Count > 0))
            {
                FocusedNode.Collapse();
            }
            else if (FocusedNode.Parent != null)
            {
                UnselectThanSelect(FocusedNode.Parent);
            }
        }
        else if (e.KeyCode == Keys.Right)
        {
            // Right expands a collapsed node and moves to the first child on the next press; if
            // FirstNode is null, UnselectThanSelect ignores it.
            if (!FocusedNode.IsExpanded)
            {
                FocusedNode.Expand();
            }
            else
            {
                UnselectThanSelect(FocusedNode.FirstNode);
            }
        }
        else if (e.KeyCode == Keys.Up)
        {
            // Goes through SelectNode, so Shift+Up extends the range and Ctrl+Up toggles.
            if (FocusedNode.PrevVisibleNode != null)
            {
                SelectNode(FocusedNode.PrevVisibleNode);
            }
        }
        else if (e.KeyCode == Keys.Down)
        {
            if (FocusedNode.NextVisibleNode != null)
            {
                // Example: focused A is expanded with visible children A1 and A2, followed by root
                // B. The loop moves the focus through A1 and A2 without colouring them, then
                // selects B.
                TreeNode node = selectedNode;
                while(FocusedNode.NextVisibleNode != null)
                {
                    if (node != FocusedNode.NextVisibleNode.Parent)
                    {
                        SelectNode(FocusedNode.NextVisibleNode);
                        break;
                    }

                    selectedNode = selectedNode.NextVisibleNode;
                }
            }
        }
        else if (e.KeyCode == Keys.Home)
        {
            // For a root, the sibling-bounded form selects the first root; otherwise it selects
            // the parent's first child.
            if (isCtrlPressed)
            {
                if (FocusedNode.Parent == null)
                {
                    if (Nodes.Count > 0)
                    {
                        SelectNode(Nodes[0]);
                    }
                }
                else
                {
                    SelectNode(FocusedNode.Parent.FirstNode);
                }
            }
            else
            {
                if (Nodes.Count > 0)
                {
                    UnselectThanSelect(Nodes[0]);
                }
            }
        }
        else if (e.KeyCode == Keys.End)
        {
            // End follows the last root down through each last child, expanding any collapsed
            // level on the way, so the deepest last node becomes visible before it is selected.
            if (isCtrlPressed)
            {
                if (FocusedNode.Parent == null)
                {
                    if (Nodes.Count > 0)
                    {
                        TreeNode nodeLast = Nodes[Nodes.Count - 1];
                        while (nodeLast.LastNode != null)
                        {
                            if (!nodeLast.IsExpanded)
                            {
                                nodeLast.Expand();
                            }

                            nodeLast = nodeLast.LastNode;
                        }

                        SelectNode(nodeLast);
                    }
                }
                else
                {
                    SelectNode(FocusedNode.Parent.LastNode);
                }
            }
            else
            {
                if (Nodes.Count > 0)
                {
                    TreeNode node = Nodes[Nodes.Count - 1];
                    while (node.LastNode != null)
                    {
                        if (!node.IsExpanded)
                        {
                            node.Expand();
                        }

                        node = node.LastNode;
                    }

                    UnselectThanSelect(node);
                }
            }
        }
        else if (e.KeyCode == Keys.PageUp)
        {
            // Walks back up to VisibleCount visible nodes and stops at the first node; for
            // example, VisibleCount 10 with 4 nodes above the focus lands on the topmost.
            int nodesToGo = VisibleCount;
            TreeNode node = selectedNode;
            while ((nodesToGo > 0) && (node.PrevVisibleNode != null))
            {
                node = node.PrevVisibleNode;
                nodesToGo--;
            }

            UnselectThanSelect(node);
        }
        else if (e.KeyCode == Keys.PageDown)
        {
            // Same walk forward, stopping at the last visible node.
            int nodesToGo = VisibleCount;
            TreeNode node = selectedNode;
            while ((nodesToGo > 0) && (node.NextVisibleNode != null))
            {
                node = node.NextVisibleNode;
                nodesToGo--;
            }

            UnselectThanSelect(node);
        }
        else
        {
            // Any other key is a type-ahead character: the key value cast to a char (Keys.A is 65,
            // giving "A"), matched case-sensitively as a prefix of node text, searching forward
            // from the focus.
            string search = ((char)e.KeyValue).ToString();
            TreeNode node = selectedNode;
            while (node.NextVisibleNode != null)
            {
                node = node.NextVisibleNode;
                if (node.Text.StartsWith(search))
                {
                    UnselectThanSelect(node);
                    return;
                }
            }

            // Wraps around and searches again from the first root, so the focused node itself can
            // match on this pass.
            if (node.NextVisibleNode == null)
            {
                if (Nodes.Count > 0)
                {
                    node = Nodes[0];
                    if (node.Text.StartsWith(search))
                    {
                        UnselectThanSelect(node);
                        return;
                    }

                    while (node.NextVisibleNode != null)
                    {
                        node = node.NextVisibleNode;
                        if (node.Text.StartsWith(search))
                        {
                            UnselectThanSelect(node);
                            return;
                        }
                    }
                }
            }
        }

        EndUpdate();
    }

    /// <summary>
    /// EnableNotifyMessage sends messages to OnNotifyMessage. LabelEdit starts off, so native
    /// editing happens only while EditSelectedItem has it on.
    /// </summary>
    private void InitializeControl()
    {
        HideSelection = false;
        SetStyle(ControlStyles.EnableNotifyMessage, true);
        LabelEdit = false;
    }

    /// <summary>
    /// Calls the base BeforeLabelEdit directly, recording the text before (previousLabel) and after
    /// (newLabel) the subscribers run. It then turns LabelEdit on just for BeginEdit, and
    /// OnAfterLabelEdit turns it off again.
    /// </summary>
    private void EditSelectedItem()
    {
        TreeNode node = selectedNode;
        previousLabel = node.Text;
        NodeLabelEditEventArgs e = new NodeLabelEditEventArgs(node);
        base.OnBeforeLabelEdit(e);
        newLabel = node.Text;
        LabelEdit = true;
        node.BeginEdit();
    }

    /// <summary>
    /// BeginUpdate and EndUpdate bracket all colour changes. The branch is chosen by the exact
    /// modifier state: Control alone, Shift alone, or anything else. OnAfterSelect is raised for
    /// whichever node ends up focused.
    /// </summary>
    private void SelectNode(TreeNode node)
    {
        BeginUpdate();

        if (ModifierKeys == Keys.Control)
        {
            // Example: parent P is selected and child C is Ctrl-clicked. P's entry makes this
            // true, so C and P are unselected and every sibling of C is selected, leaving the
            // group minus C.
            bool isNodeAlreadySelected = selectedNodes.Contains(node);

            if ((node.Parent != null) && selectedNodes.Contains(node.Parent))
            {
                isNodeAlreadySelected = selectedNodes.Contains(node.Parent);
            }

            ChangeSelectedNodeBackground(node, !isNodeAlreadySelected);

            if (node.Parent != null)
            {
                if (selectedNodes.Contains(node.Parent))
                {
                    ChangeSelectedNodeBackground(node.Parent, !isNodeAlreadySelected);

                    foreach (TreeNode currentNode in node.Parent.Nodes)
                    {
                        if (currentNode != node)
                        {
                            ChangeSelectedNodeBackground(currentNode, isNodeAlreadySelected);
                        }
                    }
                }
            }
            else
            {
                // When a root whose children are all listed is Ctrl-selected, those children leave
                // the list so the root entry stands for the group. Their highlight stays because
                // selecting the root already coloured them.
                if (node.Nodes.Count > 0)
                {
                    if ((!isNodeAlreadySelected))
                    {
                        int selectedNodesCount = 0;
                        foreach (TreeNode n in node.Nodes)
                        {
                            if (selectedNodes.Contains(n))
                            {
                                selectedNodesCount += 1;
                            }
                        }

                        if ((selectedNodesCount == node.Nodes.Count) && (selectedNodesCount != 0))
                        {
                            foreach (TreeNode n in node.Nodes)
                            {
                                selectedNodes.Remove(n);
                            }
                        }
                    }
                }
            }
        }
        else if (ModifierKeys == Keys.Shift)
        {
            // Walks visible nodes from the focus to the target and colours each one, including the
            // target. The walk stops early if it runs out of visible nodes.
            if (selectedNode != null)
            {
                TreeNode startNode = selectedNode;
                TreeNode endNode = node;

                // Siblings are compared by Index. For nodes under different parents, both are
                // lifted to a common sibling level and those ancestors are compared. Example: root
                // A (index 0) to B1 under root B (index 1) walks forward through A's visible
                // children, then B, then B1.
                if (startNode.Parent == endNode.Parent)
                {
                    if (startNode.Index < endNode.Index)
                    {
                        while (startNode != endNode)
                        {
                            startNode = startNode.NextVisibleNode;
                            if (startNode == null)
                            {
                                break;
                            }

                            ChangeSelectedNodeBackground(startNode, true);
                        }
                    }
                    else if (startNode.Index == endNode.Index)
                    {
                        while (startNode != endNode)
                        {
                            startNode = startNode.PrevVisibleNode;
                            if (startNode == null)
                            {
                                break;
                            }

                            ChangeSelectedNodeBackground(startNode, true);
                        }
                    }
                    else 
                    {
                        while (startNode != endNode)
                        {
                            startNode = startNode.PrevVisibleNode;
                            if (startNode == null)
                            {
                                break;
                            }

                            ChangeSelectedNodeBackground(startNode, true);
                        }
                    }
                }
                else
                {
                    TreeNode previousStartNode = startNode;
                    TreeNode previousEndNode = endNode;

                    int minimumLevel = Math.Min(previousStartNode.Level, previousEndNode.Level);

                    while (previousStartNode.Level > minimumLevel)
                    {
                        previousStartNode = previousStartNode.Parent;
                    }
                    while (previousEndNode.Level > minimumLevel)
                    {
                        previousEndNode = previousEndNode.Parent;
                    }
                    while (previousStartNode.Parent != previousEndNode.Parent)
                    {
                        previousStartNode = previousStartNode.Parent;
                        previousEndNode = previousEndNode.Parent;
                    }

                    if (previousStartNode.Index < previousEndNode.Index)
                    {
                        while (startNode != endNode)
                        {
                            startNode = startNode.NextVisibleNode;
                            if (startNode == null)
                            {
                                break;
                            }

                            ChangeSelectedNodeBackground(startNode, true);
                        }
                    }
                    else if (previousStartNode.Index == previousEndNode.Index)
                    {
                        // One node is an ancestor of the other, so the deeper target means a
                        // forward walk.
                        if (startNode.Level < endNode.Level)
                        {
                            while (startNode != endNode)
                            {
                                startNode = startNode.NextVisibleNode;
                                if (startNode == null)
                                {
                                    break;
                                }

                                ChangeSelectedNodeBackground(startNode, true);
                            }
                        }
                        else
                        {
                            while (startNode != endNode)
                            {
                                startNode = startNode.PrevVisibleNode;
                                if (startNode == null)
                                {
                                    break;
                                }

                                ChangeSelectedNodeBackground(startNode, true);
                            }
                        }
                    }
                    else
                    {
                        while (startNode != endNode)
                        {
                            startNode = startNode.PrevVisibleNode;
                            if (startNode == null)
                            {
                                break;
                            }

                            ChangeSelectedNodeBackground(startNode, true);
                        }
                    }
                }
                // Normalises parent and child entries after the range is added.
                DeselectReverseNodes();
            }
            else
            {
                // With no focus yet, Shift acts as a plain click.
                UnselectThanSelect(node);
            }
        }
        else
        {
            UnselectThanSelect(node);
        }

        // Raised even when nothing changed. After a Ctrl toggle-off the event carries the
        // unchanged previous focus, and the override empties the base SelectedNode again.
        OnAfterSelect(new TreeViewEventArgs(selectedNode));

        EndUpdate();
    }

    /// <summary>
    /// Produces a single selection: clears everything, then selects, focuses and scrolls to the
    /// node. Null returns early and leaves the existing selection intact, which matters for callers
    /// passing Parent or FirstNode.
    /// </summary>
    private void UnselectThanSelect(TreeNode node)
    {
        if (node == null)
        {
            return;
        }

        DeselectNodes();
        ChangeSelectedNodeBackground(node, true);

        node.EnsureVisible();
    }

    /// <summary>
    /// With true, the node becomes focused, is listed once, and it and its direct children get
    /// highlight colours. With false, it is unlisted and it and its direct children get the tree's
    /// colours, while selectedNode is left alone. Deeper descendants are never recoloured.
    /// </summary>
    private void ChangeSelectedNodeBackground(TreeNode node, bool value)
    {
        if (value)
        {
            selectedNode = node;
            if (!selectedNodes.Contains(node))
            {
                selectedNodes.Add(node);
            }

            node.BackColor = SystemColors.Highlight;
            node.ForeColor = SystemColors.HighlightText;

            if (node.Nodes != null)
            {
                foreach (TreeNode n in node.Nodes)
                {
                    n.BackColor = SystemColors.Highlight;
                    n.ForeColor = SystemColors.HighlightText;
                }
            }
        }
        else
        {
            if (selectedNodes.Contains(node))
            {
                selectedNodes.Remove(node);
            }

            node.BackColor = BackColor;
            node.ForeColor = ForeColor;

            if (node.Nodes != null)
            {
                foreach (TreeNode n in node.Nodes)
                {
                    n.BackColor = BackColor;
                    n.ForeColor = ForeColor;
                }
            }
        }
    }

    /// <summary>
    /// Example: P is listed and a range added C1 and C2 of its three children, so P is marked true,
    /// unselected with its children, and C1 and C2 are re-highlighted. If all three were listed,
    /// they are marked false and dropped from the list, and P's highlight still covers them.
    /// </summary>
    private void DeselectReverseNodes()
    {
        Dictionary<TreeNode, bool> allOrOne = new Dictionary<TreeNode, bool>();

        int index;
        foreach (TreeNode node in selectedNodes)
        {
            if (node.Nodes.Count > 0)
            {
                index = 0;
                foreach (TreeNode n in node.Nodes)
                {
                    if (selectedNodes.Contains(n))
                    {
                        index++;
                    }
                }

                if(index != 0)
                {
                    if(index == node.Nodes.Count)
                    {
                        foreach (TreeNode n in node.Nodes)
                        {
                            allOrOne[n] = false;
                        }
                    }
                    else if (!allOrOne.ContainsKey(node))
                    {
                        allOrOne.Add(node, true);
                    }
                }
            }
        }

        foreach (var v in allOrOne)
        {
            if (v.Value)
            {
                ChangeSelectedNodeBackground(v.Key, false);
            }

            selectedNodes.Remove(v.Key);
            if ((v.Value) && (v.Key.Nodes.Count > 0))
            {
                foreach (TreeNode n in v.Key.Nodes)
                {
                    if (selectedNodes.Contains(n))
                    {
                        // Re-highlighting also makes the last such child the focused node.
                        ChangeSelectedNodeBackground(n, true);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Resets colours for every listed node and its direct children, which also clears children
    /// highlighted only through a listed parent, then empties the list and the focus.
    /// </summary>
    private void DeselectNodes()
    {
        foreach (TreeNode node in selectedNodes)
        {
            node.BackColor = BackColor;
            node.ForeColor = ForeColor;

            if (node.Nodes != null)
            {
                foreach (TreeNode n in node.Nodes)
                {
                    n.BackColor = BackColor;
                    n.ForeColor = ForeColor;
                }
            }
        }

        selectedNodes.Clear();
        selectedNode = null;
    }

    /// <summary>
    /// Carries the edited text to ValidateLabelEdit subscribers; Cancel starts false and a
    /// subscriber sets it to reject the label.
    /// </summary>
    public class LabelEditValidationArgs : CancelEventArgs
    {
        private string label;

        public LabelEditValidationArgs(string label)
        {
            this.label = label;
            Cancel = false;
        }

        public string Label
        {
            get
            {
                return label;
            }
            set
            {
                label = value;
            }
        }
    }

    /// <summary>
    /// Handler signature for ValidateLabelEdit; the sender is the tree view.
    /// </summary>
    public delegate void LabelEditValidateHandler(object sender, LabelEditValidationArgs e);
}
