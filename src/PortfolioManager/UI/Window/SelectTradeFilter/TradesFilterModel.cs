/*
 * Keeps the trade filter choices a window binds to: for watch list, trade group, trade group
 * union, position type and instrument type, a selection flag paired with a chosen key or list of
 * keys. Every value lives in one private struct, and each property reads or writes its own field
 * of it directly through SetProperty. The IEditableObject methods keep copies of that struct on a
 * stack: BeginEdit saves one, EndEdit drops it and CancelEdit puts it back. Each BeginEdit needs
 * exactly one matching EndEdit or CancelEdit.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using PortfolioManager.DatabaseModel;
using PortfolioManager.Util.Binding;

namespace PortfolioManager.UI.Window.SelectTradeFilter
{
    public class TradesFilterModel : SimpleBindableObject, IEditableObject
    {
        /// <summary>
        /// Work with value copy.
        /// If you need a working copy, call MakeWorkingCopy
        /// </summary>
        private TradeFilterState _state;
        /// <summary>
        /// Saved copies of _state, newest on top; each BeginEdit adds one and each EndEdit or
        /// CancelEdit removes one, so nested edits unwind in reverse order.
        /// </summary>
        private readonly Stack<TradeFilterState> _savedStates;

        public TradesFilterModel()
        {
            _savedStates = new Stack<TradeFilterState>();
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
            get { return _state.isWatchListSelected; }
            // This refers to a field of the struct stored in _state, so the setter changes the
            // model's own state rather than a copy.
            set { this.SetProperty(ref _state.isWatchListSelected, value, () => IsWatchListSelected); }
        }

        public ModelKey<WatchListObject> SelectedWatchListObjectID
        {
            get { return _state.selectedWatchListObjectId; }
            set { this.SetProperty(ref _state.selectedWatchListObjectId, value, () => SelectedWatchListObjectID); }
        }

        #endregion

        #region Trade Group

        public bool IsTradeGroupSelected
        {
            get { return _state.isTradeGroupSelected; }
            set { this.SetProperty(ref _state.isTradeGroupSelected, value, () => IsTradeGroupSelected); }
        }

        /// <summary>
        /// Null until assigned, because the state struct starts at its default; the list is stored
        /// by reference, not copied.
        /// </summary>
        public IList<ModelKey<TradeGroupObject>> SelectedTradeGroupObjectIDs
        {
            get { return _state.selectedTradeGroupObjectIds; }
            set { this.SetProperty(ref _state.selectedTradeGroupObjectIds, value, () => SelectedTradeGroupObjectIDs); }
        }

        #endregion

        #region Trade Group Union

        public bool IsTradeGroupUnionSelected
        {
            get { return _state.tradeGroupUnionSelected; }
            set { this.SetProperty(ref _state.tradeGroupUnionSelected, value, () => IsTradeGroupUnionSelected); }
        }

        /// <summary>
        /// Like the trade group list, this is null at first and held by reference.
        /// </summary>
        public IList<ModelKey<TradeGroupUnionObject>> SelectedTradeGroupUnionObjectIDs
        {
            get { return _state.selectedTradeGroupUnionObjectIds; }
            set { this.SetProperty(ref _state.selectedTradeGroupUnionObjectIds, value, () => SelectedTradeGroupUnionObjectIDs); }
        }

        #endregion

        #region Position Type

        public bool IsPositionTypeSelected
        {
            get { return _state.isPositionTypeSelected; }
            set { this.SetProperty(ref _state.isPositionTypeSelected, value, () => IsPositionTypeSelected); }
        }

        public PositionType SelectedPositionType
        {
            get { return _state.selectedPositionType; }
            set { this.SetProperty(ref _state.selectedPositionType, value, () => SelectedPositionType); }
        }

        #endregion

        #region Intrument Type

        public bool IsInstrumentTypeSelected
        {
            get { return _state.isInstrumentTypeSelected; }
            set { this.SetProperty(ref _state.isInstrumentTypeSelected, value, () => IsInstrumentTypeSelected); }
        }

        public InstrumentType SelectedInstrumentType
        {
            get { return _state.selectedInstrumentType; }
            set { this.SetProperty(ref _state.selectedInstrumentType, value, () => SelectedInstrumentType); }
        }

        #endregion

        #region IEditableObject

        /// <summary>
        /// Pushing a struct stores a copy of every field, so later property changes leave the saved
        /// copy alone; the two lists are copied only as references, so items added to or removed
        /// from them are not undone by CancelEdit.
        /// </summary>
        public void BeginEdit()
        {
            _savedStates.Push(_state);
        }

        /// <summary>
        /// Property changes were already applied live, so committing only discards the saved copy;
        /// with no pending BeginEdit, Stack.Pop throws InvalidOperationException.
        /// </summary>
        public void EndEdit()
        {
            _savedStates.Pop();
        }

        /// <summary>
        /// This restores the state saved by the latest BeginEdit, and it throws
        /// InvalidOperationException when none is pending. The assignment goes straight to the
        /// field, so an empty property name then tells bindings that every value may have changed.
        /// </summary>
        public void CancelEdit()
        {
            _state = _savedStates.Pop();
            this.RaisePropertyChanged(string.Empty);
        }

        #endregion

        /// <summary>
        /// A value type, so assigning or pushing it copies all ten fields at once; by default the
        /// flags are false and the two lists are null.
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
