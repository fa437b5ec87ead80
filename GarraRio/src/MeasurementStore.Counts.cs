partial class MeasurementStore
{
    partial class ChannelStore
    {
        public ChannelStore(int size)
        {
            modifcation = new MeasurementModBase(size);
        }
    }

    /// <summary>
    /// Records a count under the key in the store of measurementIndex, creating that store.
    /// </summary>
    private void Add(int key, int measurementIndex, int count)
    {
        CreateNewPacketModStore(measurementIndex);
        GetMod(measurementIndex).Add(key, count, 0, count, count);
    }
}
