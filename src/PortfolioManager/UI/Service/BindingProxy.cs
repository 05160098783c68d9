/*
 * Holds a single object of any type in the Data dependency property. Because it is a Freezable,
 * XAML can declare it as a resource and bind to Data through it.
 */
using System.Windows;

namespace PortfolioManager.UI.Service
{
    public class BindingProxy : Freezable
    {
        #region Overrides of Freezable

        protected override Freezable CreateInstanceCore()
        {
            return new BindingProxy();
        }

        #endregion

        public static readonly DependencyProperty DataProperty =
            DependencyProperty.Register("Data", typeof(object),
              typeof(BindingProxy), new UIPropertyMetadata(null));

        public object Data
        {
            get { return GetValue(DataProperty); }
            set { SetValue(DataProperty, value); }
        }
    }
}
