/*
 * A user control that exposes a sequence of account objects and the currently selected account as
 * WPF dependency properties, so XAML can bind to both; the selection binds two-way by default, so
 * a change made inside the control flows back to the bound source.
 */
namespace Views {
using System.Collections.Generic;
using System.Windows;
using PortfolioManager.DatabaseModel;

    public partial class AccountSelector : NotifyingUserControl
    {
        public AccountSelector()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// The registered name comes from StringResolver at runtime, and bindings find the property
        /// by that name.
        /// </summary>
        public static readonly DependencyProperty AccountObjectsProperty = DependencyProperty.Register(StringResolver.GetString(-997506222), typeof(IEnumerable<AccountObject>), typeof(AccountSelector));

        /// <summary>
        /// The default value is null until a selection is made or bound.
        /// </summary>
        public static readonly DependencyProperty SelectedAccountObjectProperty = DependencyProperty.Register(StringResolver.GetString(-997533598), typeof(AccountObject), typeof(AccountSelector), new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

        public IEnumerable<AccountObject> AccountObjects
    {
        get
        {
        return (IEnumerable<AccountObject>)this.GetValue(AccountObjectsProperty);
        }
        set
        {
          this.SetValue(AccountObjectsProperty, value);
        }
    }

    /// <summary>
    /// WPF bindings set the value through SetValue without calling this setter, so logic added here
    /// would not run on bound updates.
    /// </summary>
    public AccountObject SelectedAccountObject
    {
        get
        {
        return (AccountObject)this.GetValue(SelectedAccountObjectProperty);
        }
        set
        {
          this.SetValue(SelectedAccountObjectProperty, value);
        }
    }
    }
}
