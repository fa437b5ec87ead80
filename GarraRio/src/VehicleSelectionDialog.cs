/*
 * Edits a vehicle's registration, VIN, location, make, model, notes and options. The Model setter
 * keeps the make and model combos in step. On close the fields are copied into _settings only for
 * OK, but _settings is saved on every close.
 */
using System;
using System.Windows.Forms;
using static Velbebex.Common.VehicleLibrary;

public partial class VehicleSelectionDialog : DialogBase
{
    /// <summary>
    /// Gets or sets the current selected model
    /// </summary>
    private Model Model
    {
        get { return _model; }
        set
        {
            _model = value;

            // A null model clears the make and passes a null make to the model combo. The model
            // itself is selected after either branch.
            if (value == null)
            {
                _cbMake.SetSelectedItem(null);
                _cbModel.SetSelectedItem((Make)null);
            }
            else
            {
                _cbMake.SetSelectedItem(value.Make);
                _cbModel.SetSelectedItem(value.Make);
            }

            _cbModel.SetSelectedItem(value);
        }
    }

    public string SelectedName
    {
        get { return _txtName.Text; }
    }

    protected override void OnClosed(EventArgs e)
    {
        base.OnClosed(e);

        if (this.DialogResult == DialogResult.OK)
        {
            _settings.RegNumber = _txtRegNo.Text;
            _settings.VIN = _txtVIN.Text;
            _settings.Location = _txtLocation.Text;

            _settings.Model = _cbModel.GetSelectedItem();
            _settings.Make = _cbMake.GetSelectedItem();

            _settings.Notes = _txtNotes.Text;
            _settings.Options = _options;
        }

        // Runs on every close. When the result is not OK, it saves without copying any dialog
        // field first.
        _settings.Save();
    }

    /// <summary>
    /// Cleans up any resources being used.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
        if (disposing && components != null)
        {
            components.Dispose();
        }
        base.Dispose(disposing);
    }
}
