/*
 * Lets a user pick one open trade from a supplied collection. The host sets the candidates through
 * OpenTradeBaseObjects and reads the pick from SelectedOpenTradeBaseObject. Both are dependency
 * properties, so they can be bound from markup.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Markup;

namespace Views
{
    public sealed partial class OpenTradeSelector : NotifyingUserControl
    {
        public OpenTradeSelector() : base()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// Registered with default metadata, so bindings to this list follow the default binding
        /// mode unless they set Mode.
        /// </summary>
        public static readonly DependencyProperty OpenTradeBaseObjectsProperty =
           DependencyProperty.Register(StringResolver.GetString(-997508613), typeof(IEnumerable<PortfolioManager.DatabaseModel.OpenTradeBaseObject>), typeof(OpenTradeSelector));

        /// <summary>
        /// Binds two-way by default, so a plain binding on the host gets the user's selection back
        /// without setting Mode=TwoWay; the default value is null.
        /// </summary>
        public static readonly DependencyProperty SelectedOpenTradeBaseObjectProperty =
            DependencyProperty.Register(StringResolver.GetString(-997556464), typeof(PortfolioManager.DatabaseModel.OpenTradeBaseObject), typeof(OpenTradeSelector), new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

        public IEnumerable<PortfolioManager.DatabaseModel.OpenTradeBaseObject> OpenTradeBaseObjects
        {
            get { return (IEnumerable<PortfolioManager.DatabaseModel.OpenTradeBaseObject>)GetValue(OpenTradeBaseObjectsProperty); }
            set { SetValue(OpenTradeBaseObjectsProperty, value); }
        }

        public PortfolioManager.DatabaseModel.OpenTradeBaseObject SelectedOpenTradeBaseObject
        {
            get { return (PortfolioManager.DatabaseModel.OpenTradeBaseObject)GetValue(SelectedOpenTradeBaseObjectProperty); }
            set { SetValue(SelectedOpenTradeBaseObjectProperty, value); }
        }
    }
}
