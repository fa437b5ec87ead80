using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Media;
using System.Threading;
using System.Windows.Forms;
using Velbebex.Common.Dal.Settings;
using Velbebex.GarraRio.Alarms;

/// <summary>
/// Runs the actions of a triggered alarm source; the saves are queued per stream number and written
/// on a pool thread by CheckForSaves.
/// </summary>
internal partial class AlarmRegistry
{
    private MethodInvoker RefreshApp
    {
        get { return DoRefreshApp; }
    }

    private readonly Dictionary<AlarmSourceType, AlarmDevice> m_devices = new Dictionary<AlarmSourceType, AlarmDevice>();

    /// <summary>
    /// A page of the alarms dialog for each source type, kept with its actions between dialogs.
    /// </summary>
    public IDictionary<AlarmSourceType, AlarmDevice> Devices
    {
        get
        {
            foreach (AlarmSourceType type in System.Enum.GetValues(typeof(AlarmSourceType)))
            {
                if (!m_devices.ContainsKey(type))
                {
                    m_devices[type] = new AlarmDevice(GetOrCreateSource(type));
                }
            }
            return m_devices;
        }
    }

    /// <summary>
    /// True while any source has an enabled action.
    /// </summary>
    public bool IsEnabled()
    {
        foreach (AlarmSource source in m_alarmInfo)
        {
            foreach (AlarmActionSetting action in source.Actions)
            {
                if (action.IsEnabled)
                {
                    return true;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// Fires the source's actions once per stream number.
    /// </summary>
    public void Trigger(AlarmSource source, uint streamNum)
    {
        if (!source.TryMarkKey(streamNum))
        {
            return;
        }
        source.IsTriggered = true;
        m_triggered = true;
        bool queued = false;

        foreach (AlarmActionSetting action in new List<AlarmActionSetting>(source.Actions))
        {
            if (!action.IsEnabled)
            {
                continue;
            }
            switch (action.Action)
            {
                case AlarmAction.Beep:
                    SystemSounds.Beep.Play();
                    break;
                case AlarmAction.PlaySound:
                    new SoundPlayer(action.FilePath).Play();
                    break;
                case AlarmAction.Stop:
                    m_interfaceManager.q(false);
                    break;
                case AlarmAction.Restart:
                    m_interfaceManager.q(true);
                    break;
                case AlarmAction.RunExe:
                    ExecutablePathParser command = new ExecutablePathParser(SmartReplace(action.FilePath, source, false));
                    if (command.IsValid)
                    {
                        Process.Start(command.ExecutablePath, command.Arguments);
                    }
                    break;
                case AlarmAction.SaveCurrent:
                case AlarmAction.SaveAll:
                    lock (m_lock)
                    {
                        List<AlarmSource> pending;
                        if (!m_ranges.TryGetValue(streamNum, out pending))
                        {
                            pending = new List<AlarmSource>();
                            m_ranges[streamNum] = pending;
                        }
                        if (!pending.Contains(source))
                        {
                            pending.Add(source);
                        }
                        m_saveExists = true;
                    }
                    queued = true;
                    break;
                case AlarmAction.DigitalOut:
                    m_interfaceManager.Instance().DeviceModelAdapters.a().DigitalIoConfigs[action.Channel].OutputValue = action.DigitalMode ? 1 : 0;
                    break;
            }
        }

        if (queued && !m_hasTriggered)
        {
            m_hasTriggered = true;
            ThreadPool.QueueUserWorkItem(delegate(object state) { Trigger(state); m_hasTriggered = false; });
        }
    }

    /// <summary>
    /// Writes the save actions of the sources triggered by one capture: the file name's tokens are
    /// replaced, so each capture can go to its own file. With "New file" chosen (DigitalMode false)
    /// a file already there is kept and the capture goes to "name (2)", "name (3)" ...
    /// </summary>
    private void Save(List<AlarmSource> sources)
    {
        IDocumentWindow document = m_interfaceManager.Instance();
        foreach (AlarmSource source in sources)
        {
            foreach (AlarmActionSetting action in new List<AlarmActionSetting>(source.Actions))
            {
                if (!action.IsEnabled || (action.Action != AlarmAction.SaveCurrent && action.Action != AlarmAction.SaveAll))
                {
                    continue;
                }
                string file = SmartReplace(action.FilePath, source, true);
                string extension = Path.GetExtension(file);
                string stem = file.Substring(0, file.Length - extension.Length);
                for (int n = 2; !action.DigitalMode && File.Exists(file); n++)
                {
                    file = string.Format("{0} ({1}){2}", stem, n, extension);
                }
                SavePreference preference = action.Action == AlarmAction.SaveAll ? SavePreference.AllBuffers : SavePreference.CurrentBuffer;
                new FileSaver(null, m_interfaceManager, null, null).Save(file, FileTypeDetector.DetectFileType(file), preference, document.CircularBuffer.DisplayIndex);
            }
        }
    }
}
