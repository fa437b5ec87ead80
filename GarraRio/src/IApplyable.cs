/// <summary>
/// Exposes a settable flag saying whether an apply action is enabled.
/// </summary>
internal interface IApplyable
{
	bool ApplyEnabled { get; set; }
}
