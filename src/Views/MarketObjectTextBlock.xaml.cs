using System;
using System.Windows;
using System.Windows.Markup;
using PortfolioManager.DatabaseModel;

namespace Views
{
    public sealed class MarketObjectTextBlock : NotifyingUserControl, IComponentConnector
    {
        private bool _contentLoaded;

        public MarketObjectTextBlock()
        {
            InitializeComponent();
        }

        public static readonly DependencyProperty TextAlignmentProperty = DependencyProperty.Register("TextAlignment", typeof(TextAlignment), typeof(MarketObjectTextBlock), new PropertyMetadata(TextAlignment.Left));

        public static readonly DependencyProperty MarketObjectProperty = 
            DependencyProperty.Register("MarketObject", typeof(MarketObject), typeof(MarketObjectTextBlock));

        public TextAlignment TextAlignment
        {
            get
            {
                return (TextAlignment)GetValue(TextAlignmentProperty);
            }
            set
            {
                SetValue(TextAlignmentProperty, value);
            }
        }

        public MarketObject MarketObject
        {
            get
            {
                return (MarketObject)GetValue(MarketObjectProperty);
            }
            set
            {
                SetValue(MarketObjectProperty, value);
            }
        }

        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [System.CodeDom.Compiler.GeneratedCodeAttribute("PresentationBuildTasks", "4.0.0.0")]
        public void InitializeComponent()
        {
            if (_contentLoaded)
            {
                return;
            }
            _contentLoaded = true;
            System.Uri resourceLocater = new System.Uri("/PortfolioManager;component/managements/financialinstrument/markets/MarketDescrip" +
                    "tionControl.xaml", System.UriKind.Relative);
            Application.LoadComponent(this, resourceLocater);
        }

        [System.Diagnostics.DebuggerNonUserCodeAttribute(), System.CodeDom.Compiler.GeneratedCodeAttribute("PresentationBuildTasks", "4.0.0.0"), System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
        void IComponentConnector.Connect(int connectionId, object target)
        {
            _contentLoaded = true;
        }
    }
}
