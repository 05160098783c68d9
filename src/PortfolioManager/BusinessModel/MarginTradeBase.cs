/*
 * Models a leveraged (margin) trade on top of the shared trade base, deriving exposure, margin,
 * net amounts, profit/loss and risk figures from prices that subclasses turn into market exposure
 * through ComputeMarketExposure. Both constructors run InitializeMembers, which fixes the margin
 * per contract and wraps the property-link setup in a guard that SellNetAmount invokes. The
 * dependency tree lets a change in the selected sell price flow through FinalMarketExposure to
 * SellNetAmount and ValueAtRisk, then to ProfitLoss and on to PercentProfitLoss and
 * RiskToRewardRatio.
 */
namespace PortfolioManager.BusinessModel
{
    using DatabaseModel;

    public abstract class MarginTradeBase : TradeBase
    {
        private Money m_MarginPerContract;
        /// <summary>
        /// Guard around InitializePropertyChangedLinks, set up in InitializeMembers and invoked
        /// from the SellNetAmount getter.
        /// </summary>
        private CallbackGuard m_PropertyChangedLinksGuard;

        protected MarginTradeBase(IBusinessModelState businessModelState, OpenMarginTradeBaseObject openMarginTradeBaseObject, decimal quantity,
            decimal openTradePriceAdjustmentRatio, decimal openTradeExpensesAdjustmentRatio) :
            base(businessModelState, openMarginTradeBaseObject, quantity, openTradePriceAdjustmentRatio, openTradeExpensesAdjustmentRatio)
        {
            InitializeMembers();
        }

        protected MarginTradeBase(IBusinessModelState businessModelState, OpenMarginTradeBaseObject openMarginTradeBaseObject,
            decimal openTradePriceAdjustmentRatio, decimal openTradeExpensesAdjustmentRatio, CloseTradeQuantityObject closeTradeQuantityObject,
            CloseMarginTradeBaseObject closeMarginTradeBaseObject, decimal closeTradeExpensesAdjustmentRatio) :
            base(businessModelState, openMarginTradeBaseObject, openTradePriceAdjustmentRatio, openTradeExpensesAdjustmentRatio, closeTradeQuantityObject,
                closeMarginTradeBaseObject, closeTradeExpensesAdjustmentRatio)
        {
            InitializeMembers();
        }

        private void InitializeMembers()
        {
            // The same stored LeverageOrMarginPerContract value is read here as a money amount in
            // the buy source currency and in Leverage as a ratio; IsFixedMargin decides which
            // reading Margin uses.
            m_MarginPerContract = new Money(BuyCurrencyConversionRate.SourceCurrency, OpenMarginTradeBaseObject.LeverageOrMarginPerContract);

            m_PropertyChangedLinksGuard = new CallbackGuard(InitializePropertyChangedLinks);
        }

        private void InitializePropertyChangedLinks()
        {
            var propertyChangedLinks = GetPropertyChangedLinks();

            // SellNetAmount reads a value inside SelectedSellTradeExpenses, which is a property
            // path through another object rather than a property of this trade, so it is watched
            // here separately from the dependency tree.
            propertyChangedLinks.WatchShallow(this, (MarginTradeBase marginTradeBase) => marginTradeBase.SelectedSellTradeExpenses.TotalTradeExpenseAmountInTradeCurrency, () => SellNetAmount);
        }

        protected override void InitializePropertyDependencyTree(PropertyDependencyTree<string, string> propertyDependencyTree)
        {
            base.InitializePropertyDependencyTree(propertyDependencyTree);

            // Each call pairs a property with the property it is computed from, matching the
            // getters below.
            AddPropertyDependency(propertyDependencyTree, () => FinalMarketExposure, () => SelectedSellPrice);
            AddPropertyDependency(propertyDependencyTree, () => ProfitLoss, () => SellNetAmount);
            AddPropertyDependency(propertyDependencyTree, () => SellNetAmount, () => FinalMarketExposure);
            AddPropertyDependency(propertyDependencyTree, () => ValueAtRisk, () => FinalMarketExposure);

            AddPropertyDependency(propertyDependencyTree, () => PercentProfitLoss, () => ProfitLoss);
            AddPropertyDependency(propertyDependencyTree, () => RiskToRewardRatio, () => ProfitLoss);
        }

