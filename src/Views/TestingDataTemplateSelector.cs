/*
 * Picks a WPF data template for each testing value by its exact runtime type, mapping each listed
 * value class to one template property set from outside. Matching uses type equality, not
 * assignability, so an instance of a subclass of a listed type matches none of the checks. A null
 * item, or an item of an unlisted type, falls back to the base DataTemplateSelector, which returns
 * null.
 */
using PortfolioManager.DatabaseModel.Formula;
using System;
using System.Windows;
using System.Windows.Controls;

namespace Views
{
    public sealed class TestingDataTemplateSelector : DataTemplateSelector
    {
        /// <summary>
        /// An unset template property is null, and that null is what SelectTemplate returns for its
        /// matching type.
        /// </summary>
        public DataTemplate IntegerTemplate { get; set; }
        public DataTemplate DoubleTemplate { get; set; }
        public DataTemplate DecimalTemplate { get; set; }
        public DataTemplate StringTemplate { get; set; }
        public DataTemplate BoolTemplate { get; set; }
        public DataTemplate DateTimeTemplate { get; set; }
        public DataTemplate MarketTemplate { get; set; }
        public DataTemplate TickerTemplate { get; set; }
        public DataTemplate AccountTemplate { get; set; }
        public DataTemplate TradeGroupTemplate { get; set; }
        /// <summary>
        /// This is separate from TradeGroupTemplate: TradeGroupsTestingValueObject is a distinct
        /// class and selects this property.
        /// </summary>
        public DataTemplate TradeGroupsTemplate { get; set; }
        public DataTemplate CurrencyTemplate { get; set; }
        public DataTemplate WatchListTemplate { get; set; }
           
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            if (item != null)
            {
                // GetType gives the concrete class, so for example an object derived from
                // IntegerTestingValueObject fails every check below and reaches the base call.
                Type objType = item.GetType();

                if (typeof(IntegerTestingValueObject) == objType)
                {
                    return IntegerTemplate;
                }
                if (typeof(DoubleTestingValueObject) == objType)
                {
                    return DoubleTemplate;
                }
                if (typeof(DecimalTestingValueObject) == objType)
                {
                    return DecimalTemplate;
                }
                if (typeof(StringTestingValueObject) == objType)
                {
                    return StringTemplate;
                }
                if (typeof(BoolTestingValueObject) == objType)
                {
                    return BoolTemplate;
                }
                if (typeof(DateTimeTestingValueObject) == objType)
                {
                    return DateTimeTemplate;
                }
                if (typeof(MarketTestingValueObject) == objType)
                {
                    return MarketTemplate;
                }
                if (typeof(TickerTestingValueObject) == objType)
                {
                    return TickerTemplate;
                }
                if (typeof(AccountTestingValueObject) == objType)
                {
                    return AccountTemplate;
                }
                if (typeof(TradeGroupTestingValueObject) == objType)
                {
                    return TradeGroupTemplate;
                }
                if (typeof(TradeGroupsTestingValueObject) == objType)
                {
                    return TradeGroupsTemplate;
                }
                if (typeof(CurrencyTestingValueObject) == objType)
                {
                    return CurrencyTemplate;
                }
                if (typeof(WatchListParameterObject) == objType)
                {
                    return WatchListTemplate;
                }
                // Reached by a non-null item whose type matches none of the checks above.
                return base.SelectTemplate(item, container);
            }
            // Reached only when the item is null.
            return base.SelectTemplate(item, container);
        }
    }

}
