using System;

partial class ArrayFileWriter<T>
{
    /// <summary>
    /// Marks the data complete; a writer disposed before this deletes its unfinished file.
    /// </summary>
    public void Finish()
    {
        lock (syncRoot)
        {
            stream.Flush();
            finished = true;
        }
    }

    public void Dispose()
    {
        lock (syncRoot)
        {
            if (disposed)
            {
                return;
            }
            disposed = true;
            stream.Close();
            if (!finished)
            {
                DeleteFile();
            }
        }
    }
}
