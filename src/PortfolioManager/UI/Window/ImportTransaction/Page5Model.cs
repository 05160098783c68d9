/*
 * Holds bindable selections for an account, trade groups, a brokerage formula and a close-trade
 * assignment strategy. The constructor fills two of them, so the page starts with an empty group
 * list and the user's stored strategy. The account and the formula stay null until they are
 * chosen. Every setter goes through the base class's SetProperty.
 */
using System.Collections.Generic;
using System.Diagnostics;
using PortfolioManager.DatabaseModel;
using PortfolioManager.Util.Binding;
using PortfolioManager.Core;
using MarketObject = PortfolioManager.DatabaseModel.MarketObject;

namespace PortfolioManager.UI.Window.ImportTransaction
{
	public class Page5Model : SimpleBindableObject
	{
		#region private fields

		private AccountObject _selectedAccountObject;
		/// <summary>
		/// Only replacing the whole list goes through the setter; adding or removing items in the
		/// current list does not.
		/// </summary>
		private IList<TradeGroupObject> _selectedTradeGroupObjects;
		private BrokerageFormulaObject _selectedBrokerageFormulaObject;
		private CloseTradeAssignmentStrategyType _selectedCloseTradeAssignmentStrategyType;
		
		#endregion

		#region constructor


		public Page5Model()
		{
			// An empty list lets readers enumerate the groups without a null check, unless a
			// caller later assigns null.
			_selectedTradeGroupObjects = new List<TradeGroupObject>();
			// The strategy is read once from the shared settings instance when the object is
			// built. If the setting is reassigned afterwards, this field does not change.
			_selectedCloseTradeAssignmentStrategyType = AppSettingsStore.Instance.UserPortfolioManagementSettings.CloseTradeAssignmentStrategyType;
		}

		#endregion

		#region public props

		public AccountObject SelectedAccountObject
		{
			[DebuggerStepThrough]
			get { return _selectedAccountObject; }
			[DebuggerStepThrough]
			set { SetProperty(ref _selectedAccountObject, value, () => GetPropertyName(() => SelectedAccountObject), new { SelectedAccountObject }); }
		}

		public IList<TradeGroupObject> SelectedTradeGroupObjects
		{
			[DebuggerStepThrough]
			get { return _selectedTradeGroupObjects; }
			[DebuggerStepThrough]
			set { SetProperty(ref _selectedTradeGroupObjects, value, () => GetPropertyName(() => SelectedTradeGroupObjects), new { SelectedTradeGroupObjects }); }
		}

		public BrokerageFormulaObject SelectedBrokerageFormulaObject
		{
			[DebuggerStepThrough]
			get { return _selectedBrokerageFormulaObject; }
			[DebuggerStepThrough]
			set { SetProperty(ref _selectedBrokerageFormulaObject, value, () => GetPropertyName(() => SelectedBrokerageFormulaObject), new { SelectedBrokerageFormulaObject }); }
		}

		public CloseTradeAssignmentStrategyType SelectedCloseTradeAssignmentStrategyType
		{
			[DebuggerStepThrough]
			get { return _selectedCloseTradeAssignmentStrategyType; }
			[DebuggerStepThrough]
			set { SetProperty(ref _selectedCloseTradeAssignmentStrategyType, value, () => GetPropertyName(() => SelectedCloseTradeAssignmentStrategyType), new { SelectedCloseTradeAssignmentStrategyType }); }
		}

		#endregion
	}
}
