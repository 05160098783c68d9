/*
 * Window that presents the close-trade quantities list given to its constructor. The list is held
 * in a read-only field and exposed through UserSellQuantities, and the close button simply closes
 * the window.
 */
using DevExpress.Data;
using PortfolioManager.BusinessModel.UserSellQuantity;
using System.Windows;
using System.Windows.Markup;
using PortfolioManager.Core;

namespace Views
{
    [ViewName("CloseTradeQuantities")]
    public sealed partial class UserSellQuantitiesWindow : ErrorHandlingWindowBase
    {
        readonly PortfolioManager.BusinessModel.UserSellQuantity.UserSellQuantitiesList userSellQuantities;

        public UserSellQuantitiesWindow(PortfolioManager.BusinessModel.UserSellQuantity.UserSellQuantitiesList userSellQuantities)
        {
            // Set before InitializeComponent, so the property already holds the list when the
            // markup loads; the property raises no change notice.
            this.userSellQuantities = userSellQuantities;
            this.InitializeComponent();
        }

        public PortfolioManager.BusinessModel.UserSellQuantity.UserSellQuantitiesList UserSellQuantities
        {
            get { return userSellQuantities; }
        }

        private void CloseButton_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
    }
}
