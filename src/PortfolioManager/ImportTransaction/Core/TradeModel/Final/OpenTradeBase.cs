/*
 * Base for the opened trade types. It keeps the trade's group objects and brokerage formula as
 * properties set through SetProperty, and ties close quantities back to this open trade through a
 * list watcher created once per instance.
 */
using System.Collections.Generic;
using PortfolioManager.ImportTransaction.Core.TradeModel.Interface;
using PortfolioManager.Validation.Validator;
using PortfolioManager.DatabaseModel;

namespace PortfolioManager.ImportTransaction.Core.TradeModel.Final
{
    public abstract class OpenTradeBase : TradeBase
    {
        private readonly ListChangeWatcher<CloseTradeQuantity, OpenTradeBase> _closeTradeQuantities;
      
        private IList<TradeGroupObject> _tradeGroupObjects;
        private BrokerageFormulaObject _brokerageFormula;

        protected OpenTradeBase()
        {
            // The watcher receives this trade, the inherited CloseTradeQuantities list and a
            // lambda that sets a close quantity's OpenTradeBase to the trade passed in, which here
            // is this instance.
            _closeTradeQuantities = new ListChangeWatcher<CloseTradeQuantity, OpenTradeBase>(this, this.CloseTradeQuantities, (a, b) => a.OpenTradeBase = b);
        }

        public IList<TradeGroupObject> TradeGroupObjects
        {
            get
            {
                return _tradeGroupObjects;
            }
            set
            {
                this.SetProperty(ref _tradeGroupObjects, value, () => this.GetPropertyName(() => TradeGroupObjects), new { TradeGroupObjects });
            }
        }

		public BrokerageFormulaObject BrokerageFormulaObject
		{
			get
			{
				return _brokerageFormula;
			}
			set
			{
				this.SetProperty(ref _brokerageFormula, value, () => this.GetPropertyName(() => BrokerageFormulaObject), new { BrokerageFormulaObject });
			}
		}
	}
}
