/*
 * Stores a trust distribution as a persisted income record, splitting it into gross, assessable,
 * deferred, concession, tax deducted, withholding and net figures. Every amount is a
 * fixed-precision decimal column set through SetPropertyValue. The net figure is the one the
 * income base reports as its net amount.
 */
using DevExpress.Xpo;

namespace PortfolioManager.DatabaseModel
{
    public class TrustDistributionObject : IncomeBaseObject
    {
        public TrustDistributionObject(UnitOfWork unitOfWork) : base(unitOfWork)
        {
        }

        private ModelKey<TrustDistributionObject> _TypeSafeTrustDistributionObjectID;

        private decimal fTotalGrossDistribution;
        private decimal fTaxAssessableIncome;
        private decimal fTaxDeferredIncome;
        private decimal fCGTConcession;
        private decimal fTotalTaxDeducted;
        private decimal fTotalNetDistribution;
        private decimal fWithholdingTax;

        /// <summary>
        /// Adds no defaults, so every amount starts at zero on a new record.
        /// </summary>
        public override void AfterConstruction()
        {
            base.AfterConstruction();
        }

        [NonPersistent]
        public ModelKey<TrustDistributionObject> TypeSafeTrustDistributionObjectID
        {
            get
            {
                // Built from this object on first read and then reused; it is marked
                // non-persistent, so it never becomes a column.
                return this._TypeSafeTrustDistributionObjectID ?? (this._TypeSafeTrustDistributionObjectID = (ModelKey<TrustDistributionObject>)this);
            }
        }
        
        /// <summary>
        /// decimal(18, 6) keeps six places after the point and twelve before it, so each amount
        /// must stay below 1,000,000,000,000 in magnitude, and a value such as 12.3456789, which
        /// needs seven places, cannot be held exactly.
        /// </summary>
        [DbType("decimal(18, 6)")]
        public decimal TotalGrossDistribution
        {
            get { return fTotalGrossDistribution; }
            set { SetPropertyValue(StringResolver.GetString(-997501453), ref fTotalGrossDistribution, value); }
        }
        
        [DbType("decimal(18, 6)")]
        public decimal TaxAssessableIncome
        {
            get { return fTaxAssessableIncome; }
            set { SetPropertyValue(StringResolver.GetString(-997501474), ref fTaxAssessableIncome, value); }
        }
        
        [DbType("decimal(18, 6)")]
        public decimal TaxDeferredIncome
        {
            get { return fTaxDeferredIncome; }
            set { SetPropertyValue(StringResolver.GetString(-997501512), ref fTaxDeferredIncome, value); }
        }
        
        [DbType("decimal(18, 6)")]
        public decimal CGTConcession
        {
            get { return fCGTConcession; }
            set { SetPropertyValue(StringResolver.GetString(-997501536), ref fCGTConcession, value); }
        }
        
        [DbType("decimal(18, 6)")]
        public decimal TotalTaxDeducted
        {
            get { return fTotalTaxDeducted; }
            set { SetPropertyValue(StringResolver.GetString(-997501548), ref fTotalTaxDeducted, value); }
        }
        
        [DbType("decimal(18, 6)")]
        public decimal TotalNetDistribution
        {
            get { return fTotalNetDistribution; }
            set { SetPropertyValue(StringResolver.GetString(-997500291), ref fTotalNetDistribution, value); }
        }

        [DbType("decimal(18, 6)")]
        public decimal WithholdingTax
        {
            get { return fWithholdingTax; }
            set { SetPropertyValue(StringResolver.GetString(-997500314), ref fWithholdingTax, value); }
        }

        /// <summary>
        /// Net income is read straight from the stored TotalNetDistribution and is not computed
        /// from the other fields. For example, a gross of 100 with 10 tax deducted still reports 0
        /// until TotalNetDistribution is assigned.
        /// </summary>
        [Label("TotalNetDistribution")]
        public override decimal NetIncomeAmount => TotalNetDistribution;
    }
}
