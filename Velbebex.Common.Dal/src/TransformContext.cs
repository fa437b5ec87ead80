/// <summary>
/// Groups the model from before a transform with a source and a destination CapabilitySet; all
/// three are set once by the constructor and only read through getters.
/// </summary>
public class TransformContext
{
    private IDeviceModel _preTransformModel;
    private readonly CapabilitySet _sourceMap;
    private readonly CapabilitySet _destinationMap;

    /// <summary>
    /// Stores the references as passed, without null checks.
    /// </summary>
    public TransformContext(IDeviceModel preTransformModel,
        CapabilitySet sourceMap, CapabilitySet destinationMap)
    {
        _preTransformModel = preTransformModel;
        _sourceMap = sourceMap;
        _destinationMap = destinationMap;
    }
    #region Properties

    public IDeviceModel PreTransformModel
    {
        get { return _preTransformModel; }
    }

    public CapabilitySet SourceMap
    {
        get { return _sourceMap; }
    }

    public CapabilitySet DestinationMap
    {
        get { return _destinationMap; }
    }

    #endregion
}