        public OpenMarginTradeBaseObject OpenMarginTradeBaseObject
        {
            get { return (OpenMarginTradeBaseObject)OpenTradeBaseObject; }
        }

        public bool IsFixedMargin
        {
            get { return OpenMarginTradeBaseObject.IsFixedMargin; }
        }

        public decimal Leverage
        {
            get { return OpenMarginTradeBaseObject.LeverageOrMarginPerContract; }
        }

        public Money MarginPerContract
        {
            get { return m_MarginPerContract; }
        }

        protected abstract Money ComputeMarketExposure(Money price);

        public override Money InitialMarketExposure
        {
            get { return ComputeMarketExposure(CostBasisPrice); }
        }

        public override Money FinalMarketExposure
        {
            get { return ComputeMarketExposure(SelectedSellPrice); }
        }

        public override Money Margin
        {
            get
            {
                Money margin;

                // Example: a fixed margin of 500 per contract with Quantity 2 gives 1000;
                // otherwise an exposure of 20000 with Leverage 0.05 also gives 1000. Buy expenses
                // are then added, so 10 in expenses gives 1010.
                if (IsFixedMargin) margin = MarginPerContract * Quantity;
                else margin = InitialMarketExposure * Leverage;

                return margin + BuyTradeExpenses.TotalTradeExpenseAmountInTradeCurrency;
            }
        }

        public override Money BuyNetAmount
        {
            get
            {
                return InitialMarketExposure + BuyTradeExpenses.TotalTradeExpenseAmountInTradeCurrency;
            }
        }

        public override Money SellNetAmount
        {
            get
            {
                // Runs the guarded link setup before computing, so the expense watch is in place
                // once this value has been read.
                m_PropertyChangedLinksGuard.InvokeCallback();

                return FinalMarketExposure - SelectedSellTradeExpenses.TotalTradeExpenseAmountInTradeCurrency;
            }
        }

        public override Money ProfitLoss
        {
            get
            {
                // Any position type other than Long is treated as short. Example: BuyNetAmount
                // 10010 and SellNetAmount 10490 give 480 when long and -480 otherwise.
                switch (PositionType)
                {
                    case PositionType.Long: return SellNetAmount - BuyNetAmount;
                    default: return BuyNetAmount - SellNetAmount;
                }
            }
        }

        public override decimal? PercentProfitLoss
        {
            // Profit is measured against Margin, not against the full exposure, so leverage
            // magnifies the percentage. The result is nullable.
            get { return DecimalMath.SafeDivideNullable(ProfitLoss.Value, Margin.Value); }
        }

        public override Money OriginalRisk
        {
            get
            {
                // Without a stop loss the whole initial exposure counts as risk. Unlike
                // ValueAtRisk, this figure is not clamped at zero.
                if (HasStopLoss)
                {
                    switch (PositionType)
                    {
                        case PositionType.Long: return InitialMarketExposure - ComputeMarketExposure(StopLoss);
                        default: return ComputeMarketExposure(StopLoss) - InitialMarketExposure;
                    }
                }

                return InitialMarketExposure;
            }
        }

        public override Money ValueAtRisk
        {
            get
            {
                if (HasStopLoss)
                {
                    Money valueAtRisk;

                    switch (PositionType)
                    {
                        case PositionType.Long:
                            valueAtRisk = FinalMarketExposure - ComputeMarketExposure(StopLoss);
                            break;

                        default:
                            valueAtRisk = ComputeMarketExposure(StopLoss) - FinalMarketExposure;
                            break;
                    }

                    // A negative result means the current price has already moved past the stop.
                    // Example: long with stop exposure 9800 and final exposure 9700 gives -100,
                    // which becomes zero money in the same currency; a final exposure of 10500
                    // gives 700.
                    if (valueAtRisk.Value < 0) return new Money(valueAtRisk.Currency);
                    else return valueAtRisk;
                }

                return FinalMarketExposure;
            }
        }

        public override decimal? RiskToRewardRatio
        {
            // Divides the realised or open profit by the risk fixed at entry, OriginalRisk, rather
            // than by the current ValueAtRisk.
            get { return DecimalMath.SafeDivideNullable(ProfitLoss.Value, OriginalRisk.Value); }
        }
    }
}
