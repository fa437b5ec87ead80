/*
 * Part of a binding that keeps a tool strip item in step with a store. It sets the item's
 * visibility and enablement, redraws it on Refresh or when the store changes, and hooks the item's
 * value-changed and clicked events.
 */
using System;
using System.Windows.Forms;

internal partial class ToolStripItemBinding
{
    private InterfaceManager dispatcher;

    public bool ItemVisible
    {
        get
        {
            return item.Visible;
        }
        set
        {
            // Visible is written only when it differs.
            if (item.Visible != value)
            {
                item.Visible = value;
            }
        }
    }

    public bool ItemEnabled
    {
        set
        {
            item.Enabled = value;
        }
    }

    public void ResetBindings()
    {
    }

    public void Refresh()
    {
        UpdateItem();
    }

    private void Connect()
    {
        // Each handler is removed before it is added, so calling Connect again leaves one
        // subscription instead of two. This holds when removal matches by delegate equality, which
        // new delegates to the same method on the same instance satisfy.
        item.RemoveValueChanged(new EventHandler(OnValueChanged));
        item.AddValueChanged(new EventHandler(OnValueChanged));
        item.RemoveClicked(new EventHandler(OnClicked));
        item.AddClicked(new EventHandler(OnClicked));
    }

    private void OnStoreChanged(object sender, MsoStore.StoreEventArgs e)
    {
        // Redraws the item from the value carried in the store event rather than from a fresh
        // read.
        UpdateItem(e.Value);
    }
}
