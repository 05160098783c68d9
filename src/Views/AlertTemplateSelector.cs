/*
 * Chooses a WPF data template for each alert shown in a list, picking one of three templates set
 * through properties by the alert's type; null items and other alert types get the base selector's
 * choice.
 */
using System.Windows;
using System.Windows.Controls;
using PortfolioManager.DatabaseModel;

namespace Views
{
    public sealed class AlertTemplateSelector : System.Windows.Controls.DataTemplateSelector
    {
        private System.Windows.DataTemplate tradeTemplate;

        private System.Windows.DataTemplate accountTemplate;

        private System.Windows.DataTemplate tradeGroupTemplate;

        /// <summary>
        /// Each template property is set from outside before items are templated; an unset one
        /// makes SelectTemplate return null for its alert type.
        /// </summary>
        public System.Windows.DataTemplate TradeTemplate
        {
            get
            {
                return this.tradeTemplate;
            }
            set
            {
                this.tradeTemplate = value;
            }
        }

        public System.Windows.DataTemplate AccountTemplate
        {
            get
            {
                return this.accountTemplate;
            }
            set
            {
                this.accountTemplate = value;
            }
        }

        public System.Windows.DataTemplate TradeGroupTemplate
        {
            get
            {
                return this.tradeGroupTemplate;
            }
            set
            {
                this.tradeGroupTemplate = value;
            }
        }

        public override System.Windows.DataTemplate SelectTemplate(object item, System.Windows.DependencyObject container)
        {
            if (item != null)
            {
                // Every non-null item must be an AlertObject, as the cast is direct and unchecked.
                switch (((PortfolioManager.DatabaseModel.AlertObject)item).AlertType)
                {
                    case AlertType.Trade:
                        return this.TradeTemplate;
                    case AlertType.TradeGroup:
                        return this.TradeGroupTemplate;
                    case AlertType.Account:
                        return this.AccountTemplate;
                }
            }
            // Reached for a null item or an AlertType matching none of the three cases.
            return base.SelectTemplate(item, container);
        }
    }
}
