using System.Collections.Generic;
using System.Linq;
using System.Text;
using log4net;
using PortfolioManager.DatabaseModel;

/// <summary>
/// The change log of one kind of model object edited by a user. It records the pending edits of
/// the objects (ObjectTrackerBase) and, when the unit of work commits, writes one entry per saved,
/// updated or deleted object to the "ChangeLog" log: the user, the store name, what happened, the
/// object's label, and, when values are logged, each recorded member as old and new value, the
/// members of expanded references and the edits of associated objects.
/// </summary>
public sealed class ChangeLogWriter<T> : ObjectTrackerBase<T> where T : ModelObjectBase
{
    private static readonly ILog Log = LogManager.GetLogger("ChangeLog");

    private readonly UserObject user;
    private readonly bool logValues;
    private readonly List<string> written = new List<string>();

    public ChangeLogWriter(UserObject user, bool logValues, string name, IObjectEvents<T> events)
        : base(name, events)
    {
        this.user = user;
        this.logValues = logValues;
    }

    /// <summary>
    /// The entries written by the last commits, oldest first.
    /// </summary>
    public IReadOnlyList<string> GetWrittenEntries()
    {
        return written;
    }

    /// <summary>
    /// Starts the record of an object before any event about it, as an update.
    /// </summary>
    public override void Attach(T item)
    {
        OnUpdated(this, new ValueEventArgs<T>(item));
    }

    protected override void OnCommitting()
    {
        foreach (var entry in GetEntries().Values)
        {
            if (entry.GetMode() == SaveState.None)
            {
                continue;
            }
            var text = new StringBuilder();
            text.AppendFormat("{0}: {1} {2} '{3}'", user != null ? user.Name : string.Empty, GetStoreName(), entry.GetMode(), entry.GetSearchText());
            if (logValues)
            {
                AppendValues(text, string.Empty, entry.GetEntries());
                foreach (var nested in entry.GetNestedEntries())
                {
                    AppendValues(text, nested.Key + ".", nested.Value);
                }
                foreach (var group in entry.GetGroups())
                {
                    foreach (var line in group.Value.GetItems())
                    {
                        text.AppendFormat("; {0}: {1}", group.Key, line);
                    }
                }
            }
            written.Add(text.ToString());
            Log.Info(text.ToString());
        }
    }

    private void AppendValues(StringBuilder text, string prefix, Dictionary<string, ValueChange> values)
    {
        foreach (var value in values)
        {
            text.AppendFormat("; {0}{1}: '{2}' -> '{3}'", prefix, value.Key, FormatValue(value.Value.PreviousValue), FormatValue(value.Value.CurrentValue));
        }
    }
}

/// <summary>
/// Records the edits of the objects associated with one object of a change log; the parent log
/// reads them as lines through GetItems.
/// </summary>
public sealed class ChildChangeLogWriter<T, AssociationT> : ObjectTrackerBase<AssociationT>, IItemsSource
    where T : ModelObjectBase
    where AssociationT : ModelObjectBase
{
    private readonly T owner;
    private readonly ObjectTrackerBase<T> parent;

    public ChildChangeLogWriter(T owner, ObjectTrackerBase<T> parent, string associationMemberName, IObjectEvents<AssociationT> items)
        : base(associationMemberName, items)
    {
        this.owner = owner;
        this.parent = parent;
    }

    public override void Attach(AssociationT item)
    {
        OnUpdated(this, new ValueEventArgs<AssociationT>(item));
    }

    protected override void OnCommitting()
    {
    }

    public IReadOnlyList<object> GetItems()
    {
        return GetEntries().Values
            .Where(e => e.GetMode() != SaveState.None)
            .Select(e => (object)string.Format("{0} '{1}'{2}", e.GetMode(), e.GetSearchText(),
                string.Concat(e.GetEntries().Select(v => string.Format(", {0}: '{1}' -> '{2}'", v.Key, FormatValue(v.Value.PreviousValue), FormatValue(v.Value.CurrentValue))))))
            .ToList();
    }
}
