/*
 * Marshals delegates onto the UI thread through a single static ISynchronizeInvoke. It holds that
 * element only by a weak reference, so it does not keep the element alive. When no element is set
 * or it has been collected, every entry point returns null without calling the target. Each call
 * is wrapped in an InvokeState, whose Execute runs the target with DynamicInvoke and then drops
 * its references. A disposed element, or one that cannot invoke, also yields null from the begin
 * and invoke paths.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel;

public static class UiInvoker {
    private static WeakReference syncInvokerRef;

    public static ISynchronizeInvoke SyncInvoker {
        get {
            if (syncInvokerRef == null) {
                return null;
            }
            // Target reads null once the element has been collected, which callers see as no UI
            // thread.
            return (ISynchronizeInvoke) syncInvokerRef.Target;
        }
        set {
            syncInvokerRef = new WeakReference(value);
        }
    }

    public static bool IsInvokeRequired() {
        ISynchronizeInvoke guiElement = SyncInvoker;
        // Without a live element this is false, so callers run their work directly on the current
        // thread.
        return guiElement != null && guiElement.InvokeRequired;
    }

    public static IAsyncResult BeginOnUiThread(Delegate method, object[] args) {
        ISynchronizeInvoke guiElement = SyncInvoker;
        if (guiElement == null) {
            return null;
        }
        try {
            var invoker = new InvokeState(guiElement, method, args);
            return invoker.BeginCall();
        } catch (ObjectDisposedException) {
            return null;
        } catch (InvalidOperationException) {
            return null;
        }
    }

    public static object EndOnUiThread(IAsyncResult result) {
        ISynchronizeInvoke guiElement = SyncInvoker;
        if (guiElement == null) {
            return null;
        }
        try {
            // Returns whatever Execute returned, which is the target delegate's own return value.
            return guiElement.EndInvoke(result);
        } catch (ObjectDisposedException) {
            return null;
        }
    }

    public static object InvokeOnUiThread(Delegate method, object[] args) {
        ISynchronizeInvoke guiElement = SyncInvoker;
        if (guiElement == null) {
            return null;
        }
        try {
            var invoker = new InvokeState(guiElement, method, args);
            return invoker.InvokeCall();
        } catch (ObjectDisposedException) {
            return null;
        } catch (InvalidOperationException) {
            return null;
        }
    }

    public static object InvokeOnUiThread(Delegate method) {
        return InvokeOnUiThread(method, null);
    }

    private class InvokeState {
        private ISynchronizeInvoke guiElement;
        private Delegate targetMethod;
        private object[] args;

        public InvokeState(ISynchronizeInvoke guiElement, Delegate targetMethod, object[] args) {
            this.guiElement = guiElement;
            this.targetMethod = targetMethod;
            this.args = args;
        }

        public IAsyncResult BeginCall() {
            // No arguments are passed to BeginInvoke because Execute reads them from this state
            // object.
            return guiElement.BeginInvoke(new TargetCallback(this.Execute), null);
        }

        public object InvokeCall() {
            return guiElement.Invoke(new TargetCallback(this.Execute), null);
        }

        private object Execute() {
            Delegate method = targetMethod;
            object[] callArgs = args;

            // The fields are cleared before the call, so the state no longer references the target
            // or its arguments.
            targetMethod = null;
            args = null;

            return method.DynamicInvoke(callArgs);
        }

        /// <summary>
        /// A parameterless delegate returning object, matching Execute, so the result flows back
        /// through Invoke and EndInvoke.
        /// </summary>
        private delegate object TargetCallback();
    }
}
