/*
 * Records automation interactions as timed ScriptAction entries that ActionRunner can replay. It
 * derives from MarshalByRefObject, so RecordInteraction can be subscribed to the automation's
 * NewInteraction event across remoting. Each recorded entry is added on the UI thread of the given
 * control. A startTime of DateTime.MinValue means that nothing is being recorded.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Remoting;
using System.Windows.Forms;

internal class InteractionRecorder : MarshalByRefObject {
    private readonly IList<ScriptAction> commands;
    private readonly GarraRio.IAutomation automation;
    private readonly Control invokable;
    private DateTime startTime = DateTime.MinValue;

    public InteractionRecorder(IList<ScriptAction> actions, GarraRio.IAutomation automation, Control invokable) {
        this.commands = actions;
        this.automation = automation;
        this.invokable = invokable;
    }

    public bool IsRecording {
        get { return startTime != DateTime.MinValue; }
    }

    public void StartRecording() {
        if (!this.IsRecording) {
            this.startTime = DateTime.Now;
            try {
                // A remoting failure is ignored, so recording still counts as started even if the
                // subscription failed.
                this.automation.NewInteraction += RecordInteraction;
            } catch (RemotingException) {
            }
        }
    }

    public void RecordInteraction(String interaction, DateTime time) {
        if (this.IsRecording)
            invokable.BeginInvoke((MethodInvoker) delegate {
                if (!this.IsRecording)
                    return;
                if (this.commands.Count == 0) {
                    // The first entry resets the start to its own time, so it gets offset 0. For
                    // events at times T and T+2 s, the offsets are 0 and 2 s.
                    this.startTime = time;
                }
                this.commands.Add(new ScriptAction(interaction, time - this.startTime));
            });
    }

    public void StopRecording() {
        if (this.IsRecording) {
            this.startTime = DateTime.MinValue;
            try {
                this.automation.NewInteraction -= RecordInteraction;
            } catch (RemotingException) {
            }
        }
    }
}
