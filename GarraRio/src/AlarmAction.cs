using System;
using System.Collections.Generic;
using System.IO;
using System.ComponentModel;
using System.Reflection;
using System.Windows.Forms;
using System.Text.RegularExpressions;
using Velbebex.GarraRio.Alarms;

internal partial class AlarmRegistry : IDisposable
{
    #region members

    private readonly InterfaceManager m_interfaceManager;

    // List of every alarm source
    private readonly List<AlarmSource> m_alarmInfo = new System.Collections.Generic.List<AlarmSource>();

    // Set while there are pending saves
    private volatile bool m_saveExists = false;

    // Pending saves keyed by stream number
    private readonly Dictionary<uint, List<AlarmSource>> m_ranges = new Dictionary<uint, List<AlarmSource>>();

    private bool m_triggered = false;
    private bool m_hasTriggered = false;

    /// <summary>
    /// Matches any single character that Path.GetInvalidFileNameChars reports as invalid in a file
    /// name.
    /// </summary>
    private readonly Regex m_fileRegex = new Regex(String.Format("[{0}]", Regex.Escape(new string(Path.GetInvalidFileNameChars()))));


    #endregion

    #region accessors

    /// <summary>
    /// Checks to see if any alarm source is triggered
    /// </summary>
    public bool AnySourceTriggered
    {
        get
        {
            // Stops at the first triggered source. An empty list gives false.
            foreach (AlarmSource ai in m_alarmInfo)
            {
                if (ai.IsTriggered)
                {
                    return true;
                }
            }
            return false;
        }
    }

    /// <summary>
    /// True while there are saves waiting to be written
    /// </summary>
    public bool IsRunning
    {
        get { return m_saveExists; }
    }

    /// <summary>
    /// Cookie for synchronizing access to lists
    /// </summary>
    private readonly object m_lock = new object();

    #endregion

    #region methods

    /// <summary>
    /// Ctor
    /// </summary>
    /// <param name="interfaceManager"> The interface manager</param>
    internal AlarmRegistry(InterfaceManager interfaceManager)
    {
        m_interfaceManager = interfaceManager;
    }

    /// <summary>
    /// This function is called after any alarm has triggered
    /// It looks in our list off potential save info to see if we have any to save.
    /// </summary>
    private void CheckForSaves()
    {
        // Records whether any entry was taken, so the display refresh runs once after the loop
        // rather than once per save.
        bool haveSaved = false;

        while (true)
        {
            // We need to share the list of pending saves
            // Lock it for save safe operation
            List<AlarmSource> dict;
            uint streamNum;
            // Only taking an entry out of m_ranges happens under the lock. Save runs outside it,
            // so other threads can queue saves while a file is being written.
            lock (m_lock)
            {
                // No more to do
                if (!m_saveExists)
                {
                    // Leaves without a refresh. The flag is cleared only below or by Dispose, so a
                    // Dispose during the loop ends it here.
                    return;
                }

                // Here there is at least one in the list 

                if (m_ranges.Count > 0)
                {
                    // Dictionary has no indexed access, so this takes whichever key enumerates
                    // first. Saves are not guaranteed to run in stream-number order.
                    streamNum = 0;

                    // Get the first element
                    foreach (uint num in m_ranges.Keys)
                    {
                        streamNum = num;
                        break;
                    }

                    // dict is assigned only in this branch; the else branch breaks, so dict is
                    // always set before the check below.
                    dict = m_ranges[streamNum];

                    // We are holding this alarm now so that we can use it to write out to file.
                    m_ranges.Remove(streamNum);

                    haveSaved = true;
                }


                    // This is the exit condition, no more items to save
                else
                {
                    // The flag is cleared only after the map is found empty under the lock. A save
                    // queued between passes is still picked up on the next pass.
                    m_saveExists = false;
                    break;
                }
            }


            // A null or empty list for a stream is dropped without saving.
            if (dict != null && dict.Count > 0)
            {
                Save(dict);
            }
        }


        // This is a flag set to true if we have saved anything. In this case we do an update of the display.
        // For scopes that are stopped we need to make this visible, essentially like an export
        if (haveSaved && RefreshApp != null)
        {
            RefreshApp();
        }
    }

    /// <summary>
    /// Replaces %file% with the label, %buffer% with the 1-based display index (DisplayIndex 0
    /// gives "1") and %time% with the trigger time. Tokens are matched case-sensitively. Without an
    /// instance or buffer, %buffer% and %time% stay in the text as written.
    /// </summary>
    private string SmartReplace(string file, AlarmSource info, bool excludeFileExtension)
    {
        // A null Label removes the %file% token, because string.Replace with a null new value
        // deletes the matches.
        file = file.Replace("%file%", info.Label);


        if (m_interfaceManager != null && m_interfaceManager.Instance() != null &&
            m_interfaceManager.Instance().CircularBuffer != null)
        {
            file = file.Replace("%buffer%", (m_interfaceManager.Instance().CircularBuffer.DisplayIndex + 1).ToString());

            string s = m_interfaceManager.Instance().CircularBuffer.CurrentElement.GetTimestamp().ToString();

            // When true, characters invalid in file names are turned into '_', so a time shown as
            // 12:30:05 becomes 12_30_05.
            if (excludeFileExtension)
            {
                foreach (char c in Path.GetInvalidFileNameChars())
                {
                    s = s.Replace(c, '_');
                }
            }

            file = file.Replace("%time%", s);
        }

        return file;

    }

