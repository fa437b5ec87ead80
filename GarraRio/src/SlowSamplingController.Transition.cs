/// <summary>
/// The transition picked on the page (gwi) and the choices' labels in the collection-time unit of
/// the preferences (gwj): per division, or for the whole ten-division collection.
/// </summary>
internal partial class SlowSamplingController
{
    private int gwi;

    private string[] gwj
    {
        get
        {
            int[] values = this.slowSamplingManager.lui();
            string[] labels = new string[values.Length];
            for (int i = 0; i < values.Length; i++)
            {
                labels[i] = CollectionTimeUnitController.TimeUnitSetting.Value ? (values[i] / 100.0) + " s" : values[i] + " ms/div";
            }
            return labels;
        }
    }

    public void SetSlowSamplingTransition(int transition)
    {
        base.HasChanged = true;
        this.gwi = transition;
    }
}
