/*
 * Wraps an enumerator together with a resource whose lifetime ends with the enumeration. Every
 * member forwards to the inner enumerator, but throws ObjectDisposedException once Dispose has
 * run.
 */
using System;
using System.Collections;
using System.Collections.Generic;

public sealed class DisposingEnumerator<T> : IEnumerator<T>, IDisposable, IEnumerator
{
    private bool disposed;
    private IEnumerator<T> inner;
    private IDisposable resource;

    public DisposingEnumerator(IEnumerator<T> inner, IDisposable resource)
    {
        this.inner = inner;
        this.resource = resource;
    }

    public bool MoveNext()
    {
        ThrowIfDisposed();
        return inner.MoveNext();
    }

    public void Reset()
    {
        ThrowIfDisposed();
        inner.Reset();
    }

    public T Current
    {
        get
        {
            ThrowIfDisposed();
            return inner.Current;
        }
    }

    object IEnumerator.Current
    {
        get
        {
            ThrowIfDisposed();
            return Current;
        }
    }

    private void ThrowIfDisposed()
    {
        if (disposed)
            throw new ObjectDisposedException(GetType().FullName);
    }

    public void Dispose()
    {
        Dispose(true);
        GC.SuppressFinalize(this);
    }

    private void Dispose(bool disposing)
    {
        if (!disposed)
        {
            if (disposing)
            {
                // The resource is disposed before the inner enumerator. The disposed flag makes
                // any later Dispose call do nothing.
                resource.Dispose();
                inner.Dispose();
            }
            disposed = true;
        }
    }
}
