using System;

using System.Collections.Generic;
using System.ComponentModel;
using System.Collections;

using System.Security.Permissions;

/// <summary>
/// The filtering BindingList
/// </summary>
internal class FilterableBindingList<T> : BindingList<T>, IBindingListView, IBindingList, IList, ICollection, IEnumerable, IPacketBindingList
{
    /// <summary>
    /// Returns true if the list supports sorting
    /// </summary>
    protected override bool SupportsSortingCore
    {
        get { return true; }
    }

    /// <summary>
    /// Returns true if the list supports searching
    /// </summary>
    protected override bool SupportsSearchingCore
    {
        get { return true; }
    }

    /// <summary>
    /// Returns true if the list is already sorted
    /// </summary>
    protected override bool IsSortedCore
    {
        get { return sorted; }
    }

    /// <summary>
    /// Returns true if the list supports advanced sorting.  Required IBindingListView
    /// </summary>
    bool IBindingListView.SupportsAdvancedSorting
    {
        get { return true; }
    }

    /// <summary>
    /// Returns true if the IBindingListView supports filtering.  Returns true here.
    /// </summary>
    bool IBindingListView.SupportsFiltering
    {
        get { return true; }
    }

    /// <summary>
    /// Gets the direction of the sort
    /// </summary>
    protected override ListSortDirection SortDirectionCore
    {
        get { return sortDirection; }
    }

    /// <summary>
    /// The property in found which the list is sorted on
    /// </summary>
    protected override PropertyDescriptor SortPropertyCore
    {
        get { return sortProperty; }
    }

    /// <summary>
    /// Returns ListSortDescriptionCollection containing all the sort property by which 
    /// the list is sorted.
    /// </summary>
    ListSortDescriptionCollection IBindingListView.SortDescriptions
    {
        get { return listSortDescription; }
    }

    /// <summary>
    /// The direction in which the list is sorted
    /// </summary>
    public ListSortDirection SortDirection
    {
        get { return sortDirection; }
    }

    /// <summary>
    /// The property on which the list is sorted
    /// </summary>
    public PropertyDescriptor SortProperty
    {
        get { return sortProperty; }
    }

    /// <summary>
    /// Gets or sets the filter for the Ibinding.  Not implemented
    /// </summary>
    string IBindingListView.Filter
    {
        get { return null; }
        set { }
    }
    bool IBindingList.AllowNew
    {
        // AllowNew and AllowRemove both follow the same readOnly flag.
        get { return AllowNewValues(); }
    }

    bool IBindingList.AllowRemove
    {
        get { return AllowNewValues(); }
    }

    private bool AllowNewValues()
    {
        if (readOnly)
        {
            return false;
        }

        return true;
    }

    #region Variables

    /// <summary>
    /// Sets if the list should raise ListChanges events.
    /// </summary>
    public bool RaiseListChanged
    {
        set { RaiseListChangedEvents = value; }
    }

    private bool readOnly;

    private bool sorted;

    private ListSortDescriptionCollection listSortDescription;

    private PropertyDescriptor sortProperty;

    private ListSortDirection sortDirection;

    private Object _lockObject;

    #endregion

    /// <summary>
    /// Constructor
    /// </summary>
    public FilterableBindingList()
    {
        listSortDescription = new ListSortDescriptionCollection();
        _lockObject = new Object();
    }

    #region Methods

    /// <summary>
    /// Adding packets to the latest instance of the list.
    /// </summary>
    public void AddPackets(IBindingList newList)
    {
        // Replaces the whole content. A null list returns before Clear, so the current items are
        // kept.
        lock (_lockObject)
        {
            if (newList == null)
            {
                return;
            }
            this.Clear();
            foreach (T item in newList)
            {
                // Adding through Items bypasses the BindingList insert hooks, so no ItemAdded
                // event is raised per item.
                this.Items.Add(item);
            }
        }
    }

