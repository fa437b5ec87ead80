internal partial class DropoutTrigger : DeviceComponent, ISourceBindable {
    private readonly bool isReadOnly;

    private bool isAttached;

    private bool isBoundToSources;

    private bool isRefreshing;

    private int dropoutTime;

    private int sourceChannel;

    private DropoutTrigger.DropoutDirection dropoutDirection;

    internal enum DropoutDirection {
        Either = 0,
    }

    public DropoutTrigger.DropoutDirection GetDropout() {
        return this.dropoutDirection;
    }

    public void SetDropout(DropoutTrigger.DropoutDirection direction) {
        this.ApplyDropout(direction, false);
    }

    /// <summary>
    /// Notifies only on a real change or when forced; Refresh forces it so that an unchanged
    /// direction is published again.
    /// </summary>
    private void ApplyDropout(DropoutTrigger.DropoutDirection direction, bool force) {
        if (this.dropoutDirection != direction || force) {
            this.dropoutDirection = direction;
            this.NotifyChanged();
        }
    }

    /// <summary>
    /// Returns the channel when it is among the dropout sources for the current direction,
    /// otherwise -1; the loop stops at the first match.
    /// </summary>
    private int ValidateSource(int channel) {
        int result = -1;
        foreach (int candidate in TriggerController.GetDropoutSources(this.deviceModel, this.GetDropout())) {
            if (channel == candidate) {
                result = channel;
                break;
            }
        }

        return result;
    }

    private void Refresh() {
        // The isRefreshing flag stops a nested call from re-entering, and SuspendNotify and
        // ResumeNotify bracket the forced update on the device model.
        if (!this.isRefreshing) {
            this.isRefreshing = true;
            this.deviceModel.SuspendNotify();
            this.ApplyDropout(this.dropoutDirection, true);
            this.deviceModel.ResumeNotify();
            this.isRefreshing = false;
        }
    }

    public bool IsAttached {
        get {
            return this.isAttached;
        }
    }

    int[] ISourceBindable.SourceBindings {
        get {
            // Builds a new one-element array on each read, so changing the returned array does not
            // change sourceChannel.
            return new int[] {
                        this.sourceChannel};
        }

        set {
            if (this.isAttached) {
                // Only value[0] is read, so the array needs at least one element. While attached
                // the channel is validated, and a channel that is invalid or the same as the
                // current one is ignored.
                int channel = this.ValidateSource(value[0]);
                if ((channel > -1) && this.sourceChannel != channel) {
                    // The trigger unbinds before the channel changes and rebinds only if it was
                    // bound before, so a trigger that was unbound stays unbound.
                    bool wasBound = this.isBoundToSources;
                    ((ISourceBindable)this).UnbindFromSources();
                    this.sourceChannel = channel;
                    if (wasBound) {
                        ((ISourceBindable)this).BindToSources();
                    }
                }
            }
            else {
                // While detached the channel is stored without validation.
                this.sourceChannel = value[0];
            }
        }
    }

    bool ISourceBindable.IsBoundToSources {
        get {
            return this.isBoundToSources;
        }
    }
}
