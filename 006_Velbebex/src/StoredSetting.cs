using System;

internal partial class StoredSetting<T> {
    private readonly string key;
    private readonly string section;
    private readonly T defaultValue;

    public T Value {
        get {
            try {
                // The default is passed to the store in its stored form, so a missing entry yields
                // the default; an entry that cannot be converted also falls back to it.
                return this.CastTo(SettingsStore.Instance.GetValue(this.section, this.key, this.ToStoredValue(this.defaultValue)));
            } catch (InvalidCastException) { } catch(FormatException) {}

            return defaultValue;
        }
    }

    /// <summary>
    /// Removing the entry makes later reads return the default.
    /// </summary>
    public void Reset() {
        this.Remove();
    }

    private void Remove() {
        SettingsStore.Instance.Remove(this.section, this.key);
    }
}
