/*
 * Holds the state of one alarm source: its type, a triggered flag, a label, its own copies of
 * action settings, and the stream numbers already marked for it.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using Velbebex.GarraRio.Alarms;

internal class AlarmSource : IDisposable
{
    #region members

    private readonly AlarmSourceType m_type;
    private bool m_triggered;
    private readonly List<AlarmRegistry.AlarmActionSetting> m_actions;
    private readonly List<uint> m_ranges;
    private string m_alarmName;

    #endregion

    #region ctor

    public AlarmSource(AlarmSourceType type)
    {
        m_type = type;
        m_ranges = new List<uint>();
        m_actions = new List<AlarmRegistry.AlarmActionSetting>();
    }

    #endregion

    #region accessors

    public bool IsTriggered
    {
        get { return m_triggered; }
        set { m_triggered = value; }
    }

    public string Label
    {
        get { return m_alarmName; }
        set { m_alarmName = value; }
    }

    public IEnumerable<AlarmRegistry.AlarmActionSetting> Actions
    {
        get { return m_actions; }
        // The list is replaced with clones, so later edits to the caller's setting objects do not
        // reach this source.
        set
        {
            m_actions.Clear();
            foreach (AlarmRegistry.AlarmActionSetting ai in value)
            {
                m_actions.Add(ai.Clone());
            }
        }
    }

    public AlarmSourceType AlarmSourceType
    {
        get { return m_type; }
    }

    #endregion

    #region methods

    /// <summary>
    /// Records each stream number once: 5 then 5 gives true then false. The search runs through
    /// every marked number.
    /// </summary>
    public bool TryMarkKey(uint streamNum)
    {
        if (m_ranges.Contains(streamNum))
        {
            return false;
        }

        m_ranges.Add(streamNum);

        return true;
    }


    /// <summary>
    /// Only the actions are cleared; marked stream numbers and the triggered flag stay.
    /// </summary>
    public void Dispose()
    {
        m_actions.Clear();
    }

    #endregion
}
