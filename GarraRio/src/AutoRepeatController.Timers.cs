partial class AutoRepeatController
{
    /// <summary>
    /// Progress shows half a second after work starts; a reset of the pool stops the repeat and,
    /// unless suppressed, starts it again after the repeat delay.
    /// </summary>
    public AutoRepeatController(DataPool pool, IProgressDisplay target)
    {
        this.pool = pool;
        this.target = target;
        startDelayTimer.Interval = 500;
        repeatDelayTimer.Interval = 500;
        repeatTimer.Interval = 250;
        startDelayTimer.Elapsed += OnStartDelayElapsed;
        repeatDelayTimer.Elapsed += OnRepeatDelayElapsed;
        repeatTimer.Elapsed += OnRepeatElapsed;
        pool.AddResetHandler(OnPress);
    }
}
