/*
 * A user control that exposes a text alignment, left by default, and a TickerBaseObject as
 * dependency properties, so XAML can bind or style them. The CLR properties only wrap GetValue and
 * SetValue.
 */
using System.Windows;
using PortfolioManager.DatabaseModel;

namespace Views
{
  public partial class AddObject : NotifyingUserControl
  {
    public static readonly DependencyProperty TextAlignmentProperty = DependencyProperty.Register(StringResolver.GetString(-997536616), typeof(TextAlignment), typeof(AddObject), new PropertyMetadata(TextAlignment.Left));
    /// <summary>
    /// No metadata is given, so the value stays null until a binding or setter assigns an object.
    /// </summary>
    public static readonly DependencyProperty TickerBaseObjectProperty = DependencyProperty.Register(StringResolver.GetString(-997519024), typeof(TickerBaseObject), typeof(AddObject));

    public AddObject()
    {
      InitializeComponent();
    }

    public TextAlignment TextAlignment
    {
      get { return (TextAlignment)GetValue(TextAlignmentProperty); }
      set { SetValue(TextAlignmentProperty, value); }
    }

    public TickerBaseObject TickerBaseObject
    {
      get { return (TickerBaseObject)GetValue(TickerBaseObjectProperty); }
      set { SetValue(TickerBaseObjectProperty, value); }
    }
  }
}