    /// <summary>
    /// Add all items from appendList to the list.  Will not remove any items.
    /// </summary>
    public void AppendPackets(IBindingList appendList)
    {
        // lock the object
        lock (_lockObject)
        {
            // A null list is a no-op; duplicates of items already present are not checked.
            if (appendList == null)
            {
                return;
            }

            foreach (T item in appendList)
            {
                this.Items.Add(item);
            }
        }
    }

    public void ResetBindingMessage()
    {
        this.ResetBindings();
    }

    /// <summary>
    /// Events fired on trigger the array will be updated with this function.
    /// </summary>
    public void ApplyTrigger(int triggeredIndex)
    {
        // clear all the records before the index
        lock (_lockObject)
        {
            // Removes the first triggeredIndex items one at a time from the front; a value larger
            // than Count throws ArgumentOutOfRangeException.
            for (int i = 0; i < triggeredIndex; i++)
            {
                this.Items.RemoveAt(0);
            }
        }
    }

    /// <summary>
    /// Applys a filter based upon the given values.  The results can then be accessed by 
    /// useing the enumberable items in the binding list.
    /// Values are stored as *string* objects which contain strings.  This incorporates
    /// any list which can be cast to string to be used for the search.  
    /// A modifier char for " " and | "," is not incoporated in the this the filter
    /// </summary>
    public void ApplyFilter(string propertyName,string[] values)
    {
        // lock the mutex object
        lock (_lockObject)
        {
            // Holds the indices that pass, in list order and without duplicates, so the rebuilt
            // list keeps its original order.
            ArrayList indexList = new ArrayList();

            for (int i = 0; i < this.Count; i++)
            {
                // Items that are not PacketRecord never match, so a filter always drops them.
                PacketRecord properties = this.Items[i] as PacketRecord;
                if (properties == null)
                {
                    continue;
                }

                string propertyContent = properties.GetPropertyContentBasedOnDataProperty(propertyName);

                if (string.IsNullOrEmpty(propertyContent))
                {
                    continue;
                }

                // checkto see if the property content contains any of the actual values
                foreach (string val in values)
                {

                    // if the propertyContent is inside the any of the values
                    if (propertyContent.ToLower().StartsWith(val.ToLower()) && !indexList.Contains(i))
                    {
                        indexList.Add(i);
                        continue;
                    }
                }
            }

            // ToArray never returns null, so an empty match list empties the whole list.
            int[] indexArray = (int[])indexList.ToArray(typeof(int));

            // make sure the results are not null and there is an index[] returned
            if (indexArray == null)
            {
                return;
            }

            // The snapshot is needed because Clear below discards the items that the indices refer
            // to.
            List<T> tempItems = new List<T>(this);

            this.Clear();
            // fill in the items
            for (long index = 0; index < indexArray.LongLength; index++)
            {
                this.Items.Add(tempItems[(int)indexArray[index]]);
            }
        }
    }

