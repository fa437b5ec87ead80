/*
 * Reads and writes update-check settings through one shared instance. The feature is enabled only
 * when the feature gate allows it and a latest-software setting is configured; otherwise the
 * setters leave stored values unchanged. On creation, if checks are turned on, the stored
 * last-check date is read and a check is marked due once seven days have passed. Marking it due
 * also records today as the new last-check date.
 */
using System;
using System.Globalization;

class UpdateChecker
{
    #region Singleton Instance

    public static readonly UpdateChecker Instance = new UpdateChecker();

    private UpdateChecker()
    {
        defaultCheckDate = new DateTime(1980, 1, 1);

        // enabled is assigned inside the condition before ChecksForUpdates is read, because that
        // getter depends on IsEnabled.
        if (!(enabled = FeatureGate.IsEnabled("DownloadUpdates.AllowCheckForUpdates") && String.IsNullOrEmpty(LatestSoftwareInfo) == false))
        {
            return;
        }

        if (ChecksForUpdates)
        {
            string lastCheckText = SettingsStore.GetInstance().GetValue("dontshow", "updateslastcheckdate", defaultCheckDate.ToString("dd/MM/yyyy"));
            DateTime nextCheck;
            if (!DateTime.TryParseExact(lastCheckText, "dd/MM/yyyy", new CultureInfo("en-GB"), DateTimeStyles.None, out nextCheck))
            {
                nextCheck = defaultCheckDate;
            }

            // Example: a last check eight days ago makes nextCheck yesterday, so a check is due;
            // six days ago gives tomorrow, so it is not. A missing or unparseable value falls back
            // to the early default date, which also makes a check due.
            nextCheck = nextCheck.AddDays(7);

            CheckDue = nextCheck <= DateTime.Today;
        }
    }

    #endregion

    public string LatestSoftwareInfo
    {
        get { return (AppConfig.GetSetting("DownloadUpdates.LatestSoftwareInfo")); }
    }

    public bool ChecksForUpdates
    {
        // Checks default to on when no value has been stored.
        get { return IsEnabled && SettingsStore.GetInstance().GetBool("dontshow", "updatescheck", true); }
        set
        {
            if (IsEnabled)
            {
                SettingsStore.GetInstance().SetValue("dontshow", "updatescheck", value);
            }
        }
    }

    private bool checkDue;
    public bool CheckDue
    {
        get { return checkDue; }
        set
        {
            if (IsEnabled)
            {
                checkDue = value;

                if (checkDue)
                {
                    SettingsStore.GetInstance().SetValue("dontshow", "updateslastcheckdate", DateTime.Today.ToString("dd/MM/yyyy", CultureInfo.InvariantCulture));
                }
            }
        }
    }

    public bool UpdatesSilent
    {
        // Unlike the other settings, this getter is not limited by IsEnabled.
        get { return SettingsStore.GetInstance().GetBool("dontshow", "updatessilent", false); }
        set
        {
            if (IsEnabled)
            {
                SettingsStore.GetInstance().SetValue("dontshow", "updatessilent", value);
            }
        }
    }

    private readonly bool enabled;
    public bool IsEnabled
    {
        get { return enabled; }
    }
    private readonly DateTime defaultCheckDate;

    /// <summary>
    /// Addresses on the maker's update server.
    /// </summary>
    internal static class UpdateUrls
    {
        public static string CheckForUpdate()
        {
            return Instance.LatestSoftwareInfo;
        }
    }
}
