/// <summary>
/// Controller that also exposes a settable Enabled flag.
/// </summary>
internal interface IEnableable : IController
{
	bool Enabled { get; set; }
}
