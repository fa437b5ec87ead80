/*
 * Carries an ActionKind and an integer payload to ActionEventHandler subscribers. The
 * single-argument constructor sets the payload to zero.
 */
using System;

public delegate void ActionEventHandler(object sender, ActionEventArgs e);

public class ActionEventArgs : EventArgs
{
    private ActionKind action;

    private int data;

    public ActionEventArgs(ActionKind action, int data)
    {
        this.action = action;
        this.data = data;
    }

    public ActionEventArgs(ActionKind action) : this(action, 0)
    {
    }

    public ActionKind Action
    {
        get
        {
            return action;
        }
    }

    public int Data
    {
        get
        {
            return data;
        }
    }
}
