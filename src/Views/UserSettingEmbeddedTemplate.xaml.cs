/*
 * User control whose three dependency properties let a containing template bind in a printing
 * flag, a style for text editors and a Money value; apart from InitializeComponent the control has
 * no logic of its own.
 */
using PortfolioManager.BusinessModel;
using System.Windows;

namespace Views
{
    public sealed partial class UserSettingEmbeddedTemplate : NotifyingUserControl
    {
        public UserSettingEmbeddedTemplate()
        {
            InitializeComponent();
        }

        #region Dependency Properties

        /// <summary>
        /// Defaults to false, so the control starts in its normal, non-printing state unless a
        /// binding or setter changes it.
        /// </summary>
        public static readonly DependencyProperty IsPrintingModeProperty =
            DependencyProperty.Register("IsPrintingMode", typeof(bool),
                typeof(UserSettingEmbeddedTemplate),
                new PropertyMetadata(false));

        public bool IsPrintingMode
        {
            get { return (bool)GetValue(IsPrintingModeProperty); }
            set { SetValue(IsPrintingModeProperty, value); }
        }

        /// <summary>
        /// Registered without metadata, so it has no change callback and stays null until something
        /// sets it.
        /// </summary>
        public static readonly DependencyProperty TextEditStyleProperty =
            DependencyProperty.Register("TextEditStyle", typeof(Style),
                typeof(UserSettingEmbeddedTemplate));

        public Style TextEditStyle
        {
            get { return (Style)GetValue(TextEditStyleProperty); }
            set { SetValue(TextEditStyleProperty, value); }
        }

        public static readonly DependencyProperty MoneyProperty =
            DependencyProperty.Register("Money", typeof(Money),
                typeof(UserSettingEmbeddedTemplate));

        public Money Money
        {
            get { return (Money)GetValue(MoneyProperty); }
            set { SetValue(MoneyProperty, value); }
        }
        #endregion
    }
}
