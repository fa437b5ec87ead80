/// <summary>
/// The slow-sampling settings shared by all windows.
/// </summary>
partial class StateNotifier
{
    private readonly StoredSetting<int> gal;

    static StateNotifier()
    {
        Default = new StateNotifier();
    }

    private StateNotifier()
    {
        flagSetting = new StoredSetting<bool>("display", "slowsampling", true, delegate { OnChanged(); });
        gal = new StoredSetting<int>("transition", "slowsampling", 0, delegate { OnChanged(); });
    }
}
