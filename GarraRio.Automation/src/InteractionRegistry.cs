/*
 * Keeps the process-wide map from dotted route names to IInteraction objects and resolves action
 * routes against it. A route is split at its longest registered prefix, and the rest goes to that
 * interaction's Do overload. For output requests with no match or no remainder, the answer is a
 * plain-text listing instead. Entries are added or replaced by route and removed by prefix.
 */
using System;
using System.Collections.Generic;
using System.Text;

internal class InteractionRegistry
{
    #region Singleton Stuff

    static readonly InteractionRegistry instance = new InteractionRegistry();

    static InteractionRegistry()
    {
    }

    InteractionRegistry()
    {
        interactions = new SortedDictionary<string, IInteraction>();
    }

    public static InteractionRegistry Instance
    {
        get
        {
            return instance;
        }
    }

    #endregion

    // A list of all the interactions that can happen that are of a type covered by the automation.
    private readonly SortedDictionary<string, IInteraction> interactions;


    internal void Register(IInteraction s, string route)
    {
        // Assigning through the indexer means an existing route is replaced instead of throwing.
        interactions[route] = s;
    }

    public IEnumerable<IInteraction> GetInterfaceBasedServices
    {
        get
        {
            return this.interactions.Values;
        }
    }

    public IInteraction Find(string serviceName)
    {
        IInteraction ret;
        if (!this.interactions.TryGetValue(serviceName, out ret))
        {
            return null;
        }
        return ret;
    }

    /// <summary>
    /// Tries the whole path first, then shorter prefixes cut at each '.' from the right. With only
    /// 'Main.Save' registered, 'Main.Save.Click' (len 15) fails, LastIndexOf gives 9, 'Main.Save'
    /// matches, and serviceMethod becomes 'Click'. A full-path match leaves serviceMethod empty,
    /// and no match returns null.
    /// </summary>
    internal IInteraction FindWithRemainder(string path, out string serviceMethod)
    {
        IInteraction ret;
        var len = path.Length;
        do
        {
            string str = path.Substring(0, len);
            ret = Find(str);
            if (ret != null)
            {
                break;
            }

            // Searches back from index len - 1 over the first len characters, so each pass drops
            // the last segment. A result of -1 (no dot) or 0 (leading dot) ends the loop.
            len = path.LastIndexOf('.', len - 1, len);
        }
        while (len > 0);
        // After a full-path match len equals path.Length, so the remainder is empty rather than
        // out of range.
        serviceMethod = len + 1 >= path.Length ? string.Empty : path.Substring(len + 1);

        return ret;
    }

    public bool PerformAction(string route)
    {
        string subRoute;
        var service = this.FindWithRemainder(route, out subRoute);
        if (service == null)
        {
            return false;
        }

        return service.Do(subRoute);
    }

    public bool PerformActionWithInput(string route, string input)
    {
        string subRoute;
        var service = this.FindWithRemainder(route, out subRoute);
        if (service == null)
        {
            return false;
        }

        return service.Do(subRoute, input);
    }

    public bool PerformActionWithOutput(string route, out string output)
    {
        string subRoute;
        var service = this.FindWithRemainder(route, out subRoute);
        // A missing interaction or an empty remainder turns the request into a listing for the
        // whole route instead of an action.
        if (service == null || string.IsNullOrEmpty(subRoute))
        {
            return GetTextRepresentation(route, out output);
        }

        return service.Do(subRoute, out output);
    }

    public void RemoveByPrefix(string serviceFullName)
    {
        // Code is v complicated because dictionary doesnt let us iterate and remove, so we cache the keys to remove
        var keysToToRemove = new List<String>();
        foreach (string str in this.interactions.Keys)
        {
            // This is a plain character prefix, so 'Main' also removes keys such as 'MainMenu',
            // not only 'Main.' children.
            if (str.StartsWith(serviceFullName))
            {
                keysToToRemove.Add(str);
            }
        }
        
        foreach (string key in keysToToRemove)
        {
            this.interactions.Remove(key);
        }
    }

    private bool GetTextRepresentation(string serviceTail, out string output)
    {
        var builder = new StringBuilder();
        bool anyOutput = false;
        // An empty tail lists only interactions whose Actions, Inputs and Outputs are all
        // non-empty.
        if (string.IsNullOrEmpty(serviceTail))
        {
            builder.AppendLine("Interactions");
            foreach (IInteraction interaction in this.interactions.Values)
            {
                if (interaction.Actions != null && interaction.Actions.Count > 0 &&
                    interaction.Inputs != null && interaction.Inputs.Count > 0 &&
                    interaction.Outputs != null && interaction.Outputs.Count > 0)
                {
                    builder.AppendLine("\t" + interaction.Id);
                    anyOutput = true;
                }
            }
        }
        else if (this.interactions.ContainsKey(serviceTail))
        {
            // A registered tail lists its three collections. Any other tail gives empty text and
            // false.
            anyOutput |= GetCollectionText(builder, serviceTail, this.interactions[serviceTail].Actions, "Actions");
            anyOutput |= GetCollectionText(builder, serviceTail, this.interactions[serviceTail].Inputs, "Inputs");
            anyOutput |= GetCollectionText(builder, serviceTail, this.interactions[serviceTail].Outputs, "Outputs");
        }

        output = builder.ToString();
        return anyOutput;
    }

    private static bool GetCollectionText(StringBuilder builder, string actionName, ICollection<string> collection, string collectionName)
    {
        var anyOutput = false;
        if (collection != null && collection.Count > 0)
        {
            builder.AppendLine(collectionName);
            foreach (var item in collection)
            {
                // Each line is the name followed by '.item', e.g. '\tMain.Save' plus 'Click' gives
                // '\tMain.Save.Click'. An empty item prints the name alone.
                builder.Append("\t" + actionName);
                if (!string.IsNullOrEmpty(item))
                {
                    builder.Append(".");
                }

                builder.AppendLine(item);
                anyOutput = true;
            }
        }

        return anyOutput;
    }
}
