/*
 * Checks a download server for a newer release and gathers release notes for a progress dialog.
 * CheckForUpdate reads a version list, stores the newest online version and the running assembly's
 * version, and reports whether the online one is higher. OpenDownloadPage and FetchReleaseNotes
 * read those two fields, so CheckForUpdate has to run first. ReleaseInfo.FetchReleaseNotes
 * downloads a page of release options, turns each matching option into a ReleaseInfo, fetches that
 * release's notes page and hands each result to the dialog. All HTML is taken apart by plain
 * string splits.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using System.Net;
using System.Reflection;
using System.Diagnostics;

internal class UpdateChecker2
{
    #region structs
    /// <summary>
    /// Immutable pair of a feature line's text and its link; Url is null when the line had no
    /// "http:" part.
    /// </summary>
    public struct ReleaseNoteItem
    {
        private readonly string m_title;
        private readonly string m_http;

        public ReleaseNoteItem(string info, string http)
        {
            m_title = info;
            m_http = http;
        }
        public string Text
        {
            get { return m_title; }
        }
        public string Url
        {
            get { return m_http; }
        }

    }

    #endregion

    /// <summary>
    /// One release found in the options page: the index string used to find its notes page, its
    /// version, a beta flag, and the feature and bug-fix lines parsed from those notes. Instances
    /// come only from CheckOutOption.
    /// </summary>
    internal class ReleaseInfo
    {
        private string m_indexString;
        private Version m_version;
        private bool m_beta;
        private List<ReleaseNoteItem> m_newFeatures;
        private List<string> m_bugFixes;

        private ReleaseInfo(string index, Version version, bool beta)
        {
            m_indexString = index;
            m_version = version;
            m_beta = beta;
            m_newFeatures = new List<ReleaseNoteItem>(1);
            m_bugFixes = new List<string>(1);
        }

        /// <summary>
        /// Fills m_indexString into the configured address, cuts out the rows for this version and
        /// parses features and bug fixes from them. Any exception, including one caused by a null
        /// from GetVersionRows, is swallowed and keeps whatever lines were added so far.
        /// </summary>
        private void UpdateReleaseNotes()
        {
            try
            {
                string updateLocation = string.Format(AppConfig.GetSetting("DownloadUpdates.ReleaseNotes"), m_indexString);

                var request = (HttpWebRequest)WebRequest.Create(updateLocation);
                request.UserAgent = UserAgentString;
                request.Credentials = CredentialCache.DefaultCredentials;

                using (WebResponse response = request.GetResponse())
                {
                    using (Stream stream = response.GetResponseStream())
                    {
                        using (StreamReader reader = new StreamReader(stream))
                        {
                            string thisVersionUpdate = GetVersionRows(reader.ReadToEnd());
                            ParseReleaseFile(thisVersionUpdate);
                            ParseReleaseNotes(thisVersionUpdate, m_bugFixes);
                        }
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        private void ParseReleaseNotes(string notes, List<string> bugfixes)
        {
            // Sections alternate around list tags, so the list under a "bug fix" heading is the
            // section after it; the match ignores case and only the first heading counts.
            string[] primaryHtmlPairs = notes.Split(new[] { "<ol>", "</ol>" }, StringSplitOptions.RemoveEmptyEntries);
            int bugFixIndex = -1;

            for (int j = 0; j < primaryHtmlPairs.Length; j++)
            {
                if (primaryHtmlPairs[j].ToLower().Contains("bug fix"))
                {
                    bugFixIndex = j + 1;
                    break;
                }
            }

            if (bugFixIndex != -1)
            {
                // Each non-empty piece between item tags and line breaks is kept as raw text,
                // including any markup inside an item.
                string[] list = primaryHtmlPairs[bugFixIndex].Split(new[] { "<li>", "</li>", "\r\n" }, StringSplitOptions.RemoveEmptyEntries);
                bugfixes.AddRange(list);
            }
        }


        /// <summary>
        /// Returns the part of the release notes from the last mention of this version up to the last list end.
        /// </summary>
        /// <param name="notes"></param>
        /// <returns></returns>
        private string GetVersionRows(string notes)
        {
            string findStr = m_version.ToString(3);
            string str = null;
            if (notes.Contains(findStr))
            {
                // Uses the last mention of the version and the last list end; the result stops
                // just before that final "</ol>", and is null if the version is absent or appears
                // only after it.
                int start = notes.LastIndexOf(findStr);
                int stop = notes.LastIndexOf("</ol>");
                if (start < stop)
                {
                    str = notes.Substring(notes.LastIndexOf(findStr), stop - start);
                }
            }
            return str;
        }

        private void ParseReleaseFile(string notes)
        {
            string[] mainSections = notes.Split(new[] { "<ol>", "</ol>" }, StringSplitOptions.RemoveEmptyEntries);
            int newFeatureIndex = -1;

            for (int j = 0; j < mainSections.Length; j++)
            {
                if (mainSections[j].ToLower().Contains("new feature"))
                {
                    newFeatureIndex = j + 1;
                    break;
                }
            }
            if (newFeatureIndex != -1)
            {
                string[] list = mainSections[newFeatureIndex].Split(new[] { "<li>", "</li>", "\r\n" }, StringSplitOptions.RemoveEmptyEntries);
                foreach (string entry in list)
                {
                    ReleaseNoteItem un;
                    // Items with a link are split on anchor markup: the part holding "http:"
                    // becomes Url (the last one if several) and the rest is joined as Text, so
                    // 'Foo ' followed by a link around 'bar' gives Text "Foo bar".
                    if (entry.Contains("http:"))
                    {
                        var sb = new StringBuilder(80);
                        string refer = null;

                        string[] strings = entry.Split(new[] { "=", "\"", "<", ">", "a href", "/a", "\r\n" }, StringSplitOptions.RemoveEmptyEntries);
                        foreach (string entryPart in strings)
                        {
                            if (entryPart.Contains("http:"))
                            {
                                refer = entryPart;
                            }
                            else
                            {
                                sb.Append(entryPart);
                            }
                        }
                        un = new ReleaseNoteItem(sb.ToString(), refer);
                        m_newFeatures.Add(un);
                    }
                    else
                    {
                        un = new ReleaseNoteItem(entry, null);
                        m_newFeatures.Add(un);
                    }
                }
            }
        }

        /// <summary>
        /// Returns a ReleaseInfo when the chunk has a value attribute starting with -r6, an R6
        /// label with at least three numeric parts, and that version is at most current and above
        /// online; otherwise null.
        /// </summary>
        private static ReleaseInfo CheckOutOption(string option, Version current, Version online)
        {
            ReleaseInfo result = null;

            const string findStr = @"value=""-r6";
            if (option.Contains(findStr))
            {
                string index = null;
                Version version = null;
                // For the chunk  value="-r6.1.0">R6.1.0 (beta)  the token -r6.1.0 becomes the
                // index, and "R6.1.0 " yields 6, 1 and "0 " after its first 6; integer parsing
                // accepts the trailing space, giving 6.1.0.0.
                string[] strings = option.Split(new[] { '"', '<', '>', '(', ')' }, StringSplitOptions.RemoveEmptyEntries);
                // Set when "beta" appears anywhere in the chunk, matched case-sensitively.
                bool beta = option.Contains("beta");
                for (int j = 0; j < strings.Length; j++)
                {
                    if (strings[j].Contains("-r6"))
                    {
                        index = strings[j];
                    }
                    else if (strings[j].Contains("R6"))
                    {
                        string vNew = strings[j].Substring(strings[j].IndexOf("6"));
                        int[] numbers = new int[4];
                        int numIndex = 0;
                        foreach (string bit in vNew.Split(new[] { '.' }, StringSplitOptions.RemoveEmptyEntries))
                        {
                            int intValue;
                            if (int.TryParse(bit, NumberStyles.Integer, null, out intValue))
                            {
                                numbers[numIndex] = intValue;
                                numIndex++;
                            }
                        }
                        // With fewer than three parsed numbers the version stays null and the
                        // option is skipped; a fourth number is ignored.
                        if (numIndex >= 3)
                        {
                            version = new Version(numbers[0], numbers[1], numbers[2], 0);
                        }
                    }
                }
                if (index != null && version != null && version.CompareTo(current) <= 0 && version.CompareTo(online) > 0)
                {
                    result = new ReleaseInfo(index, version, beta);
                }
            }
            return result;
        }

        public ReleaseNoteItem[] NewFeatures
        {
            get { return m_newFeatures.ToArray(); }
        }

        public string[] BugFixes
        {
            get { return m_bugFixes.ToArray(); }
        }

        /// <summary>
        /// Gives the three-part version, not the index string used in the notes address.
        /// </summary>
        public string Index
        {
            get { return m_version.ToString(3); }
        }

        public bool Beta
        {
            get { return m_beta; }
        }

        public bool HasNewFeatures
        {
            get { return m_newFeatures.Count > 0; }
        }

        public bool HasBugFixes
        {
            get { return m_bugFixes.Count > 0; }
        }

        /// <summary>
        /// Requests the configured address with "-r" and the current three-part version filled in,
        /// e.g. "-r6.1.0" for 6.1.0.x. Any network or parse exception is dropped, and the dialog
        /// then gets no Done call.
        /// </summary>
        public static void FetchReleaseNotes(Version current, Version online, IUpdateProgress dialog)
        {
            try
            {
                string indexString = string.Format("-r{0}", current.ToString(3));
                string updateLocation = string.Format(AppConfig.GetSetting("DownloadUpdates.ReleaseNotes"), indexString);

                var request = (HttpWebRequest)WebRequest.Create(updateLocation);
                request.UserAgent = UserAgentString;
                request.Credentials = CredentialCache.DefaultCredentials;

                using (WebResponse response = request.GetResponse())
                {
                    using (Stream stream = response.GetResponseStream())
                    {
                        using (StreamReader reader = new StreamReader(stream))
                        {
                            CheckForNewReleases(reader.ReadToEnd(), online, current, dialog);
                        }
                    }
                }
            }
            catch (Exception)
            {
            }
        }


        private static void CheckForNewReleases(string html, Version online, Version current, IUpdateProgress dialog)
        {
            var resultStrings = html.Split(new[] { "<option" }, StringSplitOptions.RemoveEmptyEntries);
            // The range counts every chunk, including any text before the first option, and each
            // chunk gets one Update call, null when it did not match, before Done.
            dialog.Range = resultStrings.Length;

            foreach (string option in resultStrings)
            {
                var info = CheckOutOption(option, online, current);
                if (info != null)
                {
                    info.UpdateReleaseNotes();
                }
                dialog.Update(info);
            }
            dialog.Done();
        }
    }

    #region members
    /// <summary>
    /// Sent as the user agent on every request made here.
    /// </summary>
    private static string UserAgentString = ".NET Framework/2.0";
    #endregion

    #region fields

    private System.Version m_onlineVersion;//this is the online version
    private System.Version m_currentVersion;//this is our current version
    #endregion

    #region accessors
    /// <summary>
    /// Null until CheckForUpdate finds a usable version line.
    /// </summary>
    public Version LatestVersion
    {
        get
        {
            return m_onlineVersion;
        }
    }
    #endregion

    #region methods
    /// <summary>
    /// Call this to check for new releases
    /// </summary>
    /// <returns>True if a new release is avaliable</returns>
    public bool CheckForUpdate()
    {
        bool newVersion = false;
        var request = (HttpWebRequest)WebRequest.Create(UpdateChecker.UpdateUrls.CheckForUpdate());
        request.UserAgent = UserAgentString;
        request.Credentials = CredentialCache.DefaultCredentials;
        using (WebResponse response = request.GetResponse())
        {
            using (Stream stream = response.GetResponseStream())
            {
                using (StreamReader reader = new StreamReader(stream))
                {
                    string file = reader.ReadToEnd();
                    // Takes the first line holding "ps6=" or "psa6=" whose value is not "ERROR" in
                    // any case: for "ps6=6.2.1&" the ampersands are trimmed, everything through
                    // the first '=' removed and ".0" appended, giving 6.2.1.0.
                    string[] lines = file.Split(new[] { '\n' });
                    foreach (string line in lines)
                    {
                        if (line.Contains("ps6=") || line.Contains("psa6="))
                        {
                            string newStr = line.Trim(new[] { '&' });
                            newStr = newStr.Remove(0, newStr.IndexOf("=") + 1);
                            if (string.Compare("ERROR", newStr, StringComparison.InvariantCultureIgnoreCase) != 0)
                            {
                                m_onlineVersion = new Version(newStr + ".0");
                                break;
                            }
                        }
                    }

                    // The running version comes from the assembly containing DropHostForm.
                    // Exceptions in this method are not caught and reach the caller.
                    AssemblyName nombre = typeof(DropHostForm).Assembly.GetName();
                    m_currentVersion = nombre.Version;
                    // If no line matched, LatestVersion is null; Version.CompareTo(null) returns
                    // 1, so the result is false.
                    newVersion = m_currentVersion.CompareTo(LatestVersion) < 0;
                }
            }
        }
        return newVersion;
    }

    public void OpenDownloadPage()
    {
        try
        {
            // Fills the configured address with the online major, minor and build numbers and
            // opens it with Process.Start; any failure, a null LatestVersion included, is ignored.
            string url = string.Format(AppConfig.GetSetting("DownloadUpdates.VelbebexSoftware"), LatestVersion.Major, LatestVersion.Minor, LatestVersion.Build);
            Process.Start(url);
        }
        catch (Exception)
        {
        }
    }

    /// <summary>
    /// Passes the fields set by CheckForUpdate, so it has to follow that call.
    /// </summary>
    public void FetchReleaseNotes(IUpdateProgress dialog)
    {
        ReleaseInfo.FetchReleaseNotes(m_currentVersion, LatestVersion, dialog);
    }


    #endregion

}
