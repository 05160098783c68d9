/*
 * Holds the inputs of a stock split adjustment form as bindable properties: the chosen stock, an
 * effective time, quantities before and after the split, a rounding mode and an all-users flag.
 * Every setter hands the inherited SetProperty the backing field by ref, the new value, a lambda
 * naming the property and an anonymous object, so the base class treats each change the same way.
 * No property reads or updates another.
 */
using System;
using PortfolioManager.DatabaseModel;
using PortfolioManager.Util.Binding;

namespace PortfolioManager.UI.Window.Trade.Adjustment.StockSplit
{
    public class StockSplitModel : SimpleBindableObject
    {
        private StockTickerObject _selectedStockTickerObject;

        private DateTime _effectiveDateTime;
        private decimal _originalQuantity;
        private decimal _newQuantity;
        private RoundingType _roundingType;
        private bool _applyToAllUsers;

        /// <summary>
        /// Defaults go through the property setters rather than the fields, so they pass through
        /// SetProperty just as user edits do. EffectiveDateTime takes the local clock time,
        /// including time of day, and rounding starts at Down.
        /// </summary>
        public StockSplitModel()
        {
            EffectiveDateTime = DateTime.Now;
            RoundingType = RoundingType.Down;
        }

        public StockTickerObject SelectedStockTickerObject
        {
            get => _selectedStockTickerObject;
            // The anonymous object is built from the getter before SetProperty runs, so it carries
            // the value held before this assignment, not the incoming one.
            set => SetProperty(ref _selectedStockTickerObject, value, () => GetPropertyName(() => SelectedStockTickerObject), new { SelectedStockTickerObject });
        }

        public DateTime EffectiveDateTime
        {
            get => _effectiveDateTime;
            set => SetProperty(ref _effectiveDateTime, value, () => GetPropertyName(() => EffectiveDateTime), new { EffectiveDateTime });
        }

        public decimal OriginalQuantity
        {
            get => _originalQuantity;
            set => SetProperty(ref _originalQuantity, value, () => GetPropertyName(() => OriginalQuantity), new { OriginalQuantity });
        }

        public decimal NewQuantity
        {
            get => _newQuantity;
            set => SetProperty(ref _newQuantity, value, () => GetPropertyName(() => NewQuantity), new { NewQuantity });
        }

        public RoundingType RoundingType
        {
            get => _roundingType;
            set => SetProperty(ref _roundingType, value, () => GetPropertyName(() => RoundingType), new { RoundingType });
        }

        public bool ApplyToAllUsers
        {
            get => _applyToAllUsers;
            set => SetProperty(ref _applyToAllUsers, value, () => GetPropertyName(() => ApplyToAllUsers), new { ApplyToAllUsers });
        }
    }
}
