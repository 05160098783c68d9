/*
 * Gives a struct value IEditableObject behaviour through a stack of snapshots. BeginEdit pushes
 * the current value, EndEdit drops the top snapshot and CancelEdit restores it, so nested edits
 * unwind last-in-first-out. Each stack change runs inside the lock manager's write scope.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;

public sealed class EditableValue<T> : IEditableObject where T : struct
{
    protected T currentValue;
    private readonly Stack<T> history;
    private readonly ReadWriteLockManager lockManager;

    public EditableValue(T value)
    {
        history = new Stack<T>();
        lockManager = new ReadWriteLockManager();
        currentValue = value;
    }

    protected IDisposable SuspendChangeNotifications()
    {
        return lockManager.EnterReadScope();
    }

    protected IDisposable SuspendChangeTracking()
    {
        return lockManager.EnterWriteScope();
    }

    public void BeginEdit()
    {
        using (SuspendChangeTracking())
        {
            history.Push(currentValue);
        }
    }

    public void EndEdit()
    {
        using (SuspendChangeTracking())
        {
            // Stack.Pop throws InvalidOperationException when the stack is empty, so EndEdit and
            // CancelEdit each need an earlier matching BeginEdit.
            history.Pop();
        }
    }

    public void CancelEdit()
    {
        using (SuspendChangeTracking())
        {
            currentValue = history.Pop();
        }
    }
}
