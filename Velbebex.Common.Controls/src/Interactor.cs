/*
 * Keeps three string-keyed handler maps: actions that take nothing, inputs that take a string, and
 * outputs that return a string. Each Do overload first checks through UiInvoker whether it is off
 * the UI thread, and if so re-enters itself there. On the UI thread it looks the name up and runs
 * the handler. The Add methods fill the maps, and registering a name again replaces its handler.
 */
using System.Collections.Generic;
using System.Diagnostics;
using System.ComponentModel.Design;

public class Interactor : IInteraction {
    private readonly string id;
    private readonly Dictionary<string, ChangeHandler> actions;
    private readonly Dictionary<string, ChangeHandler2<string>> inputs;
    private readonly Dictionary<string, ResultDelegate<string>> outputs;

    public Interactor(string id) {
        this.id = id;
        actions = new Dictionary<string, ChangeHandler>();
        inputs = new Dictionary<string, ChangeHandler2<string>>();
        outputs = new Dictionary<string, ResultDelegate<string>>();
    }

    public ICollection<string> Actions {
        get {
            return actions.Keys;
        }
    }

    public ICollection<string> Inputs {
        get {
            return inputs.Keys;
        }
    }

    public ICollection<string> Outputs {
        get {
            return outputs.Keys;
        }
    }

    public string Id {
        get {
            return id;
        }
    }

    public bool Do(string action) {
        ChangeHandler method;

        if (UiInvoker.IsInvokeRequired()) {
            // On the UI thread IsInvokeRequired is false, so the recursive call falls through to
            // the lookup below.
            return (bool)UiInvoker.InvokeOnUiThread(new ResultDelegate<bool>(() => Do(action)), null);
        }
        // An unknown name returns false and logs nothing; only successful calls are traced, as
        // id.action.
        if (actions.TryGetValue(action, out method)) {
            method();
            TraceLogger.Log(TraceLevel.Info, string.Format("{0}.{1}", id, action), "Interaction");
            return true;
        }
        return false;
    }

    public bool Do(string action, string input) {
        ChangeHandler2<string> method;

        if (UiInvoker.IsInvokeRequired()) {
            return (bool)UiInvoker.InvokeOnUiThread(new ResultDelegate<bool>(() => Do(action, input)), null);
        }
        // Only names registered with AddInput match here. With id main, action zoom and input 2,
        // the trace reads main.zoom=2.
        if (inputs.TryGetValue(action, out method)) {
            method(input);
            TraceLogger.Log(TraceLevel.Info, string.Format("{0}.{1}={2}", id, action, input), "Interaction");
            return true;
        }
        return false;
    }

    public bool Do(string action, out string output) {
        if (UiInvoker.IsInvokeRequired()) {
            // A lambda cannot capture an out parameter, so this local carries the value back from
            // the UI thread.
            string outp = bool.FalseString;
            var result = (bool) UiInvoker.InvokeOnUiThread(new ResultDelegate<bool>(() => Do(action, out outp)), null);
            output = outp;
            return result;
        } else {
            ResultDelegate<string> method;
            if (outputs.TryGetValue(action, out method)) {
                // Unlike the other two overloads, output calls are not traced.
                output = method();
                return true;
            }
            output = null;
            return false;
        }
    }

    public void AddAction(string action, ChangeHandler method) {
        // Indexer assignment overwrites an existing entry instead of throwing as Add would.
        actions[action] = method;
    }

    public void AddInput(string input, ChangeHandler2<string> method) {
        inputs[input] = method;
    }

    public void AddOutput(string output, ResultDelegate<string> method) {
        outputs[output] = method;
    }
}
