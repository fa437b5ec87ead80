/*
 * Holds the vehicle details and the chosen make and model. The constructor reads them from the
 * "vehicle" category of the settings store, and Save writes them back. Make and model are stored
 * by name and matched against VehicleLibrary.Makes. The library must therefore be loaded before
 * construction, or neither name is found.
 */
using static Velbebex.Common.VehicleLibrary;

/// <summary>
/// The vehicle under test, as last entered in the vehicle selection dialog.
/// </summary>
internal class VehicleSettings
{
    private const string Category = "vehicle";

    public VehicleSettings()
    {
        ISettingsStore store = SettingsStore.GetInstance();
        RegNumber = store.GetValue(Category, "regnumber", string.Empty);
        VIN = store.GetValue(Category, "vin", string.Empty);
        Location = store.GetValue(Category, "location", string.Empty);
        Notes = store.GetValue(Category, "notes", string.Empty);
        Options = store.GetValue(Category, "options", string.Empty);
        string makeName = store.GetValue(Category, "make", string.Empty);
        string modelName = store.GetValue(Category, "model", string.Empty);
        // If no make matches, Make and Model stay null. If the make matches but the model does
        // not, Find gives a null Model. The loop does not stop at a match, so when two makes share
        // a name the last one wins.
        foreach (Make make in Makes)
        {
            if (make.Name == makeName)
            {
                Make = make;
                Model = make.Models.Find(model => model.Name == modelName);
            }
        }
    }

    public string RegNumber { get; set; }

    public string VIN { get; set; }

    public string Location { get; set; }

    public string Notes { get; set; }

    public string Options { get; set; }

    public Make Make { get; set; }

    public Model Model { get; set; }

    public void Save()
    {
        ISettingsStore store = SettingsStore.GetInstance();
        store.SetValue(Category, "regnumber", RegNumber);
        store.SetValue(Category, "vin", VIN);
        store.SetValue(Category, "location", Location);
        store.SetValue(Category, "notes", Notes);
        store.SetValue(Category, "options", Options);
        // A null make or model is stored as an empty name.
        store.SetValue(Category, "make", Make == null ? string.Empty : Make.Name);
        store.SetValue(Category, "model", Model == null ? string.Empty : Model.Name);
        SettingsStore.Save();
    }
}
