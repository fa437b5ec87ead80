/*
 * Binds to one trigger source and manages its threshold direction, limiting it to what that source
 * supports. A source without state direction support is offered only Rising and Falling, while a
 * source with it is offered every direction value. SetDirection snaps a requested direction onto
 * that offer before writing it to the source's trigger properties. The source index is kept in
 * range on attach and on rebinding, and an out-of-range value falls back to source 0.
 */
using System;
using System.Collections.Generic;

using Velbebex.Common.Dal;

internal partial class StateDirectionAdapter : DeviceComponent, ISourceBindable
{
    private bool isStateDirectionAware;
    private bool secondaryFlag;
    private int threshCondition;
    private bool isAttached;
    private bool isBound;

    int[] ISourceBindable.SourceBindings
    {
        get
        {
            return new int[] { threshCondition };
        }
        set
        {
            if (isAttached)
            {
                // An out-of-range index is replaced by 0 rather than rejected, so an invalid
                // request can move the binding to source 0.
                int newSource = ValidateSource(value[0]);
                if (threshCondition != newSource)
                {
                    bool wasBound = isBound;
                    ((ISourceBindable)this).UnbindFromSources();
                    threshCondition = newSource;
                    // Rebinding happens only when the adapter was bound before the change.
                    if (wasBound)
                    {
                        ((ISourceBindable)this).BindToSources();
                        return;
                    }
                }
            }
            else
            {
                // While detached, the raw index is stored; AttachToDeviceModel validates it later.
                threshCondition = value[0];
            }
        }
    }

    bool ISourceBindable.IsBoundToSources
    {
        get
        {
            return isBound;
        }
    }

    public bool GetIsStateDirectionAware()
    {
        return isStateDirectionAware;
    }

    public bool GetSecondaryFlag()
    {
        return secondaryFlag;
    }

    /// <summary>
    /// Generates an enumeration of valid condition buttons for the current source.
    /// Will enumerate all things if it supports state trigger.
    /// </summary>
    public IEnumerable<TriggerThresholdDirection> AvailableDirections
    {
        // The property is evaluated lazily, so SupportsStateDirections is asked again on every
        // enumeration and reflects the current source.
        get
        {
            if (!owner.TriggerConfig.SupportsStateDirections(threshCondition))
            {
                yield return TriggerThresholdDirection.Rising;
                yield return TriggerThresholdDirection.Falling;
            }
            else
            {
                foreach (object a in Enum.GetValues(typeof(TriggerThresholdDirection)))
                {
                    yield return (TriggerThresholdDirection)a;
                }
            }
        }
    }

    public TriggerThresholdDirection GetDirection()
    {
        return owner.TriggerConfig.GetTriggerProperties(threshCondition).ThresholdDirection;
    }

    /// <summary>
    /// For example, Enter is not offered on a source without state directions, so Rising, the first
    /// offered value, is written instead.
    /// </summary>
    public void SetDirection(TriggerThresholdDirection direction)
    {
        TriggerThresholdDirection snapped = BestAvailableDirection(direction);
        owner.TriggerConfig.GetTriggerProperties(threshCondition).ThresholdDirection = snapped;
    }

    private static bool IsRisingOrFalling(TriggerThresholdDirection direction)
    {
        return direction == TriggerThresholdDirection.RisingOrFalling;
    }

    /// <summary>
    /// Forces edge-only when the source has no state directions; otherwise the caller's value is
    /// kept.
    /// </summary>
    private bool ResolveEdgeOnly(bool edgeOnly)
    {
        bool result = edgeOnly;
        if (!owner.TriggerConfig.SupportsStateDirections(threshCondition))
        {
            result = true;
        }
        return result;
    }

    /// <summary>
    /// Any index below 0 or at or above NumSources becomes 0; with 4 sources, both 4 and -1 become
    /// 0.
    /// </summary>
    private int ValidateSource(int from)
    {
        int result = from;
        if (from < 0 || from >= owner.TriggerConfig.NumSources)
        {
            result = 0;
        }
        return result;
    }

    /// <summary>
    /// Updates the direction of the current source if it needs changing.
    /// </summary>
    /// <returns>
    /// A boolean indicator as to whether a change was effected.
    /// </returns>
    bool ChangeDirectionIfMust()
    {
        // Snaps the current direction through SetDirection and reads it back; a difference means
        // the old direction was not among those offered after ConfigureDirections.
        ConfigureDirections(isStateDirectionAware);
        TriggerThresholdDirection direction = GetDirection();
        SetDirection(direction);
        return direction != GetDirection();
    }

    /// <summary>
    /// Picks most suitable available hardware trigger direction for given
    /// stateDir.
    /// </summary>
    TriggerThresholdDirection BestAvailableDirection(TriggerThresholdDirection desiredState)
    {
        // This starting value is returned only if AvailableDirections yields nothing.
        TriggerThresholdDirection useState = (isStateDirectionAware ? TriggerThresholdDirection.Rising : TriggerThresholdDirection.Enter);
        bool gotit = false;
        foreach (TriggerThresholdDirection furtherState in AvailableDirections)
        {
            // The first offered direction becomes the fallback, and it is replaced if the desired
            // direction appears later in the enumeration.
            if (!gotit)
            {
                useState = furtherState;
                gotit = true;
            }
            if (furtherState == desiredState)
            {
                useState = desiredState;
                break;
            }
        }
        return useState;
    }

    /// <summary>
    /// Does nothing while the owner is disconnected. The stored index is validated before binding,
    /// since it may have been set while detached.
    /// </summary>
    public void AttachToDeviceModel()
    {
        if (owner.IsConnected)
        {
            isAttached = true;
            threshCondition = ValidateSource(threshCondition);
            ((ISourceBindable)this).BindToSources();
        }
    }

    /// <summary>
    /// Detaching is skipped while disconnected, so the adapter then stays attached and bound.
    /// </summary>
    public void DetachFromDeviceModel()
    {
        if (isAttached && owner.IsConnected)
        {
            ((ISourceBindable)this).UnbindFromSources();
            isAttached = false;
        }
    }

    public bool IsAttached
    {
        get
        {
            return isAttached;
        }
    }
}
