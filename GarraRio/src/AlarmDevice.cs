using System.Collections.Generic;

namespace Velbebex.Common.Dal.Settings
{
    /// <summary>
    /// One alarm source as a page of the alarms dialog: its actions and whether it is on. The source
    /// runs only the enabled actions of an enabled page.
    /// </summary>
    internal class AlarmDevice
    {
        private readonly AlarmSource source;
        private List<AlarmSettings.ActionItem> items = new List<AlarmSettings.ActionItem>();
        private bool enabled = true;

        public AlarmDevice(AlarmSource source)
        {
            this.source = source;
        }

        public bool Enabled
        {
            get { return enabled; }
            set { enabled = value; Apply(); }
        }

        public List<AlarmSettings.ActionItem> Actions
        {
            get { return new List<AlarmSettings.ActionItem>(items); }
        }

        public void PopulateAlarms(List<AlarmSettings.ActionItem> actions)
        {
            items = new List<AlarmSettings.ActionItem>(actions);
            Apply();
        }

        private void Apply()
        {
            List<AlarmRegistry.AlarmActionSetting> settings = new List<AlarmRegistry.AlarmActionSetting>();
            foreach (AlarmSettings.ActionItem item in items)
            {
                settings.Add(new AlarmRegistry.AlarmActionSetting(item.ActionType, item.Argument, item.DigitalOutPort, item.DigitalOutValue) { IsEnabled = enabled && item.Enabled });
            }
            source.Actions = settings;
        }
    }
}
