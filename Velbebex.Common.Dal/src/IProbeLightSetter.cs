/// <summary>
/// Internal write side for the probe light's enable flag.
/// </summary>
internal interface IProbeLightSetter
{
    bool SetProbeLightEnabled(bool enabled);
}
