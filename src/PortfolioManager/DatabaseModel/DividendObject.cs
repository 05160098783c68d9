/*
 * Models a dividend payment as an XPO-persisted income record. Its franking split comes from the
 * gross amount, RatePerUnit times Quantity. PercentFranked divides that gross into franked and
 * unfranked parts, CompanyTaxPercentRate turns the franked part into an imputation credit, and
 * WithHoldingTax is subtracted to give net income.
 */
using DevExpress.Xpo;
using System;

namespace PortfolioManager.DatabaseModel
{
    public class DividendObject : IncomeBaseObject
    {
        public DividendObject(UnitOfWork unitOfWork) : base(unitOfWork)
        {
        }

        private ModelKey<DividendObject> typeSafeDividendObjectId;
        private decimal companyTaxPercentRate;
        private decimal percentFranked;
        private decimal withHoldingTax;

        public override void AfterConstruction()
        {
            base.AfterConstruction();
            // New dividends default to a 0.30 company tax rate and to fully franked (1 means
            // 100%); both rates are fractions, because the formulas below use them directly.
            this.CompanyTaxPercentRate = 0.30M;
            this.PercentFranked = 1M;
        }

        [NonPersistent]
        public ModelKey<DividendObject> TypeSafeDividendObjectID => this.typeSafeDividendObjectId ??= (ModelKey<DividendObject>)this;

        [DbType("decimal(18, 6)")]
        public decimal CompanyTaxPercentRate { get => this.companyTaxPercentRate; set => this.SetPropertyValue(nameof(this.CompanyTaxPercentRate), ref this.companyTaxPercentRate, value); }

        [DbType("decimal(18, 6)")]
        public decimal PercentFranked { get => this.percentFranked; set => this.SetPropertyValue(nameof(this.PercentFranked), ref this.percentFranked, value); }
        [DbType("decimal(18, 6)")]
        public decimal WithHoldingTax { get => this.withHoldingTax; set => this.SetPropertyValue(nameof(this.WithHoldingTax), ref this.withHoldingTax, value); }

        [NonPersistent]
        [Label("CompanyTaxPercentRate")]
        [Label("FrankedAmount")]
        public decimal ImputationCreditAmount
        {
            get
            {
                try
                {
                    // Grosses up the franked amount by rate / (1 - rate). For example, 1000 units
                    // at 0.50 fully franked give 500, and 500 * 0.30 / 0.70 ≈ 214.29. A rate of
                    // exactly 1 divides by zero, and the catch turns that into 0.
                    return this.FrankedAmount * (this.CompanyTaxPercentRate / (decimal.One - this.CompanyTaxPercentRate));
                }
                catch (Exception)
                {
                    return decimal.Zero;
                }
            }
        }

        [NonPersistent]
        [Label("PercentFranked")]
        [Label("RatePerUnit")]
        [Label("Quantity")]
        public decimal UnfrankedAmount
        {
            get
            {
                var ratePerUnit = this.RatePerUnit * this.Quantity;
                // Uses 1 - PercentFranked, so this and FrankedAmount always add up to the gross
                // RatePerUnit * Quantity.
                return (decimal.One - this.PercentFranked) * ratePerUnit;
            }
        }

        [NonPersistent]
        [Label("RatePerUnit")]
        [Label("Quantity")]
        [Label("PercentFranked")]
        public decimal FrankedAmount
        {
            get
            {
                var ratePerUnit = this.RatePerUnit * this.Quantity;
                return this.PercentFranked * ratePerUnit;
            }
        }

        [Label("RatePerUnit")]
        [Label("Quantity")]
        [Label("WithHoldingTax")]
        public override decimal NetIncomeAmount => (this.RatePerUnit * this.Quantity) - this.WithHoldingTax;

    }
}
