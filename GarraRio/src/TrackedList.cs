using System.Collections.ObjectModel;

/// <summary>
/// A list that tells its listeners of each change.
/// </summary>
internal class TrackedList<T> : ObservableCollection<T>
{
}
