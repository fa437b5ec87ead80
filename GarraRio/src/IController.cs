/// <summary>
/// A presenter brought up to date from its model.
/// </summary>
internal interface IController
{
	void ModelUpdate();
}
