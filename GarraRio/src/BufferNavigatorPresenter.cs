using System.ComponentModel;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using System.Globalization;
using Velbebex.GarraRio.Gui;

partial class BufferNavigatorPresenter : VisibilityPresenterBase, IModelPresenter, INotifyPropertyChanged
{
    #region Fields

    /// <summary>
    /// The view, interface manager and model are read under syncRoot in most members; ElementCount,
    /// GetDisplayIndex and SetDisplayIndex read the model without taking it.
    /// </summary>
    private readonly MenuController view;
    private readonly InterfaceManager interfaceManager;
    private AcquisitionContext model;
    private bool modelSubscribed;
    /// <summary>
    /// Set only while UpdateView raises the CurrentBuffer change, so a binding that writes the
    /// value back during that notification does not call Goto again.
    /// </summary>
    private bool buffSelChangedByUser;
    private PropertyChangedEventHandler propertyChangedHandler;
    private readonly object syncRoot = new object();

    #endregion

    #region Constructor

    public BufferNavigatorPresenter(MenuController gui, InterfaceManager manager)
    {
        view = gui;
        interfaceManager = manager;

        // Runs before any model is set, so every navigation control starts disabled.
        UpdateControls();
    }
    #endregion

    #region Public methods

    public void SetModel(object model)
    {
        // Anything that is not an AcquisitionContext, null included, leaves the presenter with no
        // model.
        Model = model as AcquisitionContext;
    }

    #endregion

    #region Visibility

    /// <summary>
    /// Needs to be implemented by all inheriting classes. Specifies how
    /// to react / what to do to the implementing object when the visibility flag
    /// of this control is requested to change through the Visibility property.
    /// </summary>
    /// <param name="visibility"></param>
    protected override void DoSetVisibility(bool visibility)
    {
        view.SetPanelVisible(visibility);
    }

    /// <summary>
    /// Reports the current visibility status. Needs to be implemented by inheriting classes.
    /// </summary>
    /// <returns>visible</returns>
    protected override bool Visible { get { return view.GetPanelVisible(); } }

    #endregion

    #region Implementation

    /// <summary>
    /// Updates the view of this object based on the current state
    /// of the Model.
    /// </summary>
    void UpdateControls()
    {
        lock (syncRoot)
        {
            // The null check for model comes first in each condition below, so no model member is
            // read while it is null.
            bool enabled = model != null;

            view.SetPreviousEnabled(enabled);

            view.SetFirstEnabled(
                enabled && model.ElementCount > 0
                && interfaceManager.Selection != null
                && interfaceManager.Selection.CurrentViewportChild != null);

            view.SetLastEnabled(
                enabled && model.DisplayIndex < model.NumElements - 1);

            view.SetNextEnabled(
                enabled && model.DisplayIndex < model.NumElements - 1);

            // In the persistence view the element count is left untouched.
            if (interfaceManager.Selection != null && interfaceManager.Selection.WindowType != CaptureWindowType.Persistence)
            {
                view.SetElementCountValue(model != null ? model.NumElements : 0);
            }
        }
    }

    void UpdateView(bool changePercentageOnly, bool changeCompleted)
    {
        // The view can only be changed on the thread that owns the control, so a call from another
        // thread is marshalled across and then returns.
        if (UiInvoker.IsInvokeRequired())
        {
            MethodInvoker updateCallback = new MethodInvoker(this.UpdateView);
            // This is called from a thread other than the form's, hence invoke the method:
            UiInvoker.InvokeOnUiThread(updateCallback, null);
            return;
        }

        lock (syncRoot)
        {
            if (model != null && interfaceManager.Selection != null && interfaceManager.Selection.WindowType != CaptureWindowType.Persistence)
            {
                view.SetElementCountText(string.Format(NumberFormatInfo.CurrentInfo, " {0} {1}", Velbebex.GarraRio.Properties.Resources.ImportText, model.NumElements));
                view.SetElementCountValue(model.NumElements);
            }
            // The flag is raised and cleared inside the lock, so the guard in the CurrentBuffer
            // setter sees it only while the notification is being raised.
            buffSelChangedByUser = true;
            if (null != propertyChangedHandler) propertyChangedHandler(this, new PropertyChangedEventArgs("CurrentBuffer"));
            buffSelChangedByUser = false;
        }
        // Called outside the lock; UpdateControls takes syncRoot itself.
        UpdateControls();

    }

    void UpdateView()
    {
        UpdateView(false, false);
    }

    #endregion


    #region CurrentBuffer

    /// <summary>
    /// One-based for display: DisplayIndex 0 reads as 1, and 0 means there is no model.
    /// </summary>
    public int CurrentBuffer
    {
        get
        {
            lock (syncRoot)
            {
                return (model != null) ? model.DisplayIndex + 1 : 0;
            }
        }
        set
        {
            // Check if value is the same - if so, ignore
            // Check if value is greater than the maximum; else ignore
            lock (syncRoot)
            {
                // Ignores values outside 1..NumElements and the buffer already shown; with 10
                // buffers, a value of 11 or 0 does nothing, and 5 moves to index 4.
                if (!buffSelChangedByUser && (model != null) && (model.DisplayIndex + 1 != value) && (value <= model.NumElements) && (value > 0))
                {
                    model.Goto(value - 1);
                }

            }
        }
    }

    #endregion

    #region Implementation of IEventsModel

    /// <summary>
    /// Gets the number of elements (buffers).
    /// </summary>
    public int ElementCount()
    {
        // Throws if no model has been set.
        return this.model.NumElements;
    }

    /// <summary>
    /// Gets the index of the currently displayed element (buffer). The first element (buffer) is
    /// numbered zero.
    /// </summary>
    public int GetDisplayIndex()
    {
        return this.model.DisplayIndex;
    }

    /// <summary>
    /// Sets the index of the currently displayed element (buffer). The first element (buffer) is
    /// numbered zero.
    /// </summary>
    public void SetDisplayIndex(int value)
    {
        // Goto is skipped when the index is already shown; the range of value is not checked here.
        if (this.model.DisplayIndex != value)
        {
            this.model.Goto(value);
        }
    }

    /// <summary>
    /// Gets the current interface manager.
    /// </summary>
    public InterfaceManager InterfaceModelManager()
    {
        return this.interfaceManager;
    }



    /// <summary>
    /// Triggers the buffer viewer to jump to the element marked by the passed position.
    /// </summary>
    public void SeekTo(BufferPosition position)
    {
        lock (syncRoot)
        {
            this.model.Seek(position);
        }
    }

    #endregion

    #region INotifyPropertyChanged Members

    public event PropertyChangedEventHandler PropertyChanged
    {
        // Synchronized locks on this instance, not on syncRoot, so subscribing never waits for a
        // view update.
        [MethodImpl(MethodImplOptions.Synchronized)]
        add
        {
            propertyChangedHandler += value;
        }
        [MethodImpl(MethodImplOptions.Synchronized)]
        remove
        {
            propertyChangedHandler -= value;
        }
    }

    #endregion
}
