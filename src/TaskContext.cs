/// <summary>
/// Pairs one DispatchedWorkItem with a DispatchedList of work items, both fixed at construction and
/// exposed read-only.
/// </summary>
public sealed class TaskContext
{
    private readonly DispatchedWorkItem workItem;
    private readonly DispatchedList<DispatchedWorkItem> tasks;

    public TaskContext(DispatchedList<DispatchedWorkItem> tasks, DispatchedWorkItem workItem)
    {
        this.tasks = tasks;
        this.workItem = workItem;
    }

    public DispatchedWorkItem GetWorkItem()
    {
        return this.workItem;
    }

    public DispatchedList<DispatchedWorkItem> Tasks
    {
        get
        {
            return this.tasks;
        }
    }
}
