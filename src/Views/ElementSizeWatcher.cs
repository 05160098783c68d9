/*
 * Exposes another element's current rendered size as plain properties that bindings can observe.
 * Setting Element hooks that element's SizeChanged and unhooks the one it replaces. That swap, and
 * every later size change, raises PropertyChanged for both ActualHeightValue and ActualWidthValue,
 * so bindings read the getters again. With no element set, both values read 0.0. Handlers for the
 * event are stored with a lock-free compare-and-swap loop.
 */
namespace Views
{
  public sealed class ElementSizeWatcher : System.Windows.FrameworkElement, System.ComponentModel.INotifyPropertyChanged
  {
    /// <summary>
    /// The registered name is resolved through StringResolver, and the default is null. The
    /// callback sends every change of the value through HandleElementChanged.
    /// </summary>
    public static readonly System.Windows.DependencyProperty ElementProperty = System.Windows.DependencyProperty.Register(StringResolver.GetString(-997535928), typeof (System.Windows.FrameworkElement), typeof (ElementSizeWatcher), new System.Windows.PropertyMetadata(null, new System.Windows.PropertyChangedCallback(ElementSizeWatcher.OnElementPropertyChanged)));
    /// <summary>
    /// Backing delegate for PropertyChanged. It is only replaced through CompareExchange in the add
    /// and remove accessors.
    /// </summary>
    private System.ComponentModel.PropertyChangedEventHandler propertyChanged;

    public System.Windows.FrameworkElement Element
    {
      get
      {
        return (System.Windows.FrameworkElement) this.GetValue(ElementSizeWatcher.ElementProperty);
      }
      set
      {
        this.SetValue(ElementSizeWatcher.ElementProperty, value);
      }
    }

    public double ActualHeightValue
    {
      get
      {
        // Read live from the element on each get, never cached, so a notification always reflects
        // the size the element reports at that moment.
        if (this.Element != null)
          return this.Element.ActualHeight;
        return 0.0;
      }
    }

    public double ActualWidthValue
    {
      get
      {
        if (this.Element != null)
          return this.Element.ActualWidth;
        return 0.0;
      }
    }

    public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged
    {
      add
      {
        System.ComponentModel.PropertyChangedEventHandler changedEventHandler1 = this.propertyChanged;
        System.ComponentModel.PropertyChangedEventHandler changedEventHandler2;
        do
        {
          // Snapshot the current delegate, build the combined one, and install it only if the
          // field still holds the snapshot. Otherwise retry with the value another thread stored,
          // so a concurrent add is not lost.
          changedEventHandler2 = changedEventHandler1;
          System.ComponentModel.PropertyChangedEventHandler changedEventHandler3 = (System.ComponentModel.PropertyChangedEventHandler) System.Delegate.Combine(changedEventHandler2, value);
          changedEventHandler1 = System.Threading.Interlocked.CompareExchange<System.ComponentModel.PropertyChangedEventHandler>(ref this.propertyChanged, changedEventHandler3, changedEventHandler2);
        }
        while (changedEventHandler1 != changedEventHandler2);
      }
      remove
      {
        System.ComponentModel.PropertyChangedEventHandler changedEventHandler1 = this.propertyChanged;
        System.ComponentModel.PropertyChangedEventHandler changedEventHandler2;
        do
        {
          // Same retry loop as add, but with Delegate.Remove. Removing a handler that was never
          // added leaves the delegate unchanged.
          changedEventHandler2 = changedEventHandler1;
          System.ComponentModel.PropertyChangedEventHandler changedEventHandler3 = (System.ComponentModel.PropertyChangedEventHandler) System.Delegate.Remove(changedEventHandler2, value);
          changedEventHandler1 = System.Threading.Interlocked.CompareExchange<System.ComponentModel.PropertyChangedEventHandler>(ref this.propertyChanged, changedEventHandler3, changedEventHandler2);
        }
        while (changedEventHandler1 != changedEventHandler2);
      }
    }

    private static void OnElementPropertyChanged(System.Windows.DependencyObject d, System.Windows.DependencyPropertyChangedEventArgs e)
    {
      ((ElementSizeWatcher) d).HandleElementChanged(e);
    }

    private void HandleElementChanged(System.Windows.DependencyPropertyChangedEventArgs e)
    {
      System.Windows.FrameworkElement oldValue = (System.Windows.FrameworkElement) e.OldValue;
      System.Windows.FrameworkElement newValue = (System.Windows.FrameworkElement) e.NewValue;
      // A dependency property callback fires only when the value actually changes, so old and new
      // are never the same element here.
      if (newValue != null)
        newValue.SizeChanged += new System.Windows.SizeChangedEventHandler(this.OnElementSizeChanged);
      if (oldValue != null)
        oldValue.SizeChanged -= new System.Windows.SizeChangedEventHandler(this.OnElementSizeChanged);
      // Raised right away so bindings pick up the new element's size, or 0.0 when Element is
      // cleared.
      this.RaiseSizeChanged();
    }

    private void OnElementSizeChanged(object sender, System.Windows.SizeChangedEventArgs e)
    {
      this.RaiseSizeChanged();
    }

    private void RaiseSizeChanged()
    {
      // With no subscribers there is nothing to notify. Otherwise both names are raised on every
      // change, even when only one dimension moved.
      if (this.propertyChanged == null)
        return;
      this.propertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("ActualHeightValue"));
      this.propertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("ActualWidthValue"));
    }
  }
}
