/*
 * Loads a vehicle library from one of two fixed files under the common application data folder and
 * saves it back, gated by a feature flag and a static enabled flag. The static constructor reads
 * the gate, localises the caption and fixes both paths; each construction or Reload then loads
 * into the library's shared state. Any failure in localisation or loading turns the feature off
 * for the whole process, so later constructions, reloads and saves do nothing.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using System.ComponentModel;

using VelbebexVehicles = Velbebex.Common.VehicleLibrary;
using VelbebexResources = Velbebex.GarraRio.Properties.Resources;

class AutomotiveDetails
{
    #region fields
    private string m_description;
    private string m_details;
    private string m_notes;
    private VelbebexVehicles.Model m_Model;
    private VelbebexVehicles.Make m_Make;
    private string m_engine;
    private string m_fuel;

    #endregion

    #region statics
    private static string captionDetails;
    private static bool m_automotiveEnabled;
   
    private static readonly string m_txtFile;
    private static readonly string m_defaultFile;

    /// <summary>
    /// Both paths are set even when the feature is off; being static readonly, they cannot change
    /// afterwards.
    /// </summary>
    static AutomotiveDetails()
    {
        m_automotiveEnabled = FeatureGate.IsEnabled("AutomotiveDetails");
        try
        {
            if (m_automotiveEnabled)
            {
                LocaliseResources();
            }
        }
        catch (Exception)
        {
            //in the case of failed localisation we cannot continue capability.
            m_automotiveEnabled = false;
        }

        var guid = new Guid("{F911BC15-E7C8-40da-AB03-C34900C16A0F}");
        string needsButReadOnlyAccessFolder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "Northwind Instruments");
        m_txtFile = Path.Combine(Path.Combine(needsButReadOnlyAccessFolder, "Northwind Diagnostics"), "HellCat.Vehicles");
        m_defaultFile = Path.Combine(Path.Combine(needsButReadOnlyAccessFolder, guid.ToString()), "HellCat.Vehicles");
    }

    private static void LocaliseResources()
    {
        captionDetails = VelbebexResources.vehicleLabel;
    }

    #endregion

    #region methods
    public AutomotiveDetails()
    {
        if (m_automotiveEnabled)
        {
            LoadVehicleFile();
        }
    }

    /// <summary>
    /// Empties this instance's text fields and drops Make and Model before loading again; the load
    /// itself does not fill these instance fields.
    /// </summary>
    public void Reload()
    {
        if (m_automotiveEnabled)
        {
            ClearVehicleDatabase();
        }
    }

    private void ClearVehicleDatabase()
    {
        m_description = string.Empty;
        m_details = string.Empty;
        m_notes = string.Empty;
        m_engine = string.Empty;
        m_fuel = string.Empty;
        m_Make = null;
        m_Model = null;

        LoadVehicleFile();
    }

    /// <summary>
    /// The file at m_txtFile is tried before m_defaultFile, with true and false passed as the
    /// library's second argument. If neither exists nothing is loaded and the feature stays on; the
    /// resources culture is then set to the current thread's UI culture.
    /// </summary>
    private static void LoadVehicleFile()
    {
       
        try
        {
            if (File.Exists(m_txtFile))
            {
                Log.Write(TraceLevel.Info, "MainForm():Attempting To Load Vehicle Database" + m_txtFile);
                VelbebexVehicles.Load(m_txtFile, true);
            }
            else if (File.Exists(m_defaultFile))
            {
                Log.Write(TraceLevel.Info, "MainForm():Attempting To Load Vehicle Database" + m_defaultFile);
                VelbebexVehicles.Load(m_defaultFile, false);
            }

            VelbebexResources.Culture = Thread.CurrentThread.CurrentUICulture;
        }
        catch (Exception)
        {
            m_automotiveEnabled = false;
        }
    }

    public void SaveIfEnabled()
    {
        if (m_automotiveEnabled)
        {
            Save();
        }
    }

    /// <summary>
    /// Writes to the same path as m_txtFile, so a saved library is the one preferred by the next
    /// load. The directory is created outside the try, so a failure there propagates, while a
    /// failed library save is only logged.
    /// </summary>
    private static void Save()
    {
        string needsButReadOnlyAccessFolder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "Northwind Instruments");
        string xmlFile = Path.Combine(Path.Combine(needsButReadOnlyAccessFolder, "Northwind Diagnostics"), "HellCat.Vehicles");
        var op = new FileInfo(xmlFile);
        if (!op.Directory.Exists)
        {
            op.Directory.Create();
        }
        try
        {
            VelbebexVehicles.Save(xmlFile);
        }
        catch (Exception e)
        {
            Log.Write(TraceLevel.Warning, "Error saving Vehicle library", e);
        }
    }

    #endregion

    #region accessors

    public string Description
    {
        get { return m_description; }
        set { m_description = value; }
    }
    public string Details
    {
        get { return m_details; }
        set { m_details = value; }
    }
    public string Notes
    {
        get { return m_notes; }
        set { m_notes = value; }
    }

    public VelbebexVehicles.Model Model
    {
        get{return m_Model;}
        set{m_Model = value;}
    }
    public string Engine
    {
        get { return m_engine; }
        set { m_engine = value; }
    }
    public string Fuel
    {
        get { return m_fuel; }
        set { m_fuel = value; }
    }

    public VelbebexVehicles.Make Make
    {
        get
        {
            return m_Make;
        }
        set
        {
            m_Make = value;
        }
    }

    /// <summary>
    /// Null when the feature gate was off or localisation failed.
    /// </summary>
    public static string Caption
    {
        get { return captionDetails; }
    }

    /// <summary>
    /// True when the automotive feature is available.
    /// </summary>
    public static bool AutomotiveFeatureEnabled
    {
        get { return m_automotiveEnabled; }
    }
    #endregion
}
