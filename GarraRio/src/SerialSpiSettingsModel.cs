using System;
using System.Collections.Generic;
using Velbebex.GarraRio.SerialDecoding;

#region SerialSpiSettingsModel
/// <summary>
/// SerialSpiSettingsModel
/// </summary>
internal partial class SerialSpiSettingsModel
{
    #region Variables

    private readonly SerialSpiPresenter m_smartView;
    private SerialSPISamplingEdge m_samplingEdge;
    private readonly ChannelSettings m_samplingEdgeMap;
    private SerialSPISamplingEdge m_oldSamplingEdge;
    private SerialSPIChipSelActiveEdge m_chipSelActiveEdge;
    private readonly ChannelSettings m_chipSelectEdgeMap;
    private SerialSPIChipSelActiveEdge m_oldChipSelActiveEdge;
    private int m_wordLength;
    private int m_oldWordLength;
    private SerialBitOrdering m_bitOrdering;
    private readonly ChannelSettings m_bitOrderMap;
    private SerialBitOrdering m_oldBitOrdering;

    #endregion

    #region Properties

    /// <summary>
    /// Gets the decoder settings.
    /// </summary>
    /// <value>The model.</value>
    public SpiDecoderSettings Model
    {
        get { return m_model; }
    }

    /// <summary>
    /// Gets the advanced settings dialog.
    /// </summary>
    public SpiSettingsDialog Dialog
    {
        get { return m_controller; }
    }

    /// <summary>
    /// Gets the sampling edge.
    /// </summary>
    public SerialSPISamplingEdge SamplingEdge
    {
        get { return m_samplingEdge; }
    }

    /// <summary>
    /// Gets a value indicating whether the owner has the enabled flag set.
    /// </summary>
    /// <value>bool value</value>
    public bool IsEnabled
    {
        get { return m_smartView.EnabledFlag; }
    }

    /// <summary>
    /// Gets the chip select active edge.
    /// </summary>
    public SerialSPIChipSelActiveEdge ChipSelectEdge
    {
        get { return m_chipSelActiveEdge; }
    }

    /// <summary>
    /// Gets the word length.
    /// </summary>
    public int WordLength
    {
        get { return m_wordLength; }
    }

    /// <summary>
    /// Gets the bit order.
    /// </summary>
    public SerialBitOrdering BitOrder
    {
        get { return m_bitOrdering; }
    }

    /// <summary>
    /// Gets the display map of the sampling edges.
    /// </summary>
    public ChannelSettings SamplingEdgeMap
    {
        get { return m_samplingEdgeMap; }
    }

    /// <summary>
    /// Gets the display map of the chip select edges.
    /// </summary>
    public ChannelSettings ChipSelectEdgeMap
    {
        get { return m_chipSelectEdgeMap; }
    }

    /// <summary>
    /// Gets the display map of the bit orders.
    /// </summary>
    public ChannelSettings BitOrderMap
    {
        get { return m_bitOrderMap; }
    }

    /// <summary>
    /// Gets the word sizes that can be chosen.
    /// </summary>
    public List<int> WordSizeOptions
    {
        get { return m_model.GetWordSizeOptions(); }
    }

    /// <summary>
    /// Gets a value indicating whether all settings hold a valid value.
    /// </summary>
    public bool IsValid
    {
        get
        {
            // A value of -1 is the marker the parse helpers return for an empty selection, and any
            // word length of zero or below is rejected. Either one makes the settings invalid.
            if (m_bitOrdering == (SerialBitOrdering)(-1) || m_wordLength <= 0 ||
                m_samplingEdge == (SerialSPISamplingEdge)(-1) ||
                m_chipSelActiveEdge == (SerialSPIChipSelActiveEdge)(-1))
            {
                return false;
            }
            return true;
        }
    }

    #endregion

    #region Constructors & Destructor

    /// <summary>
    /// Initializes a new instance of the SerialSpiSettingsModel class.
    /// </summary>
    /// <param name="settings">The decoder settings.</param>
    /// <param name="parentsmartView">The owning presenter.</param>
    public SerialSpiSettingsModel(SpiDecoderSettings settings, SerialSpiPresenter parentsmartView)
    {
        m_samplingEdgeMap = ChannelSettings.Create(typeof(SerialSPISamplingEdge));
        m_chipSelectEdgeMap = ChannelSettings.Create(typeof(SerialSPIChipSelActiveEdge));
        m_bitOrderMap = ChannelSettings.Create(typeof(SerialBitOrdering));
        m_smartView = parentsmartView;
        m_model = settings;
        m_controller = new SpiSettingsDialog(this);
        m_samplingEdge = m_model.EdgeClock;
        m_chipSelActiveEdge = m_model.ActiveEdge;
        m_wordLength = m_model.NumBits;
        m_bitOrdering = m_model.BitOrder;
    }

    #endregion

    #region Methods

    /// <summary>
    /// Reloads the values from the settings.
    /// </summary>
    public void ReloadFromSettings()
    {
        m_samplingEdge = m_model.EdgeClock;
        m_chipSelActiveEdge = m_model.ActiveEdge;
        m_wordLength = m_model.NumBits;
        m_bitOrdering = m_model.BitOrder;
    }

    /// <summary>
    /// Set settings.
    /// </summary>
    public void SaveToSettings()
    {
        m_model.EdgeClock = m_samplingEdge;
        m_model.ActiveEdge = m_chipSelActiveEdge;
        m_model.NumBits = m_wordLength;
        m_model.BitOrder = m_bitOrdering;
    }

