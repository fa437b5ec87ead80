/// <summary>
/// Base of the presenters and controllers whose part of the window can be shown or hidden.
/// </summary>
internal abstract class VisibilityPresenterBase
{
	protected abstract void DoSetVisibility(bool visibility);

	protected abstract bool Visible { get; }

	public bool Visibility
	{
		get { return Visible; }
		set { DoSetVisibility(value); }
	}
}
