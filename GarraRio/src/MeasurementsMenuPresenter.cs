using System.Windows.Forms;

/// <summary>
/// Presenter for the measurements menu.
/// </summary>
partial class MeasurementsMenuPresenter : VisibilityPresenterBase, IModelPresenter
{
    #region Fields

    private readonly IMeasurementsView2 view;
    private MeasurementGridPresenter model;

    #endregion


    #region Constructor

    /// <summary>
    /// Passing null first gives a view with every menu item disabled until a model arrives.
    /// </summary>
    public MeasurementsMenuPresenter(IMeasurementsView2 gui)
    {
        view = gui;
        SetModel(null);
    }

    #endregion


    #region Public Methods

    /// <summary>
    /// Sets the index of the font size used by the measurements.
    /// </summary>
    public void SetFontSizeIndex(int index)
    {
        // Throws if no model has been set; the same holds for the other public methods here.
        model.SetFontSizeIndex(index);
    }

    /// <summary>
    /// Sets whether the column width is fitted automatically.
    /// </summary>
    public void SetColumnWidthAuto(bool auto)
    {
        model.SetAutoSizeColumns(auto);
    }

    /// <summary>
    /// Shows the dialog for adding a measurement.
    /// </summary>
    public void AddMeasurement()
    {
        model.AddMeasurement();
    }

    /// <summary>
    /// Shows the dialog for editing the selected measurement.
    /// </summary>
    public void EditMeasurement()
    {
        model.EditSelectedMeasurement();
    }

    /// <summary>
    /// Removes the selected measurement.
    /// </summary>
    public void RemoveMeasurement()
    {
        model.DeleteSelectedMeasurement();
    }

    #endregion


    #region Non-public Methods

    private bool HasModel()
    {
        return model != null;
    }

    /// <summary>
    /// Loads the model's settings into the view.
    /// </summary>
    private void UpdateView()
    {
        UpdateEnabledState();
        // Without a model only the enabled state is updated and the font sizes are not populated.
        if (HasModel())
        {
            view.PopulateFontSizes(model.GetFontSizes(), model.GetFontSizeIndex());
            view.SetAutoWidthToggle(model.IsAutoSizeColumns());
        }
    }

    /// <summary>
    /// Enables the menu controls according to the model.
    /// </summary>
    private void UpdateEnabledState()
    {
        bool hasModel = HasModel();
        // The menu is enabled only when a measurement can be added, and shown only when the model
        // asks for it.
        view.EnableMenu(hasModel && model.CanAdd, hasModel && model.MenuVisible);
        view.EnableAdd(hasModel && model.CanAdd);
        view.EnableEdit(hasModel && model.CanEdit);
        view.EnableDelete(hasModel && model.CanDelete);
        view.EnableFontSizes(hasModel);
        view.EnableAutoWidth(hasModel);
    }

    #endregion


    #region Visibility

    protected override void DoSetVisibility(bool visibility)
    {
        view.Visible = visibility;
    }

    protected override bool Visible
    {
        get { return view.Visible; }
    }

    #endregion
}
