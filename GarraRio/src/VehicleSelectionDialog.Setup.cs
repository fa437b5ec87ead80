/*
 * Builds a two-column form of labelled fields for the vehicle under test. The form is filled from
 * a VehicleSettings object that reads the stored values when the dialog is created. When the user
 * commits a make, it is handed to the model box, and the model box's current selection is kept in
 * _model. Label texts are looked up in AppConfig by key.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using static Velbebex.Common.VehicleLibrary;

public partial class VehicleSelectionDialog
{
    private IContainer components;
    private readonly VehicleSettings _settings = new VehicleSettings();
    private readonly MakeComboBox _cbMake = new MakeComboBox();
    private readonly ModelComboBox _cbModel = new ModelComboBox();
    private readonly TextBox _txtName = new TextBox();
    private readonly TextBox _txtRegNo = new TextBox();
    private readonly TextBox _txtVIN = new TextBox();
    private readonly TextBox _txtLocation = new TextBox();
    private readonly TextBox _txtNotes = new TextBox { Multiline = true, Height = 60 };
    private Model _model;
    private string _options;

    public VehicleSelectionDialog()
    {
        Text = AppConfig.GetString("vehicleLabel");
        SetApplyVisible(false);
        SetHelpVisible(false);
        TableLayoutPanel table = new TableLayoutPanel { Dock = DockStyle.Fill, ColumnCount = 2, AutoScroll = true };
        AddRow(table, "nameLabel", _txtName);
        AddRow(table, "makeLabel", _cbMake);
        AddRow(table, "modelLabel", _cbModel);
        AddRow(table, "regNumberLabel", _txtRegNo);
        AddRow(table, "vinLabel", _txtVIN);
        AddRow(table, "locationLabel", _txtLocation);
        AddRow(table, "notesLabel", _txtNotes);
        mainPanel.Controls.Add(table);
        ClientSize = new Size(460, 300);

        // SelectionChangeCommitted fires on user changes only, not when code sets the selection,
        // so filling the boxes from code does not trigger this handoff.
        _cbMake.SelectionChangeCommitted += delegate { _cbModel.SetSelectedItem(_cbMake.GetSelectedItem()); };
        _cbModel.SelectedIndexChanged += delegate { _model = _cbModel.GetSelectedItem(); };
        _txtRegNo.Text = _settings.RegNumber;
        _txtVIN.Text = _settings.VIN;
        _txtLocation.Text = _settings.Location;
        _txtNotes.Text = _settings.Notes;
        // The options text is kept as it is; no field on the form shows it.
        _options = _settings.Options;
        // The stored model can be null when the saved make or model name matches nothing in the
        // library.
        Model = _settings.Model;
    }

    /// <summary>
    /// The label is added first and then the field, so with two columns each call fills one row,
    /// label on the left. Every field is made 280 wide.
    /// </summary>
    private static void AddRow(TableLayoutPanel table, string key, Control field)
    {
        field.Width = 280;
        table.Controls.Add(new Label { Text = AppConfig.GetString(key), AutoSize = true });
        table.Controls.Add(field);
    }
}