    /// <summary>
    /// This will handle a single or multiple selections with filtering
    /// </summary>
    public void ApplyFilter(Dictionary<string, DictionaryEntry> filters)
    {
        lock (_lockObject)
        {
            IDictionary<string, string[]> logicANDFilters = new Dictionary<string, string[]>();
            IDictionary<string, string[]> logicORFilters = new Dictionary<string, string[]>();
            IDictionary<string, string[]> listFilter = new Dictionary<string, string[]>();

            // loop through all to see which one is an AND, OR or list based filter
            foreach (KeyValuePair<string, DictionaryEntry> item in filters)
            {
                DictionaryEntry de = item.Value;
                
                // A missing or empty operator counts as AND. Any other text goes only into
                // listFilter, which takes part in the index filters but in neither logic group.
                string op = de.Key as string;
                string[] val = item.Value.Value as string[];

                if (string.IsNullOrEmpty(op))
                {
                    logicANDFilters.Add(item.Key, val);
                }
                else if (op == "AND")
                {
                    logicANDFilters.Add(item.Key, val);
                }
                else if (op == "OR")
                {
                    logicORFilters.Add(item.Key, val);
                }

                // Every filter is added here whatever its operator, so listFilter always holds all
                // keys.
                listFilter.Add(item.Key, val);
            }

            // if it is purely an OR list; with no filters at all the list is left as it is
            int[] indexArray = null;

            // With no AND filters at all, an item is kept if any key matches any value.
            if (listFilter.Count > 0 && logicANDFilters.Count <= 0)
            {
                indexArray = IndexListFilter(listFilter);
            }
            else if (listFilter.Count > 0 && logicORFilters.Count <= 0)
            {

                // With no OR filters, all keys in listFilter, including ones with other operators,
                // must each match at least once.
                indexArray = IndexANDFilter(listFilter);
            }
            else if (listFilter.Count > 0) // means the filter was OR concatinated
            {
                // the filtered indices arrayList
                ArrayList filterList = new ArrayList();
                ArrayList finalFilterList = new ArrayList();

                // first loop through the whole list without logic operations to flag out the indices
                // which has at least one match
                for (int index = 0; index < this.Count; index++)
                {
                    PacketRecord properties = this.Items[index] as PacketRecord;
                    if (properties == null)
                    {
                        continue;
                    }

                    foreach (KeyValuePair<string, string[]> item in listFilter)
                    {
                        string propertyContent = properties.GetPropertyContentBasedOnDataProperty(item.Key);

                        if (string.IsNullOrEmpty(propertyContent))
                        {
                            continue;
                        }

                        // checkto see if the property content contains any of the actual values
                        foreach (string val in item.Value)
                        {

                            // if the propertyContent is inside the any of the values
                            if (propertyContent.ToLower().StartsWith(val.ToLower()) &&
                                !filterList.Contains(index))
                            {
                                filterList.Add(index);
                                continue;
                            }
                        }
                    }
                }

                // second loop - based on what we have in the filter list
                for (int j = 0; j < filterList.Count; j++)
                {
                    int runIndex = (int)filterList[j];

                    PacketRecord properties = this.Items[runIndex] as PacketRecord;
                    if (properties == null)
                    {
                        continue;
                    }

                    // this will be the index count to determine whether AND criteria are met
                    int count = 0;

                    // apply AND filtering first
                    foreach (KeyValuePair<string, string[]> item in logicANDFilters)
                    {
                        string propertyContent = properties.GetPropertyContentBasedOnDataProperty(item.Key);

                        if (string.IsNullOrEmpty(propertyContent))
                        {
                            continue;
                        }

                        // checkto see if the property content contains any of the actual values
                        foreach (string val in item.Value)
                        {

                            // if the propertyContent is inside the any of the values
                            if (propertyContent.ToLower().StartsWith(val.ToLower()))
                            {
                                // Each key adds at most one, however many of its values match.
                                count++;
                                break;
                            }
                        }
                    }

                    // if the search count is equal to AND list count.  Determine whether it should
                    // be added to the list
                    if (count == logicANDFilters.Count)
                    {
                        if (!finalFilterList.Contains(runIndex))
                        {
                            finalFilterList.Add(runIndex);
                        }
                    }
                    else // now check whether the items are in the OR items
                    {
                        foreach (KeyValuePair<string, string[]> item in logicORFilters)
                        {
                            string propertyContent = properties.GetPropertyContentBasedOnDataProperty(item.Key);

                            if (string.IsNullOrEmpty(propertyContent))
                            {
                                continue;
                            }

                            // checkto see if the property content contains any of the actual values
                            foreach (string val in item.Value)
                            {

                                // if the propertyContent is inside the any of the values
                                if (propertyContent.ToLower().StartsWith(val.ToLower()) &&
                                    !finalFilterList.Contains(runIndex))
                                {
                                    finalFilterList.Add(runIndex);
                                }
                            }
                        }
                    }
                }
                indexArray = (int[])finalFilterList.ToArray(typeof(int));
            }

            if (indexArray == null)
            {
                return;
            }

            // fill the items
            List<T> tempItems = new List<T>(this);

            this.Clear();
            // fill in the items
            for (long index = 0; index < indexArray.LongLength; index++)
            {
                this.Items.Add(tempItems[(int)indexArray[index]]);
            }

        }
    }

