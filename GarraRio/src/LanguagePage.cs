/*
 * Offers a choice of user-interface language, built from the culture subfolders in the program's
 * startup folder. The static constructor fills one shared, sorted list of CultureItem once. The
 * page copies that list into cultureList, optionally dropping cultures whose required fonts are
 * missing. On Apply it stores the chosen name in SettingsStore, and applies it only if MarkChanged
 * was called. GetCurrentCulture reads the saved choice back, falling back to app settings and then
 * to en-US.
 */
using System;
using System.Configuration;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Text;
using System.IO;
using System.Windows.Forms;
using System.Globalization;
using System.Reflection;
using System.Threading;

internal partial class LanguagePage : ChangeTrackedPage
{
    private static readonly List<CultureItem> cultures;

    private readonly CheckBox showAllCheckBox;

    static LanguagePage()
    {
        cultures = new List<CultureItem>();
        LoadCultures();
    }

    /// <summary>
    /// Returns the first specific culture whose two- or three-letter ISO name equals the neutral
    /// name, in the order GetCultures lists them. When none matches, zh-CHT maps to zh-HK, zh-CHS
    /// maps to zh-CN, and other names come back unchanged.
    /// </summary>
    private static CultureInfo GetSpecificCulture(CultureInfo neutralCulture)
    {
        CultureInfo[] specificCultures = CultureInfo.GetCultures(CultureTypes.SpecificCultures);

        foreach (var culture in specificCultures)
        {
            if (culture.TwoLetterISOLanguageName == neutralCulture.Name)
            {
                return culture;
            }
            else if (culture.ThreeLetterISOLanguageName == neutralCulture.Name)
            {
                return culture;
            }
        }

        if (neutralCulture.Name == "zh-CHT")
        {
            return new CultureInfo("zh-HK");
        }
        else if (neutralCulture.Name == "zh-CHS")
        {
            return new CultureInfo("zh-CN");
        }
        return neutralCulture;
    }

    private static IEnumerable<String> GetCultureDirectories(string path)
    {
        DirectoryInfo root = new DirectoryInfo(path);
        List<string> names = new List<string>();
        foreach (DirectoryInfo directory in root.GetDirectories("??", SearchOption.TopDirectoryOnly))
        { 
            names.Add(directory.Name);
        }

        foreach (DirectoryInfo directory in root.GetDirectories("??-???", SearchOption.TopDirectoryOnly))
        { 
            names.Add(directory.Name);
        }
        return names;
    }

    /// <summary>
    /// en-US heads the list unless DisableDefaultLanguage has a value. Each folder name must form a
    /// CultureInfo and have a satellite assembly for that culture. Otherwise the exception is
    /// logged as a warning and the folder is skipped. Neutral names are stored as their specific
    /// culture, and Sort uses CultureItem's own ordering.
    /// </summary>
    private static void LoadCultures()
    {
        if (string.IsNullOrEmpty(AppConfig.GetSetting("DisableDefaultLanguage")))
        {
            cultures.Add(new CultureItem(new CultureInfo("en-US")));
        }

        IEnumerable<string> directoryNames = GetCultureDirectories(Application.StartupPath);
        CultureInfo culture;
        CultureInfo result;
        foreach (string directoryName in directoryNames)
        {
            try
            {
                culture = new CultureInfo(directoryName);
                result = culture.IsNeutralCulture ? GetSpecificCulture(culture) : culture;
                Assembly.GetExecutingAssembly().GetSatelliteAssembly(culture);

                cultures.Add(new CultureItem(result));
            }
            catch (Exception exception)
            {
                Log.Write(System.Diagnostics.TraceLevel.Warning, string.Format("Culture Error ({0})", directoryName), exception);
            }
        }

        cultures.Sort();
    }

    /// <summary>
    /// Cultures not in the GetRequiredFonts table need no font. The others pass when any installed
    /// family's English name is in their list, so zh-CN passes with SimSun alone.
    /// </summary>
    private static bool IsFontAvailable(CultureInfo culture)
    {
        Dictionary<String, List<string>> requiredFonts = GetRequiredFonts();
        List<String> fontNames;
        if (!requiredFonts.TryGetValue(culture.Name, out fontNames))
        {
            return true;
        }

        FontFamily[] families = new InstalledFontCollection().Families;

        foreach (FontFamily family in families)
        {
            if (fontNames.Contains(family.GetName(new CultureInfo("en-US").LCID)))
            {
                return true;
            }
        }
        return false;
    }

