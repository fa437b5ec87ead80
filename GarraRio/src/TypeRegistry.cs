/*
 * Keeps a list of types added by Register, which needs Initialize to have run first because the
 * list starts null. Disposal runs its body at most once and clears the list only on explicit
 * Dispose.
 */
using System;
using System.Collections;

internal partial class TypeRegistry : IDisposable
{
    /// <summary>
    /// Finalizer and Dispose both route to Dispose(bool); SuppressFinalize skips the finalizer
    /// after explicit disposal.
    /// </summary>
    private ArrayList types;
    private bool disposed;

    ~TypeRegistry()
    {
        this.Dispose(false);
    }

    public void Dispose()
    {
        this.Dispose(true);
        GC.SuppressFinalize((object) this);
    }

    protected virtual void Dispose(bool disposing)
    {
        if (!this.disposed)
        {
            // The finalizer passes false, so the list is left alone there, following the usual
            // .NET dispose pattern of not touching managed objects during finalization.
            if (disposing && this.types != null)
                this.types.Clear();
            this.disposed = true;
        }
    }

    private void Initialize()
    {
        this.types = new ArrayList();
    }

    private void Register(Type type)
    {
        this.types.Add((object) type);
    }
}