    /// <summary>
    /// Adds an alarm source to the list
    /// </summary>
    public void AddSource(AlarmSource source)
    {
        // Duplicates are not checked here, unlike GetOrCreateSource.
        m_alarmInfo.Add(source);
    }

    /// <summary>
    /// Returns the alarm source of the given type, creating it if it doesn't exist yet
    /// </summary>
    public AlarmSource GetOrCreateSource(AlarmSourceType type)
    {
        // Returns the first source of that type, so at most one source per type is created through
        // this method. Capture threads ask at once: the lock keeps two of them from adding into one
        // slot of the list (which left a null entry there).
        lock (m_lock)
        {
            foreach (AlarmSource ai in m_alarmInfo)
            {
                if (ai.AlarmSourceType == type)
                {
                    return ai;
                }
            }

            AlarmSource result = new AlarmSource(type);
            m_alarmInfo.Add(result);
            return result;
        }
    }

    public void Dispose()
    {
        // Clearing m_saveExists and m_ranges under the lock makes a running CheckForSaves return
        // at its next pass, without saving or refreshing.
        lock (m_lock)
        {
            m_saveExists = false;
            foreach (AlarmSource ai in m_alarmInfo)
            {
                ai.Dispose();
            }
            m_alarmInfo.Clear();
            m_ranges.Clear();
        }
    }

    #region Alarm action implementation

    private void Trigger(object stateInfo)
    {
        // stateInfo is ignored.
        CheckForSaves();
    }

    private void DoRefreshApp()
    {
        // BeginInvoke posts to the thread that owns UiInvoker.SyncInvoker and returns at once, so the saving
        // thread does not wait on the UI.
        UiInvoker.BeginOnUiThread(new MethodInvoker(BeginRefreshApp), null);
    }

    private void BeginRefreshApp()
    {
        if (m_interfaceManager != null && m_interfaceManager.Instance() != null)
        {
            m_interfaceManager.Instance().Update(false);
        }
    }

    #endregion

    #endregion

    #region classes

    /// <summary>
    /// This represents the action that can be taken when an alarm is triggered
    /// </summary>
    internal class AlarmActionSetting
    {
        /// <summary>
        /// Fields are public and mutable; Clone copies all five.
        /// </summary>
        public AlarmAction Action;
        public string FilePath;
        public bool DigitalMode;
        public int Channel;
        /// <summary>
        /// Not a constructor parameter, so Clone has to copy it separately.
        /// </summary>
        public bool IsEnabled = true;

        public AlarmActionSetting(AlarmAction action, string file, int channel, bool digitalMode)
        {
            Action = action;
            FilePath = file;
            Channel = channel;
            DigitalMode = digitalMode;
        }


        public override string ToString()
        {
            // Need help to match enum to string here, we based this UI on the enumerator
            TypeConverter converter = TypeDescriptor.GetConverter(typeof(AlarmAction));
            // No path: the label is just the action name.
            if (String.IsNullOrEmpty(FilePath))
            {
                return (String)converter.ConvertTo(Action, typeof(string));
            }



            // Need to strip off the arguments of the path as looking for file fails otherwise
            var regex = new Regex(@"^\s*(?<file>""[^""]+""|\S+)\s*(?<arg>.*)");
            // The file group is either a quoted run or the first run of non-space characters. For
            // C:\tools\run.exe -x the label is "RunExe [run.exe]".
            var match = regex.Match(FilePath);

            // Path.GetFileName throws ArgumentException for characters invalid in a path. The
            // method then returns null instead of a label.
            try
            {
                string file = " [" + Path.GetFileName(match.Groups["file"].Value) + "]";
                return (String)converter.ConvertTo(Action, typeof(string)) + file;
            }
            catch (ArgumentException)
            {
            }
            return null;
        }

        public AlarmActionSetting Clone()
        {
            // IsEnabled is set in the initializer because the constructor does not take it.
            AlarmActionSetting result = new AlarmActionSetting(Action, FilePath, Channel, DigitalMode)
                {
                    IsEnabled = IsEnabled
                };

            return result;
        }
    }

    #endregion

    #region Alarm action types

    public enum AlarmAction
    {
        None = 0,
        Beep = 1,
        PlaySound = 2,
        Stop = 3,
        Restart = 4,
        RunExe = 5,
        SaveCurrent = 6,
        SaveAll = 7,
        DigitalOut = 8,
    }

    #endregion
}