    /// <summary>
    /// Refreshes the values from the settings.
    /// </summary>
    public void RefreshFromSettings()
    {
        m_samplingEdge = m_model.EdgeClock;
        m_chipSelActiveEdge = m_model.ActiveEdge;
        m_wordLength = m_model.NumBits;
        m_bitOrdering = m_model.BitOrder;
    }

    /// <summary>
    /// Save old settings.
    /// </summary>
    public void BackupState()
    {
        // This snapshot is what RestoreState returns to, so it must be taken before the dialog
        // edits begin.
        m_oldSamplingEdge = m_samplingEdge;
        m_oldChipSelActiveEdge = m_chipSelActiveEdge;
        m_oldWordLength = m_wordLength;
        m_oldBitOrdering = m_bitOrdering;
    }

    /// <summary>
    /// Revert settings.
    /// </summary>
    public void RestoreState()
    {
        m_samplingEdge = m_oldSamplingEdge;
        m_chipSelActiveEdge = m_oldChipSelActiveEdge;
        m_wordLength = m_oldWordLength;
        m_bitOrdering = m_oldBitOrdering;
    }

    /// <summary>
    /// Loads the default settings.
    /// </summary>
    public void LoadSettings()
    {
        this.LoadDefaults();
    }

    /// <summary>
    /// Sets the sampling edge from the selected item.
    /// </summary>
    /// <param name="item">The selected item.</param>
    public void SetSamplingEdge(object item)
    {
        // A null item becomes an empty string, which the parser maps to the -1 marker.
        string text = string.Empty;
        if (item != null)
        {
            text = item.ToString();
        }

        SerialSPISamplingEdge samplingEdge = this.ParseSamplingEdge(text);
        m_samplingEdge = samplingEdge;
    }

    /// <summary>
    /// Sets the chip select active edge from the selected item.
    /// </summary>
    /// <param name="item">The selected item.</param>
    public void SetChipSelectEdge(object item)
    {
        string text = string.Empty;
        if (item != null)
        {
            text = item.ToString();
        }

        SerialSPIChipSelActiveEdge chipSelActiveEdge = ParseChipSelectEdge(text);
        m_chipSelActiveEdge = chipSelActiveEdge;
    }

    /// <summary>
    /// Sets the word length from the selected item.
    /// </summary>
    /// <param name="item">The selected item.</param>
    public void SetWordLength(object item)
    {
        string text = string.Empty;
        if (item != null)
        {
            text = item.ToString();
        }

        int wordLength = ParseWordLength(text);
        // int.MaxValue is the parse failure marker. It is turned into -1 so that IsValid reports
        // the word length as invalid.
        if (wordLength != int.MaxValue)
        {
            m_wordLength = wordLength;
            return;
        }
        m_wordLength = -1;
    }

    /// <summary>
    /// Sets the bit order from the selected item.
    /// </summary>
    /// <param name="item">The selected item.</param>
    public void SetBitOrder(object item)
    {
        string text = string.Empty;
        if (item != null)
        {
            text = item.ToString();
        }

        SerialBitOrdering bitOrdering = ParseBitOrder(text);
        m_bitOrdering = bitOrdering;
    }

    /// <summary>
    /// Releases the dialog and the settings.
    /// </summary>
    public void ReleaseResources()
    {
        if (m_controller != null)
        {
            m_controller.Dispose();
            m_controller = null;
        }
        // The model is cleared after the dialog is disposed. Any later call that uses the settings
        // will fail.
        m_model = null;
    }

    private void LoadDefaults()
    {
        m_samplingEdge = m_model.GetDefaultSamplingEdge();
        m_chipSelActiveEdge = m_model.GetDefaultChipSelectEdge();
        m_wordLength = m_model.GetDefaultBitsPerWord();
        m_bitOrdering = m_model.GetDefaultBitOrder();
    }

    private SerialSPISamplingEdge ParseSamplingEdge(string text)
    {
        if (!string.IsNullOrEmpty(text))
        {
            return (SerialSPISamplingEdge)m_samplingEdgeMap.GetEnumValue(text);
        }
        // The -1 marker is tested by IsValid.
        return (SerialSPISamplingEdge)(-1);
    }

    private SerialSPIChipSelActiveEdge ParseChipSelectEdge(string text)
    {
        if (!string.IsNullOrEmpty(text))
        {
            return (SerialSPIChipSelActiveEdge)m_chipSelectEdgeMap.GetEnumValue(text);
        }
        return (SerialSPIChipSelActiveEdge)(-1);
    }

    private static int ParseWordLength(string text)
    {
        try
        {
            if (!string.IsNullOrEmpty(text))
            {
                // Convert.ToInt32 can throw format or overflow exceptions, and each one is caught
                // below and mapped to int.MaxValue.
                return Convert.ToInt32(text);
            }
            return int.MaxValue;
        }
        catch (ArgumentException)
        {
            return int.MaxValue;
        }
        catch (FormatException)
        {
            return int.MaxValue;
        }
        catch (OverflowException)
        {
            return int.MaxValue;
        }
    }

    private SerialBitOrdering ParseBitOrder(string text)
    {
        if (!string.IsNullOrEmpty(text))
        {
            return (SerialBitOrdering)m_bitOrderMap.GetEnumValue(text);
        }
        return (SerialBitOrdering)(-1);
    }

    private void RefreshDialog()
    {
        if (m_controller != null)
        {
            m_controller.RefreshView();
        }
    }

    #endregion
}
#endregion
