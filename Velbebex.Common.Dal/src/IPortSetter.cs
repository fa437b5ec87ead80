/// <summary>
/// Internal write side for a port's enable flag.
/// </summary>
internal interface IPortSetter
{
    bool SetPortEnabled(bool enabled);
}
