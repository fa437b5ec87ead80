/*
 * Keeps four print details (notice text, website, telephone and logo) as static state. Defaults
 * come from the company name and app configuration. The three texts can be overridden by keys in
 * the overridePrintDisplayText section of SettingsStore, and the logo by a logo.jpg in the
 * settings file's folder. The static constructor loads these once. The setters write overrides
 * through StoreOverride or to the file, and RestoreDefaults drops them.
 */
using System;
using System.Drawing;
using System.IO;


internal class PrinterPreferences
{
    private static string userNoticeText;

    private static string companyWebsite;

    private static string companyTelephone;

    private static Image companyLogo;

    private static string defaultUserNoticeText;

    private static string defaultCompanyWebsite;

    private static string defaultCompanyTelephone;

    private static Image defaultCompanyLogo;


    static PrinterPreferences()
    {
        defaultUserNoticeText = AppInfo2.GetCompanyName();
        defaultCompanyWebsite = AppConfig.GetSetting("ContactURL");
        defaultCompanyTelephone = AppConfig.GetSetting("ContactTel");
        defaultCompanyLogo = AppConfig.GetImage("CompanyLogo");
        // These key names must match the ones used in RestoreDefaults and the setters, or stored
        // overrides will not be found.
        userNoticeText = SettingsStore.GetInstance().GetValue("overridePrintDisplayText", "defaultTextUserNotice", defaultUserNoticeText);
        companyWebsite = SettingsStore.GetInstance().GetValue("overridePrintDisplayText", "defaultCompanyWebstie", defaultCompanyWebsite);
        companyTelephone = SettingsStore.GetInstance().GetValue("overridePrintDisplayText", "defaultCompanyTelephoneNumbee", defaultCompanyTelephone);
        companyLogo = defaultCompanyLogo;
        
        string text = Path.Combine(Path.GetDirectoryName(SettingsStore.GetFilePath()), "logo.jpg");
        if (File.Exists(text))
        {
            try
            {
                // The image is copied into a new Bitmap before the loaded one is disposed, so the
                // file is released. Any load failure leaves the default logo in place.
                using (Image image = Image.FromFile(text))
                {
                    companyLogo = new Bitmap(image) ;
                }
            }
            catch (System.Exception)
            {
            }
        }
    }

    public static void RestoreDefaults()
    {
        userNoticeText = defaultUserNoticeText;
        SettingsStore.GetInstance().Remove("overridePrintDisplayText", "defaultTextUserNotice");
        companyWebsite = defaultCompanyWebsite;
        SettingsStore.GetInstance().Remove("overridePrintDisplayText" , "defaultCompanyWebstie");
        companyTelephone = defaultCompanyTelephone;
        SettingsStore.GetInstance().Remove("overridePrintDisplayText", "defaultCompanyTelephoneNumbee");
        // The default logo is restored in memory, and logo.jpg is left on disk.
        companyLogo = defaultCompanyLogo;
    }

    /// <summary>
    /// Writes only when the value changes, and keeps a key only while the value differs from its
    /// default. For example, setting the website back to its default removes its key. Returns the
    /// value to keep, whether new or current.
    /// </summary>
    private static string StoreOverride(string newValue, string currentValue, string defaultValue, string key)
    {
        if (currentValue != newValue)
        {
            if (newValue != defaultValue)
            {
                SettingsStore.GetInstance().SetValue("overridePrintDisplayText", key, newValue);
            }
            else
            {
                SettingsStore.GetInstance().Remove("overridePrintDisplayText", key);
            }
            return newValue;
        }
        return currentValue;
    }

    public static string GetUserNoticeText()
    {
        return userNoticeText;
    }

    public static void SetUserNoticeText(string value)
    {
        userNoticeText = StoreOverride(value, userNoticeText, defaultUserNoticeText, "defaultTextUserNotice");
    }

    public static string GetCompanyWebsite()
    {
        return companyWebsite;
    }

    public static void SetCompanyWebsite(string value)
    {
        companyWebsite = StoreOverride(value, companyWebsite, defaultCompanyWebsite, "defaultCompanyWebstie");
    }

    public static string GetCompanyTelephone()
    {
        return companyTelephone;
    }

    public static void SetCompanyTelephone(string value)
    {
        companyTelephone = StoreOverride(value, companyTelephone, defaultCompanyTelephone, "defaultCompanyTelephoneNumbee");
    }

    public static Image GetCompanyLogo()
    {
        return companyLogo;
    }

    /// <summary>
    /// Compares by reference. A non-null logo is saved to logo.jpg, replacing any earlier file, and
    /// null deletes the file.
    /// </summary>
    public static void SetCompanyLogo(Image logo)
    {
        if (logo != companyLogo)
        {
            companyLogo = logo;
            if (logo != null)
            {
                companyLogo.Save(Path.Combine(Path.GetDirectoryName(SettingsStore.GetFilePath()), "logo.jpg"));
            }
            else
            {
                File.Delete(Path.Combine(Path.GetDirectoryName(SettingsStore.GetFilePath()), "logo.jpg"));
            }
        }
    }

    public PrinterPreferences()
    {
    } 
}
