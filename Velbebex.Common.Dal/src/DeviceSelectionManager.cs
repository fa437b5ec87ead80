/*
 * Tracks the current device connection and drives device discovery through a SeriesManager.
 * EnumerateDevices builds an ordered, mostly de-duplicated list of device series and starts the
 * search with it. SelectDevice then either accepts a single found device or shows the enumeration
 * dialog, wraps the chosen handle in a DeviceConnection and makes it current. Replacing, closing
 * or disconnecting the current device releases its handle first, but only if it is open. Dispose
 * disposes the finder.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

using Velbebex.Common.Dal;

public partial class DeviceSelectionManager : IDisposable {

    public void CloseAll() {
        CloseLastDevice ();
    }

    DeviceConnection currentDevice;

    DeviceConnection primaryDevice;

    readonly SeriesManager finder;

    /// <summary>
    /// Compares series by enum name with the result negated, giving reverse order: DrDaq sorts
    /// before Demo.
    /// </summary>
    static Comparison<DeviceSeries> seriesComparer = 
        delegate( DeviceSeries first, DeviceSeries second ) {
        return -string.Compare( Enum.GetName(typeof(DeviceSeries), first) , Enum.GetName(typeof(DeviceSeries), second)  ) ;
    };

    public void EnumerateDevices(DeviceSeries series, DeviceIdentity directory, DeviceSeries[] prioritySeries, bool forceDemo) {
        List<DeviceSeries> listSeries = CreateFilteredDeviceSeriesList ( directory, series, prioritySeries, forceDemo ) ;

        finder.SetEnabledSeries ( listSeries ) ;
        finder.BeginSearch ( directory, series, listSeries ) ;
    }

    List<DeviceSeries> CreateFilteredDeviceSeriesList( DeviceIdentity directory, DeviceSeries series,
        IEnumerable<DeviceSeries> prioritySeries, bool forceDemo ) {
        List<DeviceSeries> listSeries = new List<DeviceSeries> ();
        // Order of the list: the directory's series first, then the requested series if the
        // factory enables it, then the reordered series, then the priority series. The last two
        // skip entries already present.
        if ( DeviceIdentity.IsDifferentDevice ( directory, null ) && directory.Series != DeviceSeries.None ) {
            listSeries.Add ( directory.Series ) ;
        }

        if ( series != DeviceSeries.None && DeviceRegistry.GetFactory ().EnabledSeries.Contains ( series ) ) {
            listSeries.Add ( series ) ;
        }

        List<DeviceSeries> orderedSeries = ReorderDeviceList();
        foreach ( DeviceSeries orderedSeries2 in orderedSeries ) {
            if ( !listSeries.Contains ( orderedSeries2 ) ) {
                listSeries.Add ( orderedSeries2 );
            }
        }

        // A null prioritySeries throws NullReferenceException here.
        foreach ( DeviceSeries prioritySeries2 in prioritySeries ) {
            if ( !listSeries.Contains ( prioritySeries2 ) ) {
                listSeries.Add ( prioritySeries2 );
            }
        }
        // Demo is appended last, and only when forced and the factory allows demo mode.
        if ( forceDemo && DeviceRegistry.GetFactory ().DemoModeAllowed ) {
            listSeries.Add ( DeviceSeries.Demo );
        }
        return listSeries;
    }

    public void SetActiveDevice( DeviceConnection device ) {
        this.currentDevice = device;
    }

    public bool CurrentDeviceExists {
        get {
            return ( ( this.currentDevice != null ) && this.currentDevice.IsOpened );
        }
    }

    public DeviceVariant CurrentDeviceModel {
        get {
            if ( this.Active != null ) {
                return this.Active.DeviceId.Variant;
            }
            return DeviceVariant.None;
        }
    }

    public void Disconnect() {
        this.CloseLastDevice ();
        this.currentDevice = null;
    }

    public void ClosePrevious() {
        if ( this.IsPrimaryDeviceOpen ) {
            this.primaryDevice.Handle.Release ();
        }
        this.primaryDevice = null;
    }

    public DeviceConnection Active {
        get { return this.currentDevice; }
    }

    void SetCurrentDevice( DeviceConnection localDevice ) {
        this.CloseLastDevice () ;

        this.currentDevice = localDevice;
    }

    void CloseLastDevice() {
        // The handle is released only when the connection is open, but the reference is cleared
        // either way.
        if ( this.CurrentDeviceExists ) {
            this.currentDevice.Handle.Release ();
        }
        this.currentDevice = null;
    }

    public bool HasPendingDevices {
        get {
            return finder.HasMultipleSeries || finder.HasSingleDevice;
        }
    }

    public DeviceConnection SelectDevice( IDeviceEnumerationDialog dialog, bool showDialog, bool forceDemo, List<DeviceSeries> seriesList ) {
        DeviceConnection local = null;
        if ( forceDemo ) {
            finder.StopSearch ();
            finder.RequestSeries ( DeviceSeries.Demo );
        }
        // Finding several series always forces the dialog.
        showDialog |= finder.HasMultipleSeries;

        // A single found device counts as accepted without a dialog. Otherwise the result stays
        // None unless the dialog is shown.
        DialogResult result = finder.HasSingleDevice ? DialogResult.OK : DialogResult.None;
        if ( finder.HasMultipleSeries || showDialog ) {
            result = dialog.ShowDeviceEnumerationDialog ( finder );
        }

        // On OK the current handle is wrapped and the search stopped. SetCurrentDevice releases
        // the previous device before storing the new one. null is returned when nothing is chosen.
        if ( result == DialogResult.OK ) {
            DeviceHandle2 device = finder.CurrentSeries;
            if ( device != null ) {
                local = new DeviceConnection ( device.Model ) ;
                local.Handle = device;
                this.finder.StopSearch ();
                this.SetCurrentDevice ( local );
            }
        }
        // The finder is reset whether or not a device was chosen.
        finder.Reset ();
        return local;
    }

    private bool IsPrimaryDeviceOpen {
        get {
            if ( this.primaryDevice != null ) {
                return this.primaryDevice.IsOpened;
            }
            return false;
        }
    }

    public SeriesManager Finder {
        get { return this.finder; }
    }

    public DeviceSelectionManager() {
        this.finder = new SeriesManager ();
    }

    public void Dispose()
    {
        finder.Dispose();
    }
}