    protected override void ApplySortCore(PropertyDescriptor prop, ListSortDirection direction)
    {
        // lock the object
        lock (_lockObject)
        {
            // Stored before sorting so SortPropertyCore and SortDirectionCore report the new sort
            // even if the sort itself is skipped.
            this.sortProperty = prop;
            this.sortDirection = direction;

            PropertyComparer<T> comparer = new PropertyComparer<T>(prop, direction);
            this.ApplySortCore(comparer);

        }
    }

    void IBindingListView.ApplySort(ListSortDescriptionCollection sorts)
    {
        lock (_lockObject)
        {
            // store the variables
            this.listSortDescription = sorts;
            // apply a comparer
            PropertyComparer<T> comparer = new PropertyComparer<T>(sorts);
            this.ApplySortCore(comparer);
        }
    }

    /// <summary>
    /// Resets only the flags; the current item order is not restored.
    /// </summary>
    protected override void RemoveSortCore()
    {
        this.listSortDescription = null;
        this.sorted = false;
        this.sortProperty = null;
        this.sortDirection = ListSortDirection.Ascending;
    }

    #region FilterVariables

    /// <summary>
    /// Updates the filter.
    /// Always recommended to call when there is any adjustment to the filter variables.
    /// </summary>
    protected virtual void UpdateFilter()
    {

    }

    void IBindingListView.RemoveFilter()
    {

    }
    #endregion

    private int[] IndexListFilter(IDictionary<string, string[]> filters)
    {
        // the filtered indices arrayList
        lock (_lockObject)
        {
            ArrayList filterList = new ArrayList();

            for (int index = 0; index < this.Count; index++)
            {
                PacketRecord properties = this.Items[index] as PacketRecord;
                if (properties == null)
                {
                    continue;
                }

                foreach (KeyValuePair<string, string[]> item in filters)
                {
                    string propertyContent = properties.GetPropertyContentBasedOnDataProperty(item.Key);

                    if (string.IsNullOrEmpty(propertyContent))
                    {
                        continue;
                    }

                    // checkto see if the property content contains any of the actual values
                    foreach (string val in item.Value)
                    {

                        // if the propertyContent is inside the any of the values
                        if (propertyContent.ToLower().StartsWith(val.ToLower()) &&
                            !filterList.Contains(index))
                        {
                            filterList.Add(index);
                        }
                    }
                }
            }

            return (int[])filterList.ToArray(typeof(int));
        }
    }

    private int[] IndexANDFilter(IDictionary<string, string[]> filters)
    {
        // the filtered indices arrayList
        lock (_lockObject)
        {
            ArrayList filterList = new ArrayList();

            for (int index = 0; index < this.Count; index++)
            {
                PacketRecord properties = this.Items[index] as PacketRecord;
                if (properties == null)
                {
                    continue;
                }

                // this will be the index count to determine whether AND criteria are met
                int count = 0;

                foreach (KeyValuePair<string, string[]> item in filters)
                {
                    string propertyContent = properties.GetPropertyContentBasedOnDataProperty(item.Key);

                    if (string.IsNullOrEmpty(propertyContent))
                    {
                        continue;
                    }

                    // checkto see if the property content contains any of the actual values
                    foreach (string val in item.Value)
                    {

                        // if the propertyContent is inside the any of the values
                        if (propertyContent.ToLower().StartsWith(val.ToLower()))
                        {
                            count++;
                            break;
                        }
                    }
                }
                // if the search count is equal to AND list count
                if (count == filters.Count && !filterList.Contains(index))
                {
                    filterList.Add(index);
                }
            }

            return (int[])filterList.ToArray(typeof(int));
        }
    }

    private void ApplySortCore(PropertyComparer<T> sort)
    {
        lock (_lockObject)
        {
            // The sort is only applied when Items is the backing List<T>. For any other collection
            // it returns and sorted stays unchanged.
            List<T> listRef = this.Items as List<T>;
            if (listRef == null)
            {
                return;
            }
            listRef.Sort(sort);
            this.sorted = true;
            this.ResetBindings();
        }
    }
    #endregion
}
