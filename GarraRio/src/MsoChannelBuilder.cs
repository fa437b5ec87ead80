/*
 * Turns the digital channels and channel groups of the current view into numbered columns, then
 * reads those columns back one sample row at a time. AddChannelColumns fills the sorted maps keyed
 * by column number with a scale, name, unit and data for each column. A channel's data is its bit
 * mask and a group's data is its combined per-sample values. FillRowValues walks the data map in
 * key order to write one row, so columns must be added before rows are filled.
 */
using System.Collections;
using System.Collections.Generic;
using Velbebex.GarraRio.MixedOscilloscope;

/// <summary>
/// Builds columns of values for the digital channels and channel groups
/// of a mixed signal scope.
/// </summary>
internal class MsoChannelBuilder
{
    #region Private members
    private readonly IDocumentWindow window;
    private string[][] rowText;
    private float[][] rowValues;
    private double[] rowTimes;
    private int firstColumn;
    private int columnCount;
    private List<int> groupColumns;
    private SortedList<int, float> columnScales;
    private SortedList<int, string> columnNames;
    private SortedList<int, string> columnUnits;
    private SortedList<int, object> columnData;
    private string hexFormat = "X4";
    #endregion

    public MsoChannelBuilder(IDocumentWindow window)
    {
        this.window = window;
    }

    /// <summary>
    /// Combines the bit masks of the enabled channels of a group into one
    /// value per sample.  The first enabled channel is the most significant bit.
    /// </summary>
    public static ushort[] CombineBitMasks(BitArray[] bitMasks, ToggleItem group)
    {
        int sampleCount = 0;
        if (bitMasks == null || group == null)
        {
            return null;
        }

        // The sample count comes from the first non-null mask, so every mask is read up to that
        // length; null inputs or no usable mask give null.
        foreach (BitArray mask in bitMasks)
        {
            if (mask != null)
            {
                sampleCount = mask.Length;
                break;
            }
        }

        if (sampleCount == 0)
        {
            return null;
        }

        // Counting the enabled channels first sets the weight of the first one: with three enabled
        // channels the weights are 4, 2 and 1, so a sample where only the first and third are high
        // combines to 5.
        int bit = 0;
        foreach (MsoChannel channel in group.Channels)
        {
            if (channel.IsEnabled)
            {
                bit++;
            }
        }

        ushort[] combined = new ushort[sampleCount];
        foreach (MsoChannel channel in group.Channels)
        {
            if (!channel.IsEnabled)
            {
                continue;
            }

            bit--;
            ushort weight = (ushort)(1 << bit);
            BitArray mask = bitMasks[channel.Source.Index];
            for (int i = 0; i < sampleCount; i++)
            {
                if (mask[i])
                {
                    combined[i] += weight;
                }
            }
        }
        return combined;
    }

    /// <summary>
    /// Adds a column for every digital channel and group of the current view.
    /// </summary>
    private void AddChannelColumns(IDictionary<int, AcquisitionResult> results)
    {
        MsoStore store = window.CurrentViewportChild.MSOStore;
        if (!store.IsEnabled())
        {
            return;
        }

        // Sixteen empty slots until a transform's result carries indexed sample data; each such
        // result replaces the whole array, so the last matching transform supplies the masks.
        BitArray[] bitMasks = new BitArray[16];
        ChannelTransform[] transforms = store.GetTransforms();
        foreach (ChannelTransform transform in transforms)
        {
            AcquisitionResult result;
            if (results.TryGetValue(transform.SourceIndex, out result) && result != null)
            {
                IndexedSampleData sampleData = result.Data as IndexedSampleData;
                if (sampleData != null)
                {
                    bitMasks = sampleData.GetBitArrays();
                }
            }
        }

        // Numbering starts at firstColumn and each store item takes the next column, with a group
        // followed by one column per enabled member: for firstColumn 2, a channel then a group
        // with two enabled members fill columns 2, 3, 4 and 5.
        int column = firstColumn - 1;
        hexFormat = MsoStore.GetHexFormat(store.Items, transforms.Length);
        foreach (object item in store.Items)
        {
            column++;
            if (item is MsoChannel)
            {
                MsoChannel channel = (MsoChannel)item;
                columnScales[column] = 1f;
                columnNames[column] = channel.Name;
                columnUnits[column] = string.Format("({0})", MSOGroupFormat.Binary.ToString());
                columnData[column] = bitMasks[channel.Source.Index];
            }
            else if (item is ToggleItem)
            {
                ToggleItem group = (ToggleItem)item;
                columnScales[column] = 1f;
                columnNames[column] = group.Name;
                columnUnits[column] = string.Format("({0})", store.GroupFormat.ToString());
                // The enabled count is the group's bit width, which FillRowValues uses to
                // sign-extend.
                int enabledCount = 0;
                foreach (MsoChannel member in group.Channels)
                {
                    if (member.IsEnabled)
                    {
                        enabledCount++;
                    }
                }
                columnData[column] = new DataGroup(CombineBitMasks(bitMasks, group), enabledCount);
                groupColumns.Add(column);

                foreach (MsoChannel channel in group.Channels)
                {
                    if (channel.IsEnabled)
                    {
                        column++;
                        columnScales[column] = 1f;
                        columnNames[column] = channel.Name;
                        columnUnits[column] = string.Format("({0})", MSOGroupFormat.Binary.ToString());
                        columnData[column] = bitMasks[channel.Source.Index];
                    }
                }
            }
        }
    }

    /// <summary>
    /// Fills the values of one sample row, starting at the given column.
    /// </summary>
    private void FillRowValues(int sampleIndex, int columnIndex)
    {
        // Returns without writing when there is no current viewport child or store.
        if (window.CurrentViewportChild == null || window.CurrentViewportChild.MSOStore == null)
        {
            return;
        }

        // SortedList enumerates in ascending column number, so values land in the order the
        // columns were numbered, starting at columnIndex.
        foreach (KeyValuePair<int, object> column in columnData)
        {
            if (column.Value is BitArray)
            {
                // A channel cell holds its column scale when the bit is set and 0 otherwise.
                rowValues[sampleIndex][columnIndex++] = ((BitArray)column.Value)[sampleIndex] ? columnScales[column.Key] : 0f;
            }
            else if (column.Value is DataGroup)
            {
                DataGroup group = (DataGroup)column.Value;
                ushort[] values = (ushort[])group.data;
                if (window.CurrentViewportChild.MSOStore.GroupFormat == MSOGroupFormat.Signed)
                {
                    // Sign-extend the value from the group's bit width
                    int mask = (1 << group.childCount) - 1;
                    // With three enabled members and a value of 6 (binary 110) the top bit is set,
                    // so sign is -1; mask is 7, ~7 & -1 keeps every bit above the third, and 6 OR
                    // that gives -2.
                    int sign = (values[sampleIndex] & 1 << group.childCount - 1) != 0 ? -1 : 0;
                    int signedValue = values[sampleIndex] | ~mask & sign;
                    rowValues[sampleIndex][columnIndex++] = signedValue;
                }
                else
                {
                    rowValues[sampleIndex][columnIndex++] = values[sampleIndex];
                }
            }
        }
    }
}
