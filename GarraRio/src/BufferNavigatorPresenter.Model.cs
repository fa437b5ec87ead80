using System;

partial class BufferNavigatorPresenter
{
    /// <summary>
    /// Setting the buffer moves the DisplayChanged subscription to it and refreshes the view.
    /// </summary>
    private AcquisitionContext Model
    {
        set
        {
            lock (syncRoot)
            {
                if (modelSubscribed)
                {
                    model.DisplayChanged -= new Action(UpdateView);
                    modelSubscribed = false;
                }
                model = value;
                if (model != null)
                {
                    model.DisplayChanged += new Action(UpdateView);
                    modelSubscribed = true;
                }
            }
            UpdateView();
        }
    }
}
