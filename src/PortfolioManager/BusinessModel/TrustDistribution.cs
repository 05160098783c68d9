/*
 * Wraps a trust distribution database record as a business model and exposes its seven amounts as
 * Money values in the stock ticker's currency. The constructor hands the record to the income
 * base, then builds all the Money values once. The properties return those stored values, so a
 * later change to the record's amounts is not seen until InitMoneyValues runs again.
 */
using FirebirdSql.Data.FirebirdClient;
using PortfolioManager.DatabaseModel;

namespace PortfolioManager.BusinessModel
{
    public class TrustDistribution : IncomeBaseModel
    {
        private Money _totalGrossDistribution;
        private Money _taxAssessableIncome;
        private Money _taxDeferredIncome;
        private Money _cgtConcession;
        private Money _totalTaxDeducted;
        private Money _totalNetDistribution;
        private Money _withholdingTax;

        public TrustDistribution(IBusinessModelState businessModelState, TrustDistributionObject trustDistributionObject) : base(businessModelState, trustDistributionObject)
        {
            InitMoneyValues();
        }

        /// <summary>
        /// Every amount is tagged with the same StockTicker.Currency, so the seven values can be
        /// combined without a currency mismatch.
        /// </summary>
        private void InitMoneyValues()
        {
            _totalGrossDistribution = new Money(StockTicker.Currency, TrustDistributionObject.TotalGrossDistribution);
            _taxAssessableIncome = new Money(StockTicker.Currency, TrustDistributionObject.TaxAssessableIncome);
            _taxDeferredIncome = new Money(StockTicker.Currency, TrustDistributionObject.TaxDeferredIncome);
            _cgtConcession = new Money(StockTicker.Currency, TrustDistributionObject.CGTConcession);
            _totalTaxDeducted = new Money(StockTicker.Currency, TrustDistributionObject.TotalTaxDeducted);
            _totalNetDistribution = new Money(StockTicker.Currency, TrustDistributionObject.TotalNetDistribution);
            _withholdingTax = new Money(StockTicker.Currency, TrustDistributionObject.WithholdingTax);
        }

        /// <summary>
        /// The cast assumes the base object is a TrustDistributionObject and throws
        /// InvalidCastException for any other income object.
        /// </summary>
        public TrustDistributionObject TrustDistributionObject => (TrustDistributionObject)IncomeBaseObject;

        public Money TotalGrossDistribution => _totalGrossDistribution;
        public Money TaxAssessableIncome => _taxAssessableIncome;
        public Money TaxDeferredIncome => _taxDeferredIncome;
        public Money CGTConcession => _cgtConcession;
        public Money TotalTaxDeducted => _totalTaxDeducted;
        public Money TotalNetDistribution => _totalNetDistribution;
        public Money WithholdingTax => _withholdingTax;
    }
}
