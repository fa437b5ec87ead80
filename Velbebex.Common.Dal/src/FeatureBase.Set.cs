/*
 * Setting a feature runs in order: the value is validated and returned in its checked form, stored
 * through DoConfigure, and then, if anything changed, the dependant features run. Only the
 * categories changed by this call drive the dependants, and these are then merged into the
 * caller's running total. Handlers for later dependants are kept in a list that is created on
 * first subscription.
 */
using System;
using System.Collections.Generic;

public abstract partial class FeatureBase<T0>
{
    private CoreDependantFeaturesHandler DependantFeatures;
    private PendingDependants _pendingDependantFeatures;

    protected abstract bool DoConfigure(IDeviceModel deviceModel, T0 newValue, ref ChangeCategories changedCategories);

    protected abstract void DoReconfigure(IDeviceModel deviceModel, ref ChangeCategories changedCategories);

    /// <summary>
    /// Validates the value, stores it through the rule and runs the dependants of what changed.
    /// Read-only features and refused values return false.
    /// </summary>
    public bool Set(IDeviceModel deviceModel, T0 newValue, ref ChangeCategories changedCategories)
    {
        T0 checkedValue;
        if (_readOnly || !DoValidate(deviceModel, newValue, out checkedValue))
        {
            return false;
        }
        // A fresh local starts at None so the check below reacts to this call's changes only, not
        // to categories the caller gathered earlier.
        ChangeCategories changed = ChangeCategories.None;
        bool configured = DoConfigure(deviceModel, checkedValue, ref changed);
        if (changed != ChangeCategories.None)
        {
            CheckCallDependantFeatures(deviceModel, ref changed);
        }
        // Merged even when DoConfigure returned false; a caller holding category A whose call
        // changed B ends with A|B.
        changedCategories |= changed;
        return configured;
    }

    public void Reconfigure(IDeviceModel deviceModel, ref ChangeCategories changedCategories)
    {
        DoReconfigure(deviceModel, ref changedCategories);
    }

    /// <summary>
    /// Dependants that run after the direct ones.
    /// </summary>
    public event CoreDependantFeaturesHandler CoreDependantFeaturesLater
    {
        add
        {
            // Created on first add, so removing before any add does nothing.
            if ((object)_pendingDependantFeatures == null)
            {
                _pendingDependantFeatures = new PendingDependants();
            }
            _pendingDependantFeatures.Handlers.Add(value);
        }
        remove
        {
            if ((object)_pendingDependantFeatures != null)
            {
                _pendingDependantFeatures.Handlers.Remove(value);
            }
        }
    }

    private void DoCallDependantFeaturesLater(IDeviceModel deviceModel, ref ChangeCategories categories)
    {
        if ((object)_pendingDependantFeatures != null)
        {
            // Loops over a copied array, so a handler that subscribes or unsubscribes does not
            // change the list mid-loop; categories passes by ref, so each handler sees what
            // earlier ones added.
            foreach (CoreDependantFeaturesHandler handler in _pendingDependantFeatures.GetHandlers())
            {
                handler(deviceModel, ref categories);
            }
        }
    }

    private sealed class PendingDependants
    {
        public readonly List<CoreDependantFeaturesHandler> Handlers = new List<CoreDependantFeaturesHandler>();

        public Delegate[] GetHandlers()
        {
            return Handlers.ToArray();
        }
    }
}
