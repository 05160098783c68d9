/*
 * Computes the money figures of a share trade from unit price times quantity plus trade expenses.
 * The sign of each figure follows whether the position is long or short. The trade is either only
 * opened or opened with a close quantity. The property dependency tree tells the base which
 * derived values to re-notify: SelectedSellPrice feeds FinalMarketExposure, which feeds
 * SellNetAmount and ValueAtRisk, and SellNetAmount feeds ProfitLoss and then PercentProfitLoss and
 * RiskToRewardRatio. Reading SellNetAmount invokes a guarded callback that links the sell expense
 * total to SellNetAmount's notification.
 */
using PortfolioManager.DatabaseModel;
using PortfolioManager.Util;
using PortfolioManager.Util.PropertyChangedLinker;

namespace PortfolioManager.BusinessModel
{
    public sealed class ShareTrade : TradeBase
    {
        //member vars
        private CallbackGuard propertyChangedLinksGuard;

        //constructors
        public ShareTrade(IBusinessModelState businessModelState, OpenShareTradeObject openShareTradeObject, decimal quantity,
            decimal openTradePriceAdjustmentRatio, decimal openTradeExpensesAdjustmentRatio)
            : base(businessModelState, openShareTradeObject, quantity, openTradePriceAdjustmentRatio, openTradeExpensesAdjustmentRatio)
        {
            Initialize();
        }

        public ShareTrade(IBusinessModelState businessModelState, OpenShareTradeObject openShareTradeObject, 
            decimal openTradePriceAdjustmentRatio, decimal openTradeExpensesAdjustmentRatio, CloseTradeQuantityObject closeTradeQuantityObject,
            CloseShareTradeObject closeShareTradeObject, decimal closeTradeExpensesAdjustmentRatio) 
            : base(businessModelState, openShareTradeObject, openTradePriceAdjustmentRatio, openTradeExpensesAdjustmentRatio, closeTradeQuantityObject, 
                closeShareTradeObject, closeTradeExpensesAdjustmentRatio)
        {
            Initialize();
        }

        //methods
        private void Initialize()
        {
            // The guard is only created here, and the link set-up is triggered from the
            // SellNetAmount getter.
            propertyChangedLinksGuard = new CallbackGuard(InitializePropertyChangedLinks);
        }

        protected override void InitializePropertyDependencyTree(PropertyDependencyTree<string, string> propertyDependencyTree)
        {
            base.InitializePropertyDependencyTree(propertyDependencyTree);
            // Each pair names a derived property first and the property it is computed from
            // second.
            this.AddPropertyDependency(propertyDependencyTree, () => FinalMarketExposure, () => SelectedSellPrice);
            this.AddPropertyDependency(propertyDependencyTree, () => ProfitLoss, () => SellNetAmount);
            this.AddPropertyDependency(propertyDependencyTree, () => ValueAtRisk, () => FinalMarketExposure);
            this.AddPropertyDependency(propertyDependencyTree, () => SellNetAmount, () => FinalMarketExposure);
            this.AddPropertyDependency(propertyDependencyTree, () => PercentProfitLoss, () => ProfitLoss);
            this.AddPropertyDependency(propertyDependencyTree, () => RiskToRewardRatio, () => ProfitLoss);
        }

        //properties
        public OpenShareTradeObject OpenShareTradeObject => (OpenShareTradeObject)OpenTradeBaseObject;

        public OpenShareTradeTransactionType TransactionType => OpenShareTradeObject.TransactionType;

        #region Money properties
        /// <summary>
        /// Example: 100 shares with a cost basis of 10 give an exposure of 1000, and with 5 in
        /// expenses the buy net amount is 1005.
        /// </summary>
        public override Money BuyNetAmount => InitialMarketExposure + BuyTradeExpenses.TotalTradeExpenseAmountInTradeCurrency;

        public override Money SellNetAmount
        {
            get
            {
                propertyChangedLinksGuard.InvokeCallback();
                // Expenses reduce sale proceeds, so 100 shares sold at 12 with 5 in expenses give
                // 1200 - 5 = 1195.
                return FinalMarketExposure - SelectedSellTradeExpenses.TotalTradeExpenseAmountInTradeCurrency;
            }
        }

        public override Money ProfitLoss
        {
            get
            {
                // Long: 1195 - 1005 = 190. Short with the same figures: 1005 - 1195 = -190.
                if (PositionType == PositionType.Long)
                {
                    return SellNetAmount - BuyNetAmount;
                }
                return BuyNetAmount - SellNetAmount;
            }
        }
        /// <summary>
        /// Profit is divided by the margin through the nullable safe divide, for example 190 / 1005
        /// ≈ 0.189.
        /// </summary>
        public override decimal? PercentProfitLoss => DecimalMath.SafeDivideNullable(ProfitLoss.Value, Margin.Value);

        /// <summary>
        /// Margin is the whole buy net amount, expenses included.
        /// </summary>
        public override Money Margin => BuyNetAmount;

        public override Money InitialMarketExposure => CalculateMarketExposureForPrice(CostBasisPrice);

        public override Money FinalMarketExposure => CalculateMarketExposureForPrice(SelectedSellPrice);

        public override Money OriginalRisk
        {
            get
            {
                //no stop loss check
                if (HasStopLoss == false)
                {
                    // Without a stop loss, the full initial exposure counts as risk.
                    return InitialMarketExposure;
                }

                //depends on long or short position
                if (PositionType == PositionType.Long)
                {
                    // Long example: 100 shares bought at 10 with a stop at 9 give 1000 - 900 =
                    // 100.
                    return InitialMarketExposure - CalculateMarketExposureForPrice(StopLoss);
                }
                // A short's stop sits above entry, so the stop exposure is larger and the
                // subtraction is reversed.
                return CalculateMarketExposureForPrice(StopLoss) - InitialMarketExposure; 
            }
        }

        public override Money ValueAtRisk
        {
            get
            {
                if (HasStopLoss)
                {
                    Money valueAtRisk;
                    
                    if (PositionType == PositionType.Long)
                    {
                        valueAtRisk = FinalMarketExposure - CalculateMarketExposureForPrice(StopLoss);
                    }
                    else
                    {
                        valueAtRisk = CalculateMarketExposureForPrice(StopLoss) - FinalMarketExposure;
                    }
                    
                    // Example: a long at a current price of 8 with a stop at 9 gives 800 - 900 =
                    // -100. That result is replaced by a Money carrying only the currency rather
                    // than a negative value.
                    if (valueAtRisk.Value < 0)
                    {
                        return new Money(valueAtRisk.Currency);
                    }

                    return valueAtRisk;
                }
                // With no stop loss, the whole current exposure is reported as at risk.
                return FinalMarketExposure;
            }
        }

        /// <summary>
        /// Profit is divided by the original risk, for example 190 / 100 = 1.9.
        /// </summary>
        public override decimal? RiskToRewardRatio => DecimalMath.SafeDivideNullable(ProfitLoss.Value, OriginalRisk.Value);
        #endregion

        //methods
        private Money CalculateMarketExposureForPrice(Money unitPrice)
        {
            var marketExposure = unitPrice * Quantity;

            return marketExposure;
        }

        private void InitializePropertyChangedLinks()
        {
            // Ties a change of the selected sell expenses' total to a change notification for
            // SellNetAmount.
            GetPropertyChangedLinks().WatchShallow<ShareTrade, Money, Money>(this, x => x.SelectedSellTradeExpenses.TotalTradeExpenseAmountInTradeCurrency, () => SellNetAmount);
        }
    }
}
