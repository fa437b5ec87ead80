using System.Collections.Generic;

/// <summary>
/// Represents an Garrario Interaction and associated services that enable GarraRio to be tested out of process and by automated test suites.
/// An interaction describes a "high level activity" such as changing a channel setting, or setting an acquisition parameter etc.
/// </summary>
public interface IInteraction
{
    /// <summary>
    /// Returns the actions that can be applied to this service. This can be an empty collection if no actions are defined
    /// </summary>
    ICollection<string> Actions { get; }

    /// <summary>
    /// Returns a collection of valid input values (or a valid input type name in the case of a wide range of numerical values)
    /// that are valid for the service
    /// </summary>
    ICollection<string> Inputs { get; }

    /// <summary>
    /// Returns a collection of valid values that reflect the current state of the Interaction.
    /// </summary>
    ICollection<string> Outputs { get; }

    /// <summary>
    /// The service id (remoting path point)
    /// </summary>
    string Id { get; }

    /// <summary>
    /// Perform an action with no input value passed
    /// </summary>
    bool Do(string action);

    /// <summary>
    /// Perform an action with input gathered from the InputsCollection
    /// </summary>
    bool Do(string action, string input);

    /// <summary>
    /// Perform an action with a discrete output value
    /// </summary>
    bool Do(string action, out string output);
}
