/*
 * Holds the settings shared by every data feed and exposes them as bindable properties that raise
 * change notifications. All values live in one private struct. Setters write into its fields by
 * reference. Because the struct is a value type, BeginEdit can push a full snapshot onto a stack,
 * CancelEdit can restore it, and EndEdit can discard it. RestoreSettings copies the stored values
 * onto a DataFeedBase; Priority and IsManual are not among the copied values.
 */
using System.Collections.Generic;
using System.ComponentModel;
using PortfolioManager.Core;
using PortfolioManager.Util.Binding;

namespace PortfolioManager.DataFeed.Core.Plugin.Setting.Common
{
  public class CommonSettings : SimpleBindableObject, IEditableObject
  {
    /// <summary>
    /// A struct rather than a class, so assigning or pushing it copies every value. Later edits
    /// therefore never alter a saved snapshot.
    /// </summary>
    private SettingsValues data;

    /// <summary>
    /// A stack allows nested BeginEdit calls; each EndEdit or CancelEdit removes exactly one level.
    /// </summary>
    private readonly Stack<SettingsValues> dataBackup;

    public CommonSettings()
    {
      // Defaults: up to 10 errors, 1 thread, a 5-second update interval and priority 1. Throttling
      // is off, but when enabled it allows 1 request per 1-second span. IsManual starts false.
      this.data = new SettingsValues()
      {
        MaxErrors = 10,
        MaxThreads = 1,
        UpdateIntervalInSeconds = 5,
        Priority = 1,
        ThrottleRequests = false,
        MaximumNumberOfRequests = 1,
        ThrottleTimeSpanInSeconds = 1
      };

      this.dataBackup = new Stack<SettingsValues>();
    }

    public int MaxErrors
    {
      get
      {
        return this.data.MaxErrors;
      }

      set
      {
        // A ref to a field of this.data works because data is a field, not a property; the change
        // lands in the live struct.
        this.SetProperty(
          ref this.data.MaxErrors,
          value,
          () => this.GetPropertyName(() => this.MaxErrors),
          new { this.MaxErrors });
      }
    }

    public int MaxThreads
    {
      get
      {
        return this.data.MaxThreads;
      }

      set
      {
        this.SetProperty(
          ref this.data.MaxThreads,
          value,
          () => this.GetPropertyName(() => this.MaxThreads),
          new { this.MaxErrors });
      }
    }

    public MarketInfo MarketInfo
    {
      get
      {
        return this.data.MarketInfo;
      }

      set
      {
        this.SetProperty(
          ref this.data.MarketInfo,
          value,
          () => this.GetPropertyName(() => this.MarketInfo),
          new { this.MarketInfo });
      }
    }

    public int Priority
    {
      get
      {
        return this.data.Priority;
      }

      set
      {
        this.SetProperty(
          ref this.data.Priority,
          value,
          () => this.GetPropertyName(() => this.Priority),
          new { this.Priority });
      }
    }

    public int UpdateIntervalInSeconds
    {
      get
      {
        return this.data.UpdateIntervalInSeconds;
      }

      set
      {
        this.SetProperty(
          ref this.data.UpdateIntervalInSeconds,
          value,
          () => this.GetPropertyName(() => this.UpdateIntervalInSeconds),
          new { this.UpdateIntervalInSeconds });
      }
    }

    public bool IsManual
    {
      get
      {
        return this.data.IsManual;
      }

      set
      {
        this.SetProperty(
          ref this.data.IsManual,
          value,
          () => this.GetPropertyName(() => this.IsManual),
          new { this.IsManual });
      }
    }

    public bool ThrottleRequests
    {
      get
      {
        return this.data.ThrottleRequests;
      }

      set
      {
        this.SetProperty(
          ref this.data.ThrottleRequests,
          value,
          () => this.GetPropertyName(() => this.ThrottleRequests),
          new { this.ThrottleRequests });
      }
    }

    public int MaximumNumberOfRequests
    {
      get
      {
        return this.data.MaximumNumberOfRequests;
      }

      set
      {
        this.SetProperty(
          ref this.data.MaximumNumberOfRequests,
          value,
          () => this.GetPropertyName(() => this.MaximumNumberOfRequests),
          new { this.MaximumNumberOfRequests });
      }
    }
    
    public int ThrottleTimeSpanInSeconds
    {
      get
      {
        return this.data.ThrottleTimeSpanInSeconds;
      }

      set
      {
        this.SetProperty(
          ref this.data.ThrottleTimeSpanInSeconds,
          value,
          () => this.GetPropertyName(() => this.ThrottleTimeSpanInSeconds),
          new { this.ThrottleTimeSpanInSeconds });
      }
    }

    /// <summary>
    /// Copies seven values onto the feed; Priority and IsManual stay only in these settings.
    /// </summary>
    public void RestoreSettings(DataFeedBase dataFeed)
    {
      dataFeed.MarketInfo = this.MarketInfo;
      dataFeed.MaxErrors = this.MaxErrors;
      dataFeed.MaxThreads = this.MaxThreads;
      dataFeed.UpdateIntervalInSeconds = this.UpdateIntervalInSeconds;
      dataFeed.ThrottleRequests = this.ThrottleRequests;
      dataFeed.MaximumNumberOfRequests = this.MaximumNumberOfRequests;
      dataFeed.ThrottleTimeSpanInSeconds = this.ThrottleTimeSpanInSeconds;
    }

    public void BeginEdit()
    {
      // Pushes a copy of the current values, so edits made afterwards leave the backup untouched.
      this.dataBackup.Push(this.data);
    }

    public void EndEdit()
    {
      // Discards the newest snapshot and keeps the edits. Without a matching BeginEdit, Pop throws
      // InvalidOperationException.
      var oldData = this.dataBackup.Pop();
    }

    public void CancelEdit()
    {
      // Replaces every value at once with the newest snapshot; it also throws when the stack is
      // empty.
      this.data = this.dataBackup.Pop();
      // An empty property name tells INotifyPropertyChanged listeners that all properties may have
      // changed, so every binding re-reads its value.
      this.RaisePropertyChanged(string.Empty);
    }

    private struct SettingsValues
    {
      public MarketInfo MarketInfo;
      public int MaxErrors;
      public int MaxThreads;
      public int Priority;
      public int UpdateIntervalInSeconds;
      public bool IsManual;
      public bool ThrottleRequests;
      public int MaximumNumberOfRequests;
      public int ThrottleTimeSpanInSeconds;
    }
  }
}
