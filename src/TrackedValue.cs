/*
 * Holds a struct value tied to a fixed timestamp, with a status life cycle. Any change made
 * through the Value setter marks the status Current. Copying or re-timestamping turns Current into
 * Stale, and MarkModified moves Current or Stale to Pending.
 */
using System;
using PortfolioManager.Util.Binding;

public sealed class TrackedValue<T> : SimpleBindableObject where T : struct {
    private PointStatus status;
    private readonly DateTime dateTime;
    private T currentValue;

    public TrackedValue() {
        dateTime = DateTime.MinValue;
        Value = default(T);
        Status = PointStatus.Empty;
    }

    /// <summary>
    /// The value stays at its default while the status is Pending.
    /// </summary>
    public TrackedValue(DateTime dateTime) {
        this.dateTime = dateTime;
        Status = PointStatus.Pending;
    }

    public TrackedValue(DateTime dateTime, T value) {
        this.dateTime = dateTime;
        Value = value;
        Status = PointStatus.Current;
    }

    private TrackedValue(DateTime dateTime, T value, PointStatus status) {
        this.dateTime = dateTime;
        // Value is assigned before Status because the setter can switch Status to Current.
        // Assigning the given status last lets it win.
        Value = value;
        Status = status;
    }

    public TrackedValue<T> WithTimestamp(DateTime timestamp) {
        // Only Current becomes Stale. Pending, Stale and Empty carry over unchanged.
        PointStatus newStatus = Status == PointStatus.Current ? PointStatus.Stale : Status;
        return new TrackedValue<T>(timestamp, Value, newStatus);
    }

    public void CopyFrom(TrackedValue<T> other) {
        Value = other.Value;
        // Status is assigned after Value, so this result replaces any Current that the setter just
        // produced.
        Status = other.Status == PointStatus.Current ? PointStatus.Stale : other.Status;
    }

    public void MarkModified() {
        if (Status == PointStatus.Current || Status == PointStatus.Stale) {
            Status = PointStatus.Pending;
        }
    }

    public PointStatus Status {
        get { return status; }
        private set { status = value; }
    }

    public DateTime DateTime {
        get { return dateTime; }
    }

    public T Value {
        get { return currentValue; }
        set {
            if (SetProperty(ref currentValue, value, GetValuePropertyName, new { Value })) {
                Status = PointStatus.Current;
            }
        }
    }

    private string GetValuePropertyName() {
        return this.GetPropertyName(() => Value);
    }
}
