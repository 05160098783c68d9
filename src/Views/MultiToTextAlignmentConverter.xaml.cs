/*
 * A user control that exposes a TextAlignment property, defaulting to Left, and an Account
 * property as dependency properties, so markup can bind and style them. The constructor loads the
 * control's markup from a relative component resource. The _contentLoaded flag makes sure that
 * load happens only once.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using PortfolioManager;
using PortfolioManager.BusinessModel;
using PortfolioManager.DatabaseModel;
using PortfolioManager.Validation.Validator.DatabaseModel;

namespace Views
{
    /// <summary>
    /// Interaction logic for MultiToTextAlignmentConverter.xaml
    /// </summary>
    public sealed class AccountTextControl : NotifyingUserControl, System.Windows.Markup.IComponentConnector
    {
        /// <summary>
        /// If TextAlignment is never set, reading it returns Left.
        /// </summary>
        public static readonly System.Windows.DependencyProperty TextAlignmentProperty = System.Windows.DependencyProperty.Register("TextAlignment", typeof(System.Windows.TextAlignment), typeof(AccountTextControl), new PropertyMetadata(TextAlignment.Left));
        /// <summary>
        /// Registered without metadata, so Account reads as null until a value is set.
        /// </summary>
        public static readonly System.Windows.DependencyProperty AccountProperty = System.Windows.DependencyProperty.Register("Account", typeof(Account), typeof(AccountTextControl));

        /// <summary>
        /// Set on the first load, so later calls to InitializeComponent return without loading the
        /// markup again.
        /// </summary>
        bool _contentLoaded;

        public AccountTextControl()
            : base()
        {
            this.InitializeComponent();
        }

        public System.Windows.TextAlignment TextAlignment
        {
            get
            {
                return (System.Windows.TextAlignment)GetValue(TextAlignmentProperty);
            }
            set
            {
                SetValue(TextAlignmentProperty, value);
            }
        }

        public Account Account
        {
            get
            {
                return (Account)GetValue(AccountProperty);
            }
            set
            {
                SetValue(AccountProperty, value);
            }
        }

        [System.Diagnostics.DebuggerNonUserCode()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("PresentationBuildTasks", "4.0.0.0")]
        public void InitializeComponent()
        {
            if (_contentLoaded)
            {
                return;
            }
            _contentLoaded = true;
            System.Uri resourceLocater = new System.Uri("/PortfolioManagerWorkspace;component/cv/multitotextalignmentconverter.xaml", System.UriKind.Relative);
            System.Windows.Application.LoadComponent(this, resourceLocater);
        }

        /// <summary>
        /// Wires up no named elements. It only marks the content as loaded.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("PresentationBuildTasks", "4.0.0.0")]
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Never)]
        void System.Windows.Markup.IComponentConnector.Connect(int connectionId, object target)
        {
            this._contentLoaded = true;
        }
    }
}
