/*
 * Fires a callback on a System.Threading timer, but only while the current time falls in one of
 * the weekly trading ranges and the timer is not paused. Each tick checks the hours and the pause
 * flag and calls the callback inside _lock via TryRunLocked. Pause, Resume and Dispose take the
 * same lock through AcquireLock.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

public sealed class MarketHoursTimer : IDisposable
{
    private bool _disposed;
    private LockScope _lock;
    private Timer _timer;
    private bool _paused;
    private readonly TimeZoneInfo _timeZone;
    private readonly List<WeekTimeRange> _tradingHours;

    public MarketHoursTimer(TimerCallback callback, long period, TimeZoneInfo timeZone, IEnumerable<WeekTimeRange> tradingHours) {
        _timeZone = timeZone;
        _tradingHours = new List<WeekTimeRange>(tradingHours);
        Initialize(callback, period);
    }

    public MarketHoursTimer(TimerCallback callback, long period) {
        _timeZone = TimeZoneInfo.Local;
        // With no ranges given, the hours check passes on every tick.
        _tradingHours = new List<WeekTimeRange>();
        Initialize(callback, period);
    }

    private void Initialize(TimerCallback callback, long period) {
        _lock = new LockScope();
        _paused = false;
        // The first tick comes after 100 ms and then every period milliseconds.
        _timer = new Timer(state => HandleTick(callback, state), null, 100L, period);
    }

    private void HandleTick(TimerCallback callback, object state) {
        _lock.TryRunLocked(() => {
            if (IsWithinTradingHours() && !_paused)
                callback(state);
        });
    }

    /// <summary>
    /// Converts the current time into _timeZone before testing the ranges, so the ranges are read
    /// as wall-clock times in that zone.
    /// </summary>
    private bool IsWithinTradingHours() {
        if (_tradingHours.Count > 0) {
            DateTime localTime = TimeZoneInfo.ConvertTime(DateTime.Now, _timeZone);
            return _tradingHours.Any(range => range.ContainsTime(localTime));
        }
        return true;
    }

    public void Pause() {
        ThrowIfDisposed();
        using (_lock.AcquireLock()) {
            _paused = true;
        }
    }

    public void Resume() {
        ThrowIfDisposed();
        using (_lock.AcquireLock()) {
            _paused = false;
        }
    }

    private void ThrowIfDisposed() {
        if (_disposed)
            throw new ObjectDisposedException(GetType().FullName);
    }

    public void Dispose() {
        Dispose(true);
        GC.SuppressFinalize(this);
    }

    /// <summary>
    /// The timer is disposed while holding the same lock the ticks use. _disposed is set in either
    /// case, so a second call does nothing.
    /// </summary>
    private void Dispose(bool disposing) {
        if (!_disposed) {
            if (disposing) {
                using (_lock.AcquireLock()) {
                    _timer.Dispose();
                }
            }
            _disposed = true;
        }
    }
}
