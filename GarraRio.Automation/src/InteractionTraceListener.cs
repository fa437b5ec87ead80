/*
 * Turns trace writes that have category 'Interaction' into callbacks. It strips the text up to the
 * first ':', filters the result through ShouldReport and passes it with the current time to the
 * notifier. The last reported interaction is kept for that filter.
 */
using System;
using System.Diagnostics;

using GarraRio;

internal class InteractionTraceListener : System.Diagnostics.TraceListener
{
    #region Private Fields

    private string previousInteraction = string.Empty;
    private readonly IteractionDelegate notifier;
    #endregion

    #region Constructors
    /// <summary>
    /// Adds myself to the Listeners list.
    /// </summary>
    public InteractionTraceListener(IteractionDelegate t)
    {
        notifier = t;
        Trace.Listeners.Add(this);
        Trace.AutoFlush = true;
    }
    #endregion

    #region Public Methods

    public override void Write(string message)
    {
        // Do nothing
    }

    public override void WriteLine(string message)
    {
        // Do nothing
    }

    public override void Write(string message, string category)
    {
        WriteLine(message, category);
    }


    public override void WriteLine(string message, string category)
    {
        // Without a ':' IndexOf gives -1 and the whole message is kept. From 'Info: Main.Save' the
        // result keeps the leading space, ' Main.Save'.
        string interaction = message.Substring(message.IndexOf(':') + 1);
        if (category == "Interaction" && ShouldReport(interaction, previousInteraction))
        {
            this.previousInteraction = interaction;
            if (notifier != null)
            {
                notifier(interaction, DateTime.Now);
            }
        }
    }
    #endregion

    /// <summary>
    /// A '.Click' interaction is dropped only while the last reported one contains '.IO='. Dropped
    /// clicks do not update that value, so later clicks stay suppressed until another interaction
    /// is reported. The empty initial value lets the first click through.
    /// </summary>
    public static bool ShouldReport(string interaction, string previousInteraction)
    {
        // Never report unregistered interactions
        if (interaction.Contains("Unregistered"))
        {
            return false;
        }

        // To avoid logging a click followed immediately by a selection changed interaction, dont register
        // the selection changed while it is happening (the changed event that occurs in update comboboxsources) BUT ONLY when the interaction is actually a
        // selection changed (.Click) and is not in the update comboboxsources (the .IO part) as after this event ends a selection changed event may occur
        // which we dont want to log here.
        return !interaction.EndsWith(".Click") || !previousInteraction.Contains(".IO=");
    }
}
