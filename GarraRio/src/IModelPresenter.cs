/// <summary>
/// A presenter shown over whatever model the current window gives it; null clears it.
/// </summary>
internal interface IModelPresenter
{
    void SetModel(object model);
}
