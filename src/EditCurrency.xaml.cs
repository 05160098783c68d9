/*
 * Hosts the currency editing window and a two-way converter between solid brushes and their
 * colors. The window builds its CurrencyItem view model from the supplied source, passing itself
 * as owner, and exposes its dispatcher and close operation through explicitly implemented
 * interface members.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;
using System.Windows.Threading;
using DevExpress.Xpf.Bars;
using DevExpress.Xpf.Core;
using DevExpress.Xpf.Editors;
using PortfolioManager.DatabaseModel;
using Views;

public sealed class BrushToColorConverter : IValueConverter
{
  public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
  {
    if (value is SolidColorBrush)
      return ((SolidColorBrush) value).Color;
    // Any value that is not a SolidColorBrush, null included, yields UnsetValue, which a binding
    // treats as no value.
    return DependencyProperty.UnsetValue;
  }

  public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
  {
    if (value is System.Windows.Media.Color)
      return new SolidColorBrush((System.Windows.Media.Color) value);
    return DependencyProperty.UnsetValue;
  }
}

[ViewName("EditCurrency")]
public sealed partial class CurrencyEditView : BaseWindow, CurrencyOwner, IViewLifecycle2, IDispatcherHost
{
  private readonly CurrencyItem m_viewModel;
  public CurrencyEditView(IModelObjectSource<CurrencyObject> source)
  {
    m_viewModel = new CurrencyItem(this, source);
    // DataContext is set before InitializeComponent so bindings created while the XAML loads find
    // the view model at once.
    DataContext = GetViewModel();
    InitializeComponent();
  }

  public CurrencyItem GetViewModel()
  {
    return m_viewModel;
  }

  #region Explicit UI Thread Marshalling Interface Implementation

  Dispatcher IDispatcherHost.Dispatcher
  {
    get { return Dispatcher; }
  }

  void IDispatcherHost.Close()
  {
    Close();
  }

  #endregion
}
