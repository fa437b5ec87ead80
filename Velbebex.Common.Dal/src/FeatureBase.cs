using System;
using System.Runtime.CompilerServices;

/// <summary>
/// Represents a feature that has counterpart on a device and client side
/// </summary>
public abstract partial class FeatureBase<T0> : IFeature2<T0>, IFeature
{
    private readonly FeatureId _id;
    private readonly bool _readOnly;
    private System.Collections.Generic.List<CoreDependantFeaturesHandler> _suspendedOperations;

    /// <summary>
    /// Delegate for any event which dependent features should be processed
    /// </summary>
    public event CoreDependantFeaturesHandler CoreDependantFeatures
    {
        // Synchronized accessors lock the instance while the delegate is combined.
        [MethodImpl(MethodImplOptions.Synchronized)]
        add { DependantFeatures += value; }
        [MethodImpl(MethodImplOptions.Synchronized)]
        remove { DependantFeatures -= value; }
    }

    /// <summary>
    /// Check whether to do the validation part of Set before transmitting data to the scope
    /// </summary>
    /// <param name="deviceModel">DeviceModel to update</param>
    /// <param name="newValue">The value to be validated for use</param>
    /// <param name="checkedValue">The new checked value</param>
    /// <returns></returns>
    protected abstract bool DoValidate(IDeviceModel deviceModel, T0 newValue, out T0 checkedValue);

    public abstract bool CanQuery(IDeviceModel deviceModel);

    /// <summary>
    /// Constructor (protected because only derived classes should be able to create feature objects)
    /// </summary>
    /// <param name="id">Feature ID</param>
    /// <param name="isReadonly">Readonly or hardcoded</param>
    protected FeatureBase(FeatureId id, bool isReadonly)
    {
        this._id = id;
        this._readOnly = isReadonly;
    }

    /// <summary>
    /// Gets the feature id. This is the reference to specify when setting or getting
    /// a feature.
    /// </summary>
    /// <value>
    /// Feature ID
    /// </value>
    public FeatureId Id
    {
        get { return this._id; }
    }

    /// <summary>
    /// Gets a value indicating whether this feature is readonly or configurable.
    /// </summary>
    /// <value><c>true</c> if readonly; otherwise, <c>false</c>.</value>
    public bool Readonly
    {
        get { return _readOnly; }
    }

    public System.Collections.Generic.List<CoreDependantFeaturesHandler> SuspendedOperations
    {
        get { return this._suspendedOperations; }
        set { this._suspendedOperations = value; }
    }

    private void DoCallDependantFeatures(IDeviceModel deviceModel, ref ChangeCategories categories)
    {
        if (this.DependantFeatures != null)
        {
            this.DependantFeatures(deviceModel, ref categories);
        }
    }

    /// <summary>
    /// Suspended operations that are called now, either directly or through the pending list, are
    /// removed first so they do not run a second time on resume.
    /// </summary>
    private void CheckCallDependantFeatures(IDeviceModel deviceModel, ref ChangeCategories categories)
    {
        if (this._suspendedOperations != null)
        {
            // Remove all pending operations which will be called now anyway,
            // to stop operations occurring twice (and causing errors)
            if (this.DependantFeatures != null && this._suspendedOperations != null)
            {
                Delegate[] calledDelegates = this.DependantFeatures.GetInvocationList();
                foreach (Delegate calledDelegate in calledDelegates)
                {
                    _suspendedOperations.Remove((CoreDependantFeaturesHandler)calledDelegate);
                }
            }
            if ((object)this._pendingDependantFeatures != null)
            {
                Delegate[] pendingDelegates = this._pendingDependantFeatures.GetHandlers();
                foreach (Delegate pendingDelegate in pendingDelegates)
                {
                    _suspendedOperations.Remove((CoreDependantFeaturesHandler)pendingDelegate);
                }
            }
        }

        this.DoCallDependantFeatures(deviceModel, ref categories);
        this.DoCallDependantFeaturesLater(deviceModel, ref categories);
    }
}
