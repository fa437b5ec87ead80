/// <summary>
/// A trigger part bound to input channels; the bindings are the channel numbers it listens to.
/// </summary>
internal interface ISourceBindable
{
    int[] SourceBindings { get; set; }

    bool IsBoundToSources { get; }

    void BindToSources();

    void UnbindFromSources();
}
