using System;
using System.Collections.Generic;
using System.ComponentModel;
using PortfolioManager.DatabaseModel;
using PortfolioManager.Util.Binding;

namespace PortfolioManager.UI.Window.SelectTradeFilter
{
    /// <summary>
    /// Edit state is kept as a whole struct so that one assignment can save or restore every filter
    /// field together.
    /// </summary>
    public class TradesFilterModel : SimpleBindableObject, IEditableObject
    {
        /// <summary>
        /// Work with value copy.
        /// If you need a working copy, call MakeWorkingCopy
        /// </summary>
        private TradeFilterState _value;
        /// <summary>
        /// Each BeginEdit pushes one saved state, so nested edits unwind in reverse order.
        /// </summary>
        private readonly Stack<TradeFilterState> _items;

        public TradesFilterModel()
        {
            _items = new Stack<TradeFilterState>();
        }

        /// <summary>
        /// This method will return a TradesFilterSnapshot built from this model.
        /// </summary>
        public TradesFilterSnapshot MakeWorkingCopy()
        {
            return new TradesFilterSnapshot(this);
        }

        #region Watch List

        public bool IsWatchListSelected
        {
            get { return _value.isWatchListSelected; }
            // This refers to a field of the struct stored in _value, so the setter changes the
            // model's own state rather than a copy.
            set { this.SetProperty(ref _value.isWatchListSelected, value, () => IsWatchListSelected); }
        }

        public ModelKey<WatchListObject> SelectedWatchListObjectID
        {
            get { return _value.selectedWatchListObjectId; }
            set { this.SetProperty(ref _value.selectedWatchListObjectId, value, () => SelectedWatchListObjectID); }
        }

        #endregion

        #region Trade Group

        public bool IsTradeGroupSelected
        {
            get { return _value.isTradeGroupSelected; }
            set { this.SetProperty(ref _value.isTradeGroupSelected, value, () => IsTradeGroupSelected); }
        }

        /// <summary>
        /// Only the list reference is part of the saved state. Items added to or removed from the
        /// same list stay changed after CancelEdit.
        /// </summary>
        public IList<ModelKey<TradeGroupObject>> SelectedTradeGroupObjectIDs
        {
            get { return _value.selectedTradeGroupObjectIds; }
            set { this.SetProperty(ref _value.selectedTradeGroupObjectIds, value, () => SelectedTradeGroupObjectIDs); }
        }

        #endregion

        #region Trade Group Union

        public bool IsTradeGroupUnionSelected
        {
            get { return _value.tradeGroupUnionSelected; }
            set { this.SetProperty(ref _value.tradeGroupUnionSelected, value, () => IsTradeGroupUnionSelected); }
        }

        public IList<ModelKey<TradeGroupUnionObject>> SelectedTradeGroupUnionObjectIDs
        {
            get { return _value.selectedTradeGroupUnionObjectIds; }
            set { this.SetProperty(ref _value.selectedTradeGroupUnionObjectIds, value, () => SelectedTradeGroupUnionObjectIDs); }
        }

        #endregion

        #region Position Type

        public bool IsPositionTypeSelected
        {
            get { return _value.isPositionTypeSelected; }
            set { this.SetProperty(ref _value.isPositionTypeSelected, value, () => IsPositionTypeSelected); }
        }

        public PositionType SelectedPositionType
        {
            get { return _value.selectedPositionType; }
            set { this.SetProperty(ref _value.selectedPositionType, value, () => SelectedPositionType); }
        }

        #endregion

        #region Intrument Type

        public bool IsInstrumentTypeSelected
        {
            get { return _value.isInstrumentTypeSelected; }
            set { this.SetProperty(ref _value.isInstrumentTypeSelected, value, () => IsInstrumentTypeSelected); }
        }

        public InstrumentType SelectedInstrumentType
        {
            get { return _value.selectedInstrumentType; }
            set { this.SetProperty(ref _value.selectedInstrumentType, value, () => SelectedInstrumentType); }
        }

        #endregion

        #region IEditableObject

        public void BeginEdit()
        {
            // Pushing the struct copies its fields, so later setter calls do not change the saved
            // entry.
            _items.Push(_value);
        }

        /// <summary>
        /// This drops the saved state and keeps the current values. Calling it with no matching
        /// BeginEdit makes Stack.Pop throw InvalidOperationException.
        /// </summary>
        public void EndEdit()
        {
            _items.Pop();
        }

        /// <summary>
        /// This restores the state saved by the latest BeginEdit, and it throws
        /// InvalidOperationException when none is pending. The assignment goes straight to the
        /// field, so an empty property name then tells bindings that every value may have changed.
        /// </summary>
        public void CancelEdit()
        {
            _value = _items.Pop();
            this.RaisePropertyChanged(string.Empty);
        }

        #endregion

        /// <summary>
        /// This must stay a value type. Its copy-on-assign behaviour is what makes BeginEdit
        /// produce a snapshot.
        /// </summary>
        private struct TradeFilterState
        {
            public bool isWatchListSelected;
            public ModelKey<WatchListObject> selectedWatchListObjectId;
            public bool isTradeGroupSelected;
            public IList<ModelKey<TradeGroupObject>> selectedTradeGroupObjectIds;
            public bool tradeGroupUnionSelected;
            public IList<ModelKey<TradeGroupUnionObject>> selectedTradeGroupUnionObjectIds;
            public bool isPositionTypeSelected;
            public PositionType selectedPositionType;
            public bool isInstrumentTypeSelected;
            public InstrumentType selectedInstrumentType;
        }
    }
}
