using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;

namespace Views
{
    public sealed class CompanyDetailTextBox : NotifyingUserControl, IComponentConnector
    {
        private bool _contentLoaded;

        public CompanyDetailTextBox()
        {
            InitializeComponent();
        }

        public bool IsPrintingMode
        {
            get
            {
                return (bool)GetValue(IsPrintingModeProperty);
            }
            set
            {
                SetValue(IsPrintingModeProperty, value);
            }
        }

        public static readonly DependencyProperty IsPrintingModeProperty = DependencyProperty.Register("IsPrintingMode", typeof(bool), typeof(CompanyDetailTextBox), new PropertyMetadata(false));

        public Style TextEditStyle
        {
            get
            {
                return (Style)GetValue(TextEditStyleProperty);
            }
            set
            {
                SetValue(TextEditStyleProperty, value);
            }
        }

        public static readonly DependencyProperty TextEditStyleProperty = DependencyProperty.Register("TextEditStyle", typeof(Style), typeof(CompanyDetailTextBox));
        
        public object DecimalValue
        {
            get
            {
                return GetValue(DecimalValueProperty);
            }
            set
            {
                SetValue(DecimalValueProperty, value);
            }
        }

        public static readonly DependencyProperty DecimalValueProperty = DependencyProperty.Register("DecimalValue", typeof(object), typeof(CompanyDetailTextBox));

        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [System.CodeDom.Compiler.GeneratedCodeAttribute("PresentationBuildTasks", "4.0.0.0")]
        public void InitializeComponent()
        {
            if (_contentLoaded)
            {
                return;
            }
            _contentLoaded = true;
            System.Uri resourceLocater = new System.Uri("/PortfolioManager;component/ui/userControls/balancesheet/CompanyDetailTextBox.xaml", System.UriKind.Relative);
            Application.LoadComponent(this, resourceLocater);
        }

        [System.Diagnostics.DebuggerNonUserCodeAttribute(), System.CodeDom.Compiler.GeneratedCodeAttribute("PresentationBuildTasks", "4.0.0.0")]
        internal System.Delegate CreateEventDelegate(System.Type delegateType, string handler)
        {
            return System.Delegate.CreateDelegate(delegateType, this, handler);
        }

        [System.Diagnostics.DebuggerNonUserCodeAttribute(), System.CodeDom.Compiler.GeneratedCodeAttribute("PresentationBuildTasks", "4.0.0.0"), System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
        void System.Windows.Markup.IComponentConnector.Connect(int connectionId, object target)
        {
            this._contentLoaded = true;
        }
    }
}
