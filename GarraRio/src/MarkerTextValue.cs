/*
 * Collects the text of formatted markers, counting the values formatted and flagging a marker
 * marked inactive.
 */
using System.Globalization;

class MarkerTextValue : IMarkerFormatter{
    private string text;
    private int updateCount;
    private bool inactive;

    public void Format(IPrecisionFormatter markerAdornment){
        text = markerAdornment.FormatBestPrecision();
        // Only real values count; SetInactive leaves the count unchanged.
        updateCount++;
        inactive = false;
    }

    public void SetInactive(){
        // Uses the current culture's decimal separator, for example "--.--" or "--,--".
        text = "--" + NumberFormatInfo.CurrentInfo.NumberDecimalSeparator + "--";
        inactive = true;
    }
    public bool IsMarkerOutOfDimRange() {
        return inactive;
    }

    public override string ToString(){
        return text;
    }
    public int GetUpdateCount() {
        return updateCount;
    }
}
