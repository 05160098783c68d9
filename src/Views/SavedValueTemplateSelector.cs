/*
 * Chooses which DataTemplate WPF uses to show a saved value, by looking at the exact runtime class
 * of the item. A holder declares the selector, usually in XAML, and sets up to fourteen template
 * properties, one per saved-value class from the Formula model. WPF then calls SelectTemplate for
 * each item, which returns the matching property. Items of any other class, and null items, fall
 * through to the base DataTemplateSelector. That base normally returns null, so WPF uses its
 * default presentation.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using PortfolioManager.DatabaseModel.Formula;

namespace Views
{
    /// <summary>
    /// Only holds the templates and maps classes to them; it creates no templates itself. Any
    /// property left unset yields null for its class, just like an unknown class.
    /// </summary>
    public sealed class SavedValueTemplateSelector : DataTemplateSelector
    {
        /// <summary>
        /// Each backing field starts as null and changes only through its property setter. The
        /// class holds no other state.
        /// </summary>
        private DataTemplate integerTemplate;

        private DataTemplate stringTemplate;

        private DataTemplate doubleTemplate;

        private DataTemplate decimalTemplate;

        private DataTemplate boolTemplate;

        private DataTemplate dateTimeTemplate;

        private DataTemplate accountTemplate;

        private DataTemplate watchListTemplate;

        private DataTemplate tradeGroupTemplate;

        private DataTemplate tradeGroupsTemplate;

        private DataTemplate tradeGroupUnionTemplate;

        private DataTemplate tradeGroupUnionsTemplate;

        private DataTemplate currencyTemplate;

        private DataTemplate tickerTemplate;

        /// <summary>
        /// These are plain CLR properties, not dependency properties, so they raise no change
        /// notification and cannot be targets of a binding. Assign them once, for example with
        /// StaticResource in XAML, before the selector is first used. Templates already chosen are
        /// not re-selected when a property changes later.
        /// </summary>
        public DataTemplate IntegerTemplate
        {
            get
            {
                return this.integerTemplate;
            }
            set
            {
                this.integerTemplate=value;
            }
        }

        public DataTemplate StringTemplate
        {
            get
            {
                return this.stringTemplate;
            }
            set
            {
                this.stringTemplate=value;
            }
        }

        public DataTemplate DoubleTemplate
        {
            get
            {
                return this.doubleTemplate;
            }
            set
            {
                this.doubleTemplate=value;
            }
        }

        public DataTemplate DecimalTemplate
        {
            get
            {
                return this.decimalTemplate;
            }
            set
            {
                this.decimalTemplate=value;
            }
        }

        /// <summary>
        /// Returned only for BoolSavedValueObject items.
        /// </summary>
        public DataTemplate BoolTemplate
        {
            get
            {
                return this.boolTemplate;
            }
            set
            {
                this.boolTemplate=value;
            }
        }

        public DataTemplate DateTimeTemplate
        {
            get
            {
                return this.dateTimeTemplate;
            }
            set
            {
                this.dateTimeTemplate=value;
            }
        }

        public DataTemplate AccountTemplate
        {
            get
            {
                return this.accountTemplate;
            }
            set
            {
                this.accountTemplate=value;
            }
        }

        public DataTemplate WatchListTemplate
        {
            get
            {
                return this.watchListTemplate;
            }
            set
            {
                this.watchListTemplate=value;
            }
        }

        public DataTemplate TradeGroupTemplate
        {
            get
            {
                return this.tradeGroupTemplate;
            }
            set
            {
                this.tradeGroupTemplate=value;
            }
        }

        /// <summary>
        /// Selected for TradeGroupsSavedValueObject, the plural class. It is kept apart from
        /// TradeGroupTemplate because matching is by exact class, not by name or base type.
        /// </summary>
        public DataTemplate TradeGroupsTemplate
        {
            get
            {
                return this.tradeGroupsTemplate;
            }
            set
            {
                this.tradeGroupsTemplate=value;
            }
        }

        public DataTemplate TradeGroupUnionTemplate
        {
            get
            {
                return this.tradeGroupUnionTemplate;
            }
            set
            {
                this.tradeGroupUnionTemplate=value;
            }
        }

        /// <summary>
        /// Serves TradeGroupUnionsSavedValueObject. The singular TradeGroupUnionSavedValueObject
        /// goes to TradeGroupUnionTemplate instead.
        /// </summary>
        public DataTemplate TradeGroupUnionsTemplate
        {
            get
            {
                return this.tradeGroupUnionsTemplate;
            }
            set
            {
                this.tradeGroupUnionsTemplate=value;
            }
        }

        public DataTemplate CurrencyTemplate
        {
            get
            {
                return this.currencyTemplate;
            }
            set
            {
                this.currencyTemplate=value;
            }
        }

        /// <summary>
        /// Last class tested in SelectTemplate. Adding a new saved-value class needs a new property
        /// here and a new branch before the fallback.
        /// </summary>
        public DataTemplate TickerTemplate
        {
            get
            {
                return this.tickerTemplate;
            }
            set
            {
                this.tickerTemplate=value;
            }
        }

        /// <summary>
        /// Maps an item to its template with a chain of exact type comparisons and returns the
        /// first match. Each class appears once, so at most one branch can match and the order of
        /// tests does not change the result. The container argument is never inspected; it is only
        /// passed on to the base when no branch matches.
        /// </summary>
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            // A null item cannot be asked for its type, so it goes straight to the base selector
            // below.
            if(item!=null)
            {
                // GetType gives the most derived class, and the tests use == instead of is. An
                // item whose class derives from, say, IntegerSavedValueObject therefore matches
                // none of the branches. It reaches the base fallback rather than getting
                // IntegerTemplate.
                Type type=item.GetType();
                // For example, an IntegerSavedValueObject item makes this test true and returns
                // IntegerTemplate. That result is null if the property was never set.
                if (typeof(IntegerSavedValueObject)==type)
                {
                    return this.IntegerTemplate;
                }
                else
                {
                    if (typeof(DoubleSavedValueObject)==type)
                    {
                        return this.DoubleTemplate;
                    }
                    else
                    {
                        // Decimal and double saved values get separate templates, so each numeric
                        // kind can have its own editor or format.
                        if (typeof(DecimalSavedValueObject)==type)
                        {
                            return this.DecimalTemplate;
                        }
                        else
                        {
                            if (typeof(StringSavedValueObject)==type)
                            {
                                return this.StringTemplate;
                            }
                            else
                            {
                                if (typeof(BoolSavedValueObject)==type)
                                {
                                    return this.BoolTemplate;
                                }
                                else
                                {
                                    if (typeof(DateTimeSavedValueObject)==type)
                                    {
                                        return this.DateTimeTemplate;
                                    }
                                    else
                                    {
                                        // From here on the tests cover values that refer to model
                                        // entities (account, watch list, trade groups, currency,
                                        // ticker) rather than simple scalars.
                                        if (typeof(AccountSavedValueObject)==type)
                                        {
                                            return this.AccountTemplate;
                                        }
                                        else
                                        {
                                            if (typeof(WatchListSavedValueObject)==type)
                                            {
                                                return this.WatchListTemplate;
                                            }
                                            else
                                            {
                                                if (typeof(TradeGroupSavedValueObject)==type)
                                                {
                                                    return this.TradeGroupTemplate;
                                                }
                                                else
                                                {
                                                    if(typeof(TradeGroupsSavedValueObject)==type)
                                                    {
                                                        return this.TradeGroupsTemplate;
                                                    }
                                                    else
                                                    {
                                                        if (typeof(TradeGroupUnionSavedValueObject)==type)
                                                        {
                                                            return this.TradeGroupUnionTemplate;
                                                        }
                                                        else
                                                        {
                                                            if (typeof(TradeGroupUnionsSavedValueObject)==type)
                                                            {
                                                                return this.TradeGroupUnionsTemplate;
                                                            }
                                                            else
                                                            {
                                                                // CurrencySavedValueObject maps to CurrencyTemplate.
                                                                // That template is a natural place for the
                                                                // CurrencyControl editor, whose Currency dependency
                                                                // property can be bound.
                                                                if (typeof(CurrencySavedValueObject)==type)
                                                                {
                                                                    return this.CurrencyTemplate;
                                                                }
                                                                else
                                                                {
                                                                    if (typeof(TickerSavedValueObject)==type)
                                                                    {
                                                                        return this.TickerTemplate;
                                                                    }
                                                                    else
                                                                    {
                                                                        // Reached for any non-null item whose exact class is
                                                                        // none of the fourteen above. The base
                                                                        // DataTemplateSelector normally returns null here,
                                                                        // and WPF then falls back to its default display,
                                                                        // such as the item's ToString text.
                                                                        return  base.SelectTemplate(item,container);
                                                                    }
                                                                }
                                                            }
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            else
            {
                // Null items get the same base result as unrecognised classes, so an empty slot
                // shows no custom template.
                return  base.SelectTemplate(item,container);
            }
        }
    }
}
