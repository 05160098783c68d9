/*
 * Represents one dividend payment, exposing tax and franking amounts from the stored dividend
 * object as Money. The four Money values are built once at construction, so later changes to the
 * stored amounts do not show in them. The two percentage properties read the stored object each
 * time.
 */
using PortfolioManager.DatabaseModel;
using System.Linq.Expressions;

namespace PortfolioManager.BusinessModel
{
    public class Dividend : IncomeBaseModel
    {
        private Money withHoldingTax;
        private Money imputationCreditAmount;
        private Money unfrankedAmount;
        private Money frankedAmount;public Dividend(IBusinessModelState businessModelState, DividendObject dividendObject) : base(businessModelState, dividendObject) {
            initializeCollection();
        }

        private void initializeCollection()
        {
            // All four amounts take the StockTicker's currency; the stored object supplies only
            // the numbers.
            withHoldingTax = new Money(StockTicker.Currency, DividendObject.WithHoldingTax);
            imputationCreditAmount = new Money(StockTicker.Currency, DividendObject.ImputationCreditAmount);
            unfrankedAmount = new Money(StockTicker.Currency, DividendObject.UnfrankedAmount);
            frankedAmount = new Money(StockTicker.Currency, DividendObject.FrankedAmount);
        }


        public DividendObject DividendObject => (DividendObject) IncomeBaseObject;

        public decimal CompanyTaxPercentRate => DividendObject.CompanyTaxPercentRate;
        public decimal FrankedPercent => DividendObject.PercentFranked;

        public Money WithHoldingTax => withHoldingTax;
        public Money ImputationCreditAmount => imputationCreditAmount;
        public Money UnfrankedAmount => unfrankedAmount;
        public Money FrankedAmount => frankedAmount;
    }
}
