/*
 * Holds a single value guarded by a reader–writer lock. Read runs a callback under a shared lock,
 * while Write and Update run under an exclusive one. The Try forms give up after a timeout in
 * milliseconds and return false, and Update and TryUpdate store the callback's result and report
 * the new and old values to Notifier. The lock does not allow recursion, so a callback that
 * re-enters the same box throws.
 */
using System;
using System.Threading;

public sealed class SyncBox<T>
{
    private ReaderWriterLockSlim valueLock;
    private T value;
    public ValueChangedHandler Notifier;

    public SyncBox(T value = default(T))
    {
        valueLock = new ReaderWriterLockSlim(LockRecursionPolicy.NoRecursion);
        // Starts as a no-op so it can be invoked without a null check.
        Notifier = (newValue, oldValue) => { };
        this.value = value;
    }

    public void Read(Action<T> action)
    {
        valueLock.EnterReadLock();
        try
        {
            action(value);
        }
        finally
        {
            valueLock.ExitReadLock();
        }
    }

    public void Write(Action<T> action)
    {
        valueLock.EnterWriteLock();
        try
        {
            action(value);
        }
        finally
        {
            valueLock.ExitWriteLock();
        }
    }

    public void Update(Func<T, T> update)
    {
        valueLock.EnterWriteLock();
        try
        {
            T newValue = update(value);
            // Notifier runs inside the lock before the store, so if it or update throws, the old
            // value stays.
            Notifier(newValue, value);
            value = newValue;
        }
        finally
        {
            valueLock.ExitWriteLock();
        }
    }

    public bool TryRead(Action<T> action, int timeout)
    {
        if (valueLock.TryEnterReadLock(timeout))
        {
            try
            {
                action(value);
                return true;
            }
            finally
            {
                valueLock.ExitReadLock();
            }
        }
        return false;
    }

    public bool TryUpdate(Func<T, T> update, int timeout)
    {
        if (valueLock.TryEnterWriteLock(timeout))
        {
            try
            {
                T newValue = update(value);
                Notifier(newValue, value);
                value = newValue;
                return true;
            }
            finally
            {
                valueLock.ExitWriteLock();
            }
        }
        return false;
    }

    /// <summary>
    /// Get and Set take no lock.
    /// </summary>
    public T Get()
    {
        return value;
    }

    public void Set(T value)
    {
        this.value = value;
    }

    public delegate void ValueChangedHandler(T newValue, T oldValue);
}
