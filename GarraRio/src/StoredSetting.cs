/*
 * Reads and writes one typed value in SettingsStore under a section and key, stored as an
 * invariant-culture string. Reads fall back to the default when the stored text cannot be
 * converted. Writes invoke the changed callback. Reset removes the key, so later reads return the
 * default.
 */
using System;
using System.Globalization;

internal partial class StoredSetting<T> {
    private readonly string key;
    private readonly string section;
    private readonly T defaultValue;
    private readonly ValueChangedHandler<T> changed;

    public StoredSetting(string key, string section, T defaultValue, ValueChangedHandler<T> changed) {
        this.key = key;
        this.section = section;
        this.defaultValue = defaultValue;
        this.changed = changed;
    }

    public T Value {
        get {
            try {
                // The default is passed to the store as an invariant string, so a missing key
                // reads as the default.
                return this.CastTo(SettingsStore.GetInstance().GetValue(this.section, this.key, this.ToStoredValue(this.defaultValue)));
            } catch (InvalidCastException) { } catch(FormatException) {}

            return defaultValue;
        }
        set {
            SettingsStore.GetInstance().SetValue(this.section, this.key, this.ToStoredValue(value));
            if (this.changed != null) {
                this.changed(value);
            }
        }
    }

    private string ToStoredValue(T value) {
        return Convert.ToString(value, CultureInfo.InvariantCulture);
    }

    private T CastTo(string stored) {
        if (typeof(T).IsEnum) {
            // For enums, a stored string must be a defined member name. A number or an unknown
            // name throws FormatException, and Value then returns the default.
            if (!Enum.IsDefined(typeof(T), stored)) {
                throw new FormatException(stored);
            }
            return (T)Enum.Parse(typeof(T), stored);
        }
        return (T)Convert.ChangeType(stored, typeof(T), CultureInfo.InvariantCulture);
    }

    public void Reset() {
        this.Remove();
    }

    private void Remove() {
        SettingsStore.GetInstance().Remove(this.section, this.key);
    }
}
