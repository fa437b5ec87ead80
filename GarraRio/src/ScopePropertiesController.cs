/*
 * Keeps an IResEnhanceView in step with the active document window. When the active window becomes
 * a different object, it drops its cached values, attaches to the new document and redraws the
 * properties. Work that touches the view is re-posted through UiInvoker when the call is not on
 * the UI thread, and the Invoke* wrappers re-enter the same method there. SetView must be called
 * first, because ShowView and ClearProperties use the view without a null check.
 */
using System;
using System.Windows.Forms;

internal partial class ScopePropertiesController : IDisposable
{
    #region Creation and Initialization Code

    private IResEnhanceView view;

    private int cachedCount;

    private int cachedIndex;

    private IDocumentWindow currentDocument;

    private bool disposed;

    [System.Runtime.CompilerServices.SpecialName]
    public void SetView(IResEnhanceView view)
    {
        this.view = view;
    }

    #endregion
    #region Private Procedures and Functions

    /// <summary>
    /// Reference comparison means only switching to a different document object clears the caches
    /// and reattaches: the active window itself, as the proxy a() stays one object for every window.
    /// </summary>
    private void CheckDocumentChanged()
    {
        ShowView();
        IDocumentWindow document = documentProvider.ActiveWindow;
        if (!ReferenceEquals(currentDocument, document))
        {
            // All caches are reset before AttachDocument and UpdateProperties run, so neither sees
            // values from the previous document.
            cachedSettings = null;
            cachedResult = null;
            cachedCount = 0;
            cachedIndex = 0;
            currentDocument = document;
            AttachDocument(document);
            UpdateProperties();
        }
    }

    private void UpdateProperties()
    {
        System.Windows.Forms.MethodInvoker invoker = null;
        // When UiInvoker.IsInvokeRequired() is true the work is re-posted through UiInvoker and this
        // call returns without touching the view.
        if (UiInvoker.IsInvokeRequired())
        {
            if (invoker == null)
            {
                invoker = new System.Windows.Forms.MethodInvoker(this.InvokeUpdateProperties);
            }
            UiInvoker.BeginOnUiThread(invoker, null);
            return;
        }
        // Without settings, without a document, or when the document reports IsNull, every field
        // is blanked instead.
        if (currentSettings == null || currentDocument == null || currentDocument.IsNull)
        {
            ClearProperties();
            return;
        }
        ShowSettings(currentSettings);
    }

    private void ShowView()
    {
        System.Windows.Forms.MethodInvoker invoker = null;
        if (UiInvoker.IsInvokeRequired())
        {
            if (invoker == null)
            {
                invoker = new System.Windows.Forms.MethodInvoker(this.InvokeShowView);
            }
            UiInvoker.BeginOnUiThread(invoker, null);
            return;
        }
        // Reached only on the UI thread. On other threads the method has already returned after
        // posting itself.
        view.Visible = true;
    }

    private void ClearProperties()
    {
        // When the view is a ScopePropertiesBox, SetResEnhance("") makes the resolution row
        // visible with empty text rather than hiding it.
        view.SetSampleInterval("");
        view.SetSampleRate("");
        view.SetNumSamples("");
        view.SetResEnhance("");
        ShowPorts(null);
    }

    private void InvokeUpdateProperties()
    {
        // Runs on the UI thread, where the invoke check is false, so this call does the real
        // update.
        UpdateProperties();
    }

    private void InvokeShowView()
    {
        ShowView();
    }

    #endregion
}
