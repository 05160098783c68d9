/// <summary>
/// Pairs a work item with the list of dispatched tasks it belongs to.
/// </summary>
public sealed class TaskContext
{
    private readonly DispatchedWorkItem owner;
    private readonly DispatchedList<DispatchedWorkItem> tasks;

    public TaskContext(DispatchedList<DispatchedWorkItem> tasks, DispatchedWorkItem owner)
    {
        this.tasks = tasks;
        this.owner = owner;
    }

    public DispatchedWorkItem GetOwner()
    {
        return this.owner;
    }

    public DispatchedList<DispatchedWorkItem> Tasks
    {
        get
        {
            return this.tasks;
        }
    }
}
