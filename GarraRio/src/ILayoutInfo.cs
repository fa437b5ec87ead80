/// <summary>
/// The grid's shape: rows and columns of viewports.
/// </summary>
internal interface ILayoutInfo
{
    int NumRows { get; }

    int NumColumns { get; }
}
