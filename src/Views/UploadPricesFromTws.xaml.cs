/*
 * Control with two dependency properties: the brokerage formula objects to offer and the selected
 * one. The CLR properties only wrap GetValue and SetValue, so bindings and styles work on the
 * registered properties directly.
 */
using System.Collections.Generic;
using System.Windows;

using DevExpress.Xpo;

using PortfolioManager.DatabaseModel;

namespace Views
{
    public partial class BrokerageFormulaControl
    {

        /// <summary>
        /// Registered without metadata, so its default is null and bindings to it default to
        /// one-way.
        /// </summary>
        public static readonly DependencyProperty BrokerageFormulaObjectsProperty =
            DependencyProperty.Register(
                "BrokerageFormulaObjects",
                typeof(IEnumerable<BrokerageFormulaObject>),
                typeof(BrokerageFormulaControl));

        /// <summary>
        /// BindsTwoWayByDefault lets a binding on the selection push the control's choice back to
        /// its source without setting Mode=TwoWay. The null default means nothing is selected.
        /// </summary>
        public static readonly DependencyProperty SelectedBrokerageFormulaObjectProperty =
            DependencyProperty.Register(
                "SelectedBrokerageFormulaObject",
                typeof(BrokerageFormulaObject),
                typeof(BrokerageFormulaControl),
                new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

        public BrokerageFormulaControl()
        {
            this.InitializeComponent();

        }

        public IEnumerable<BrokerageFormulaObject> BrokerageFormulaObjects
        {
            get { return (IEnumerable<BrokerageFormulaObject>)GetValue(BrokerageFormulaObjectsProperty); }
            set { SetValue(BrokerageFormulaObjectsProperty,value); }
        }

        public BrokerageFormulaObject SelectedBrokerageFormulaObject
        {
            get { return (BrokerageFormulaObject)GetValue(SelectedBrokerageFormulaObjectProperty); }
            set { SetValue(SelectedBrokerageFormulaObjectProperty, value); }
        }
    }
}