    private static Dictionary<String, List<string>> GetRequiredFonts()
    { 
        return new Dictionary<String, List<string>>{
            { "zh-CHS", new List<string> { "SimHei", "SimSun" } },
            { "zh-CHT", new List<string> { "SimHei", "SimSun" } },
            { "zh-CN", new List<string> { "SimHei", "SimSun" } }
        };
    }

    /// <summary>
    /// Adds nothing and returns false when the list holds one culture or none. The font check is
    /// made on each culture's Parent, not on the culture itself.
    /// </summary>
    private bool PopulateCultureList(Boolean installedOnly)
    {
        if (cultures.Count <= 1) { return false;}
        foreach (CultureItem item in cultures)
        {
            CultureInfo parent = item.Culture.Parent;
            if (!installedOnly || IsFontAvailable(parent))
            {
                cultureList.GetItems().Add(item);
            }
        }
        return true;
    }

    /// <summary>
    /// This is a lazy iterator, so fonts are checked for each culture itself only as the caller
    /// enumerates.
    /// </summary>
    public static IEnumerable<CultureInfo> GetInstalledCultures(bool installedOnly)
    {
        foreach (CultureItem entry in cultures)
        {
            if (!installedOnly || IsFontAvailable(entry.Culture))
            {
                yield return entry.Culture;
            }
        }
    }

    public void SelectCurrentCulture()
    {
        CultureInfo culture = GetCurrentCulture();
        foreach (CultureItem item in cultures)
        {
            if (item.Culture.Equals(culture))
            {
                cultureList.SetSelectedIndex(cultureList.GetItems().IndexOf(item));
                break;
            }
        }
    }

    public override void Apply()
    {
        CultureItem selected = cultureList.GetValue() as CultureItem;
        if (selected == null) { return; }

        // The choice is stored on every Apply, but ApplyCulture runs only after MarkChanged.
        SettingsStore.GetInstance().SetValue("culture", "Language", selected.Culture.Name);

        if (HasChanged)
        {
            ApplyCulture(selected.Culture.Name); 
        }

        HasChanged = false;
        Log.Write(System.Diagnostics.TraceLevel.Info, "Apply Language Change " + selected.Culture.Name);
    }

    public override void Reset()
    {
        // FindCulture throws ArgumentException when the current UI culture is not in the list.
        string name = Thread.CurrentThread.CurrentUICulture.Name;
        SettingsStore.GetInstance().SetValue("culture", "Language", name);
        HasChanged = false;
        cultureList.SetSelectedIndex(cultureList.GetItems().IndexOf(FindCulture(name)));
    }

    public void ResetCultureFilter(bool showAll)
    {
        cultureList.GetItems().Clear();
        this.PopulateCultureList(!showAll);
    }

    private static CultureItem FindCulture(string cultureName)
    {
        foreach (CultureItem item in cultures)
        {
            if (item.Culture.Name == cultureName)
            {   
                return item;
            }
        }
        // GetCurrentCulture relies on this ArgumentException to move on to its next source.
        throw new ArgumentException("Culture not found", "culture");
    }

    public static CultureInfo GetCurrentCulture()
    {
        string value;
        // A missing, null or unknown stored name makes FindCulture throw. The app.config Language
        // entry is then tried, and finally en-US, which is returned even if it is not in the list.
        try
        {
            value = SettingsStore.GetInstance().GetValue("culture", "Language", null);
            return FindCulture(value).Culture;
        }
        catch (ArgumentException)
        {
        }
        try
        {
            string setting = ConfigurationManager.AppSettings["Language"];
            return FindCulture(setting).Culture;
        }
        catch (ArgumentException)
        {
        }
        return new CultureInfo("en-US");
    }

    public void MarkChanged()
    {
        HasChanged = true;
    }
}
