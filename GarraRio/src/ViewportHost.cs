/// <summary>
/// Creates Channel2 objects that share this host's transform registry, device model selector and
/// test store, and passes itself to each one. It keeps one current channel, which only changes when
/// SetCurrentChild is called. CreateChildModel only wraps a descriptor in a new ChannelTransform
/// and uses none of the stored dependencies.
/// </summary>
internal class ViewportHost
{
    private readonly DeviceModelSelector _modelAdapterFactory;
    private readonly ITransformRegistry _viewDataTransformFactory;
    private readonly TestDataStore _testRun;
    private Channel2 _currentChild;

    public ViewportHost(DeviceModelSelector modelProxy, ITransformRegistry viewDataTransformFactory, TestDataStore testStore)
    {
        _modelAdapterFactory = modelProxy;
        _viewDataTransformFactory = viewDataTransformFactory;
        _testRun = testStore;
    }

    public Channel2 CreateChild(ChannelSource source)
    {
        return new Channel2(source, _viewDataTransformFactory, _modelAdapterFactory, this, _testRun);
    }

    public ChannelTransform CreateChildModel(ChannelDescriptor descriptor)
    {
        return new ChannelTransform(descriptor);
    }

    public void SetCurrentChild(Channel2 child)
    {
        _currentChild = child;
    }

    public Channel2 CurrentChild
    {
        get { return _currentChild; }
    }
}
