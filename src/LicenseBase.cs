/*
 * Base for license state objects that keep an active flag, a count, start and expiry times, a
 * trial flag and three optional dates. Each accessor calls EnsureReady before it reads or writes
 * its field. Construction, readiness, change notification, period checks and disposal go to the
 * engine from ManifestResourceProvider, with this object and the arguments packed into an object
 * array. Derived classes supply Apply and may override EnsureReady and OnStateChanged.
 */
using System;
using System.Diagnostics.CodeAnalysis;

public abstract class LicenseBase : IDisposable
{
    private bool _isSystem;
    private string _name;
    private bool _isActive;
    private int _count;
    private DateTime _startedAt;
    private DateTime _expiresAt;
    private bool _isTrial;
    private DateTime? _lastRunDate;
    private DateTime? _currentDate;
    private DateTime? _originalDate;

    protected abstract void Apply(string value);

    public LicenseBase(string name, bool system)
    {
        Initialize(name, system);
    }

    public bool GetIsActive()
    {
        EnsureReady();
        return _isActive;
    }

    public int GetCount()
    {
        EnsureReady();
        return _count;
    }

    public DateTime GetStartedAt()
    {
        EnsureReady();
        return _startedAt;
    }

    public DateTime GetExpiresAt()
    {
        EnsureReady();
        return _expiresAt;
    }

    public int GetDaysSinceStart()
    {
        EnsureReady();
        // TimeSpan.Days truncates toward zero, and the +1 counts the start day as day one: a start
        // 36 hours ago gives 1 + 1 = 2, and a start 5 hours ago gives 1. The subtraction ignores
        // DateTime.Kind, so the count lines up only when _startedAt holds a UTC time.
        return (DateTime.UtcNow - _startedAt).Days + 1;
    }

    public bool GetIsTrial()
    {
        EnsureReady();
        return _isTrial;
    }

    public DateTime? LastRunDate
    {
        get
        {
            EnsureReady();
            return _lastRunDate;
        }
        set
        {
            // EnsureReady runs before the store, as in every accessor here, so an overriding
            // subclass still sees the old value at that point.
            EnsureReady();
            _lastRunDate = value;
        }
    }

    public DateTime? CurrentDate
    {
        get
        {
            EnsureReady();
            return _currentDate;
        }
        set
        {
            EnsureReady();
            _currentDate = value;
        }
    }

    public DateTime? OriginalDate
    {
        get
        {
            EnsureReady();
            return _originalDate;
        }
    }

    public void NotifyChanged(bool isChanged)
    {
        object[] data = { this, isChanged };
        ManifestResourceProvider.GetEngine().Execute(ManifestResourceProvider.GetResourceStream(), "E&<iGOcYci", data);
    }

    protected bool IsWithinPeriod(DateTime start, DateTime end, int days)
    {
        object[] data = { this, start, end, days };
        return (bool) ManifestResourceProvider.GetEngine().Evaluate(ManifestResourceProvider.GetResourceStream(), "(cIYFOcYci", data);
    }

    /// <summary>
    /// Virtual so subclasses can change the readiness step that every getter and setter in this
    /// class runs first.
    /// </summary>
    protected virtual void EnsureReady()
    {
        object[] data = { this };
        ManifestResourceProvider.GetEngine().Execute(ManifestResourceProvider.GetResourceStream(), "P;&8fOcYci", data);
    }

    public void Dispose()
    {
        object[] data = { this };
        ManifestResourceProvider.GetEngine().Execute(ManifestResourceProvider.GetResourceStream(), ",VYLLOcYci", data);
    }

    protected virtual void OnStateChanged(bool isChanged)
    {
        object[] data = { this, isChanged };
        ManifestResourceProvider.GetEngine().Execute(ManifestResourceProvider.GetResourceStream(), "B/Ps?OcYci", data);
    }

    private void Initialize(string name, bool system)
    {
        object[] data = { this, name, system };
        ManifestResourceProvider.GetEngine().Execute(ManifestResourceProvider.GetResourceStream(), ",7Bd&OcYci", data);
    }
}
