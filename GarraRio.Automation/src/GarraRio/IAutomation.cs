/*
 * Remoting contract for AutomationServer: list interactions and their actions, inputs and outputs,
 * perform actions, and subscribe to interaction events.
 */
using System.Collections.Generic;

namespace GarraRio
{
    public interface IAutomation
    {
        ICollection<string> GetInteractions();
        ICollection<string> GetActions(string interactionName);
        ICollection<string> GetInputs(string interactionName);
        ICollection<string> GetOutputs(string interactionName);

        bool Do(string action);
        bool Do(string action, string input );
        bool Do(string action, out string output);

        event IteractionDelegate NewInteraction;
    }
}
