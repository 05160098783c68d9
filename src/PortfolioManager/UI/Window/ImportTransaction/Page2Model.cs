/*
 * Holds four bindable default choices: an ordinary market object, an FX market object, an
 * instrument type and a position type. Each value lives in a private field and is changed through
 * its property setter. Every setter passes four things to the base class's SetProperty: the field
 * by reference, the new value, a lambda naming the property, and an anonymous object built from
 * the getter. The class adds no logic of its own.
 */
using System.Diagnostics;
using PortfolioManager.DatabaseModel;
using PortfolioManager.Util.Binding;
using MarketObject = PortfolioManager.DatabaseModel.MarketObject;

namespace PortfolioManager.UI.Window.ImportTransaction
{
	public class Page2Model : SimpleBindableObject
	{
		#region fields

		/// <summary>
		/// Both market-object fields stay null until a caller assigns them, so code that reads
		/// these defaults must allow for an unset choice.
		/// </summary>
		private MarketObject _selectedDefaultOrdinaryMarketObject;
		private MarketObject _selectedDefaultFxMarketObject;
		private InstrumentType _selectedDefaultInstrumentType;
		private PositionType _selectedDefaultPositionType;

		#endregion

		#region props

		public MarketObject SelectedDefaultOrdinaryMarketObject
		{
			// DebuggerStepThrough makes the debugger step over these accessors instead of into
			// them.
			[DebuggerStepThrough]
			get { return _selectedDefaultOrdinaryMarketObject; }
			// The anonymous object new { SelectedDefaultOrdinaryMarketObject } is evaluated as an
			// argument before SetProperty runs, so it carries the old value, not the one being
			// assigned.
			[DebuggerStepThrough]
			set { SetProperty(ref _selectedDefaultOrdinaryMarketObject, value, () => GetPropertyName(() => SelectedDefaultOrdinaryMarketObject), new { SelectedDefaultOrdinaryMarketObject }); }
		}

		public MarketObject SelectedDefaultFxMarketObject
		{
			[DebuggerStepThrough]
			get { return _selectedDefaultFxMarketObject; }
			[DebuggerStepThrough]
			set { SetProperty(ref _selectedDefaultFxMarketObject, value, () => GetPropertyName(() => SelectedDefaultFxMarketObject), new { SelectedDefaultFxMarketObject }); }
		}


		public InstrumentType SelectedDefaultInstrumentType
		{
			[DebuggerStepThrough]
			get { return _selectedDefaultInstrumentType; }
			[DebuggerStepThrough]
			set { SetProperty(ref _selectedDefaultInstrumentType, value, () => GetPropertyName(() => SelectedDefaultInstrumentType), new { SelectedDefaultInstrumentType }); }
		}

		public PositionType SelectedDefaultPositionType
		{
			[DebuggerStepThrough]
			get { return _selectedDefaultPositionType; }
			[DebuggerStepThrough]
			set { SetProperty(ref _selectedDefaultPositionType, value, () => GetPropertyName(() => SelectedDefaultPositionType), new { SelectedDefaultPositionType }); }
		}

		#endregion
	}
}
