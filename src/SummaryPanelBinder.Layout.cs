/*
 * Builds the whole summary layout in one pass. For six model types (TradesList, Account,
 * TradeGroup, TradeGroupUnion, DividendsList and TrustDistributionsList) it assembles a tree of
 * ILabelValue items and registers each tree with AddRule as an ActionRule paired with a handler.
 * Items hold lambdas, not values, so data is read later: the model given to a rule passes down the
 * tree, ItemGroup selectors pick the object their children read, SingleItem reads one property,
 * and CollectionItem turns a sequence into rows. All visible text is resolved through
 * StringResolver by integer key. One SummaryContext and one TradesList item array are reused in
 * several places.
 */
using PortfolioManager.BusinessModel;
using PortfolioManager.DatabaseModel;
using PortfolioManager.UI.ViewPanel.Summary;
using System;
using System.Collections.Generic;

public sealed partial class SummaryPanelBinder : ModelPageBase
{
    /// <summary>
    /// Builds the item trees and rules in dependency order and hands each rule to AddRule. No model
    /// data is read here: every value is a lambda that runs later against whatever object the rule
    /// receives. The trees live only in locals and reach the panel only through the rules. Two
    /// things are fixed at build time because their arguments are evaluated once, here. The first
    /// is the window passed to SummaryContext. The second is the days-held display format read from
    /// AppSettingsStore.Instance.UserGeneralSettings, so a later change to that setting is not
    /// picked up by these items unless this method runs again.
    /// </summary>
    private void BuildTradeSummaryLayout()
    {
        // Created before the trade item array because that initializer captures this local in
        // every ClickableTextPropertyBindingLabel of the four best and worst performer lists; all
        // four lists get this same instance. GetWindow() is called once, while the layout is
        // built, not each time a row is shown or clicked. Moving this line below the array would
        // not compile, since the local would be used before its declaration.
        SummaryContext summaryContext = new SummaryContext(GetWindow());

        // Item tree for a TradesList, with six top-level groups. They cover profit and loss totals
        // and averages with per-currency, per-instrument-type and per-market breakdowns; trade
        // counts and percent profitable or losing; average days held; trade expenses overall, for
        // buys and for sells; the TenBest and TenWorst lists; and margin and market-exposure
        // allocation by percent and by amount. Every ItemGroup here uses StandardValue with x =>
        // x, so its children read the same TradesList. Only a CollectionItem changes the element
        // type. For example, GroupedByCurrency yields KeyValuePair<Currency, TradesList> rows,
        // each labelled by Key.Code and valued by Value.TotalPercentProfitLoss.
        ILabelValue[] tradesListItems = new ILabelValue[]
        {
            new ItemGroup<TradesList, TradesList>
            (
                new TextLabel(StringResolver.GetString(-997581698), StringResolver.GetString(-997581698)),
                new StandardValue<TradesList, TradesList>(string.Empty, x => x, null, null),
                new ILabelValue[]
                {
                    new SingleItem<TradesList, decimal?>
                    (
                        new TextLabel(StringResolver.GetString(-997573853), StringResolver.GetString(-997573853)),
                        new PercentValue<TradesList, decimal?>(StringResolver.GetString(-997573640), x => x.AnnualizedPercentProfitLoss)
                    ),
                    new SingleItem<TradesList, Money>
                    (
                        new TextLabel(StringResolver.GetString(-997573673), StringResolver.GetString(-997573673)),
                        new MoneyValue<TradesList>(StringResolver.GetString(-997573709), x => x.TotalProfitLoss)
                    ),
                    new SingleItem<TradesList, decimal?>
                    (
                        new TextLabel(StringResolver.GetString(-997573739), StringResolver.GetString(-997573739)),
                        new PercentValue<TradesList, decimal?>(StringResolver.GetString(-997573709), x => x.TotalPercentProfitLoss)
                    ),
                    new SingleItem<TradesList, Money>
                    (
                        new TextLabel(StringResolver.GetString(-997579331), StringResolver.GetString(-997579331)),
                        new MoneyValue<TradesList>(StringResolver.GetString(-997574543), x => x.TotalProfit)
                    ),
                    new SingleItem<TradesList, Money>
                    (
                        new TextLabel(StringResolver.GetString(-997579449), StringResolver.GetString(-997579449)),
                        new MoneyValue<TradesList>(StringResolver.GetString(-997574564), x => x.TotalLoss)
                    ),
                    new ItemGroup<TradesList, TradesList>
                    (
                        new TextLabel(StringResolver.GetString(-997574599), StringResolver.GetString(-997574599)),
                        new StandardValue<TradesList, TradesList>(string.Empty, x => x, null, null),
                        new ILabelValue[]
                        {
                            new ItemGroup<TradesList, TradesList>
                            (
                                new TextLabel(StringResolver.GetString(-997574622), StringResolver.GetString(-997574622)),
                                new StandardValue<TradesList, TradesList>(string.Empty, x => x, null, null),
                                new ILabelValue[]
                                {
                                    new SingleItem<TradesList, Money>
                                    (
                                        new TextLabel(StringResolver.GetString(-997574653), StringResolver.GetString(-997574653)),
                                        new MoneyValue<TradesList>(StringResolver.GetString(-997574653), x => x.AverageProfitLoss)
                                    ),
                                    new SingleItem<TradesList, Money>
                                    (
                                        new TextLabel(StringResolver.GetString(-997574431), StringResolver.GetString(-997574431)),
                                        new MoneyValue<TradesList>(StringResolver.GetString(-997574431), x => x.AverageProfit)
                                    ),
                                    new SingleItem<TradesList, Money>
                                    (
                                        new TextLabel(StringResolver.GetString(-997574456), StringResolver.GetString(-997574456)),
                                        new MoneyValue<TradesList>(StringResolver.GetString(-997574456), x => x.AverageLoss)
                                    )
                                }
                            ),
                            new ItemGroup<TradesList, TradesList>
                            (
                                new TextLabel(StringResolver.GetString(-997574479), StringResolver.GetString(-997574479)),
                                new StandardValue<TradesList, TradesList>(string.Empty, x => x, null, null),
                                new ILabelValue[]
                                {
                                    new SingleItem<TradesList, decimal?>
                                    (
                                        new TextLabel(StringResolver.GetString(-997574498), StringResolver.GetString(-997574498)),
                                        new PercentValue<TradesList, decimal?>(StringResolver.GetString(-997574498), x => x.AveragePercentProfitLoss)
                                    ),
                                    new SingleItem<TradesList, decimal?>
                                    (
                                        new TextLabel(StringResolver.GetString(-997574276), StringResolver.GetString(-997574276)),
                                        new PercentValue<TradesList, decimal?>(StringResolver.GetString(-997574276), x => x.AveragePercentProfit)
                                    ),
                                    new SingleItem<TradesList, decimal?>
                                    (
                                        new TextLabel(StringResolver.GetString(-997574297), StringResolver.GetString(-997574297)),
                                        new PercentValue<TradesList, decimal?>(StringResolver.GetString(-997574297), x => x.AveragePercentLoss)
                                    )
                                }
                            )
                        }
                    ),
                    new ItemGroup<TradesList, TradesList>
                    (
                        new TextLabel(StringResolver.GetString(-997574324), StringResolver.GetString(-997574324)),
                        new StandardValue<TradesList, TradesList>(string.Empty, x => x, null, null),
                        new ILabelValue[]
                        {
                            new ItemGroup<TradesList, TradesList>
                            (
                                new TextLabel(StringResolver.GetString(-997574359), StringResolver.GetString(-997574359)),
                                new StandardValue<TradesList, TradesList>(string.Empty, x => x, null, null),
                                new ILabelValue[]
                                {
                                    new CollectionItem<TradesList, KeyValuePair<Currency, TradesList>, decimal?>
                                    (
                                        new TextLabel(StringResolver.GetString(-997574378), StringResolver.GetString(-997574378)),
                                        x => x.GroupedByCurrency,
                                        new TextPropertyBindingLabel<KeyValuePair<Currency, TradesList>, string>(StringResolver.GetString(-997574168), pair => pair.Key.Code, null),
                                        new PercentValue<KeyValuePair<Currency, TradesList>, decimal?>(StringResolver.GetString(-997574186), pair => pair.Value.TotalPercentProfitLoss)
                                    ),
                                    new CollectionItem<TradesList, KeyValuePair<InstrumentType, TradesList>, decimal?>
                                    (
                                        new TextLabel(StringResolver.GetString(-997574212), StringResolver.GetString(-997574212)),
                                        x => x.GroupedByInstrumentType,
                                        new TextPropertyBindingLabel<KeyValuePair<InstrumentType, TradesList>, InstrumentType>(StringResolver.GetString(-997495482), pair => pair.Key, null),
                                        new PercentValue<KeyValuePair<InstrumentType, TradesList>, decimal?>(StringResolver.GetString(-997574186), pair => pair.Value.TotalPercentProfitLoss)
                                    ),
                                    new CollectionItem<TradesList, KeyValuePair<Market, TradesList>, decimal?>
                                    (
                                        new TextLabel(StringResolver.GetString(-997574256), StringResolver.GetString(-997574256)),
                                        x => x.GroupedByMarket,
                                        new TextPropertyBindingLabel<KeyValuePair<Market, TradesList>, string>(StringResolver.GetString(-997518054), pair => pair.Key.Name, null),
                                        new PercentValue<KeyValuePair<Market, TradesList>, decimal?>(StringResolver.GetString(-997574186), pair => pair.Value.TotalPercentProfitLoss)
                                    )
                                }
                            ),
                            new ItemGroup<TradesList, TradesList>
                            (
                                new TextLabel(StringResolver.GetString(-997573008), StringResolver.GetString(-997573008)),
                                new StandardValue<TradesList, TradesList>(string.Empty, x => x, null, null),
                                new ILabelValue[]
                                {
                                    new CollectionItem<TradesList, KeyValuePair<Currency, TradesList>, Money>
                                    (
                                        new TextLabel(StringResolver.GetString(-997573039), StringResolver.GetString(-997573039)),
                                        x => x.GroupedByCurrency,
                                        new TextPropertyBindingLabel<KeyValuePair<Currency, TradesList>, string>(StringResolver.GetString(-997574168), pair => pair.Key.Code, null),
                                        new MoneyValue<KeyValuePair<Currency, TradesList>>(StringResolver.GetString(-997573069), pair => pair.Value.TotalProfitLoss)
                                    ),
                                    new CollectionItem<TradesList, KeyValuePair<InstrumentType, TradesList>, Money>
                                    (
                                        new TextLabel(StringResolver.GetString(-997573095), StringResolver.GetString(-997573095)),
                                        x => x.GroupedByInstrumentType,
                                        new TextPropertyBindingLabel<KeyValuePair<InstrumentType, TradesList>, InstrumentType>(StringResolver.GetString(-997495482), pair => pair.Key, null),
                                        new MoneyValue<KeyValuePair<InstrumentType, TradesList>>(StringResolver.GetString(-997573069), pair => pair.Value.TotalProfitLoss)
                                    ),
                                    new CollectionItem<TradesList, KeyValuePair<Market, TradesList>, Money>
                                    (
                                        new TextLabel(StringResolver.GetString(-997572867), StringResolver.GetString(-997572867)),
                                        x => x.GroupedByMarket,
                                        new TextPropertyBindingLabel<KeyValuePair<Market, TradesList>, string>(StringResolver.GetString(-997518054), pair => pair.Key.Name, null),
                                        new MoneyValue<KeyValuePair<Market, TradesList>>(StringResolver.GetString(-997573069), pair => pair.Value.TotalProfitLoss)
                                    )
                                }
                            )
                        }
                    )
                }
            ),
            new ItemGroup<TradesList, TradesList>
            (
                new TextLabel(StringResolver.GetString(-997572899), StringResolver.GetString(-997572899)),
                new StandardValue<TradesList, TradesList>(string.Empty, x => x, null, null),
                new ILabelValue[]
                {
                    new SingleItem<TradesList, int>
                    (
                        new TextLabel(StringResolver.GetString(-997572914), StringResolver.GetString(-997572947)),
                        new StandardValue<TradesList, int>(StringResolver.GetString(-997572914), x => x.Count, null, null)
                    ),
                    new SingleItem<TradesList, int>
                    (
                        new TextLabel(StringResolver.GetString(-997572962), StringResolver.GetString(-997572746)),
                        new StandardValue<TradesList, int>(StringResolver.GetString(-997572962), x => x.BreakEvenTradesCount, null, null)
                    ),
                    new SingleItem<TradesList, int>
                    (
                        new TextLabel(StringResolver.GetString(-997572780), StringResolver.GetString(-997572820)),
                        new StandardValue<TradesList, int>(StringResolver.GetString(-997572780), x => x.ProfitableTradesCount, null, null)
                    ),
                    new SingleItem<TradesList, int>
                    (
                        new TextLabel(StringResolver.GetString(-997572854), StringResolver.GetString(-997572626)),
                        new StandardValue<TradesList, int>(StringResolver.GetString(-997572854), x => x.LosingTradesCount, null, null)
                    ),
                    new SingleItem<TradesList, decimal?>
                    (
                        new TextLabel(StringResolver.GetString(-997572664), StringResolver.GetString(-997580377)),
                        new PercentValue<TradesList, decimal?>(StringResolver.GetString(-997572664), x => x.PercentProfitable)
                    ),
                    new SingleItem<TradesList, decimal?>
                    (
                        new TextLabel(StringResolver.GetString(-997572691), StringResolver.GetString(-997578808)),
                        new PercentValue<TradesList, decimal?>(StringResolver.GetString(-997572691), x => x.PercentLosing)
                    )
                }
            ),
            new ItemGroup<TradesList, TradesList>
            (
                new TextLabel(StringResolver.GetString(-997572726), StringResolver.GetString(-997572726)),
                new StandardValue<TradesList, TradesList>(string.Empty, x => x, null, null),
                new ILabelValue[]
                {
                    new SingleItem<TradesList, decimal?>
                    (
                        new TextLabel(StringResolver.GetString(-997573520), StringResolver.GetString(-997573520)),
                        new StandardValue<TradesList, decimal?>(StringResolver.GetString(-997573520), x => x.AverageDaysHeld, AppSettingsStore.Instance.UserGeneralSettings.StatisticValueDisplayFormatString, StringResolver.GetString(-997470145))
                    ),
                    new SingleItem<TradesList, decimal?>
                    (
                        new TextLabel(StringResolver.GetString(-997573547), StringResolver.GetString(-997573547)),
                        new StandardValue<TradesList, decimal?>(StringResolver.GetString(-997573547), x => x.BreakEvenAverageDaysHeld, AppSettingsStore.Instance.UserGeneralSettings.StatisticValueDisplayFormatString, StringResolver.GetString(-997470145))
                    ),
                    new SingleItem<TradesList, decimal?>
                    (
                        new TextLabel(StringResolver.GetString(-997573585), StringResolver.GetString(-997573585)),
                        new StandardValue<TradesList, decimal?>(StringResolver.GetString(-997573585), x => x.ProfitableAverageDaysHeld, AppSettingsStore.Instance.UserGeneralSettings.StatisticValueDisplayFormatString, StringResolver.GetString(-997470145))
                    ),
                    new SingleItem<TradesList, decimal?>
                    (
                        new TextLabel(StringResolver.GetString(-997573383), StringResolver.GetString(-997573383)),
                        new StandardValue<TradesList, decimal?>(StringResolver.GetString(-997573383), x => x.LosingAverageDaysHeld, AppSettingsStore.Instance.UserGeneralSettings.StatisticValueDisplayFormatString, StringResolver.GetString(-997470145))
                    )
                }
            ),
            new ItemGroup<TradesList, TradesList>
            (
                new TextLabel(StringResolver.GetString(-997573409), StringResolver.GetString(-997573409)),
                new StandardValue<TradesList, TradesList>(string.Empty, x => x, null, null),
                new ILabelValue[]
                {
                    new ItemGroup<TradesList, TradesList>
                    (
                        new TextLabel(StringResolver.GetString(-997573438), StringResolver.GetString(-997573438)),
                        new StandardValue<TradesList, TradesList>(string.Empty, x => x, null, null),
                        new ILabelValue[]
                        {
                            new SingleItem<TradesList, Money>
                            (
                                new TextLabel(StringResolver.GetString(-997578021), StringResolver.GetString(-997578021)),
                                new MoneyValue<TradesList>(StringResolver.GetString(-997573459), x => x.TotalTradeExpenseAmount)
                            ),
                            new SingleItem<TradesList, Money>
                            (
                                new TextLabel(StringResolver.GetString(-997579650), StringResolver.GetString(-997579650)),
                                new MoneyValue<TradesList>(StringResolver.GetString(-997579650), x => x.TotalBrokerageTradeExpenseAmount)
                            ),
                            new SingleItem<TradesList, Money>
                            (
                                new TextLabel(StringResolver.GetString(-997579493), StringResolver.GetString(-997579493)),
                                new MoneyValue<TradesList>(StringResolver.GetString(-997579493), x => x.TotalMarginTradeExpenseAmount)
                            ),
                            new SingleItem<TradesList, Money>
                            (
                                new TextLabel(StringResolver.GetString(-997573489), StringResolver.GetString(-997573489)),
                                new MoneyValue<TradesList>(StringResolver.GetString(-997573489), x => x.TotalOtherTradeExpenseAmount)
                            )
                        }
                    ),
                    new ItemGroup<TradesList, TradesList>
                    (
                        new TextLabel(StringResolver.GetString(-997573276), StringResolver.GetString(-997573276)),
                        new StandardValue<TradesList, TradesList>(string.Empty, x => x, null, null),
                        new ILabelValue[]
                        {
                            new SingleItem<TradesList, Money>
                            (
                                new TextLabel(StringResolver.GetString(-997573297), StringResolver.GetString(-997573297)),
                                new MoneyValue<TradesList>(StringResolver.GetString(-997573297), x => x.AverageBuyTradeExpenseAmount)
                            ),
                            new SingleItem<TradesList, Money>
                            (
                                new TextLabel(StringResolver.GetString(-997578021), StringResolver.GetString(-997578021)),
                                new MoneyValue<TradesList>(StringResolver.GetString(-997573459), x => x.TotalBuyTradeExpenseAmount)
                            ),
                            new SingleItem<TradesList, Money>
                            (
                                new TextLabel(StringResolver.GetString(-997579650), StringResolver.GetString(-997579650)),
                                new MoneyValue<TradesList>(StringResolver.GetString(-997579650), x => x.TotalBuyBrokerageTradeExpenseAmount)
                            ),
                            new SingleItem<TradesList, Money>
                            (
                                new TextLabel(StringResolver.GetString(-997579493), StringResolver.GetString(-997579493)),
                                new MoneyValue<TradesList>(StringResolver.GetString(-997579493), x => x.TotalBuyMarginTradeExpenseAmount)
                            ),
                            new SingleItem<TradesList, Money>
                            (
                                new TextLabel(StringResolver.GetString(-997573489), StringResolver.GetString(-997573489)),
                                new MoneyValue<TradesList>(StringResolver.GetString(-997573489), x => x.TotalBuyOtherTradeExpenseAmount)
                            )
                        }
                    ),
                    new ItemGroup<TradesList, TradesList>
                    (
                        new TextLabel(StringResolver.GetString(-997573344), StringResolver.GetString(-997573344)),
                        new StandardValue<TradesList, TradesList>(string.Empty, x => x, null, null),
                        new ILabelValue[]
                        {
                            new SingleItem<TradesList, Money>
                            (
                                new TextLabel(StringResolver.GetString(-997573297), StringResolver.GetString(-997573297)),
                                new MoneyValue<TradesList>(StringResolver.GetString(-997573297), x => x.AverageSellTradeExpenseAmount)
                            ),
                            new SingleItem<TradesList, Money>
                            (
                                new TextLabel(StringResolver.GetString(-997578021), StringResolver.GetString(-997578021)),
                                new MoneyValue<TradesList>(StringResolver.GetString(-997573459), x => x.TotalSellTradeExpenseAmount)
                            ),
                            new SingleItem<TradesList, Money>
                            (
                                new TextLabel(StringResolver.GetString(-997579650), StringResolver.GetString(-997579650)),
                                new MoneyValue<TradesList>(StringResolver.GetString(-997579650), x => x.TotalSellBrokerageTradeExpenseAmount)
                            ),
                            new SingleItem<TradesList, Money>
                            (
                                new TextLabel(StringResolver.GetString(-997579493), StringResolver.GetString(-997579493)),
                                new MoneyValue<TradesList>(StringResolver.GetString(-997579493), x => x.TotalSellMarginTradeExpenseAmount)
                            ),
                            new SingleItem<TradesList, Money>
                            (
                                new TextLabel(StringResolver.GetString(-997573489), StringResolver.GetString(-997573489)),
                                new MoneyValue<TradesList>(StringResolver.GetString(-997573489), x => x.TotalSellOtherTradeExpenseAmount)
                            )
                        }
                    )
                }
            ),
            new ItemGroup<TradesList, TradesList>
            (
                new TextLabel(StringResolver.GetString(-997573366), StringResolver.GetString(-997573366)),
                new StandardValue<TradesList, TradesList>(string.Empty, x => x, null, null),
                new ILabelValue[]
                {
                    new CollectionItem<TradesList, Tuple<TickerBase, TradeBase>, Money>
                    (
                        new HtmlLabel(StringResolver.GetString(-997573141), StringResolver.GetString(-997573177)),
                        x => x.TenBestPerformingByProfitLoss,
                        new ClickableTextPropertyBindingLabel<Tuple<TickerBase, TradeBase>, string, TradeBase>(StringResolver.GetString(-997571971), tupleInformation => tupleInformation.Item1.Symbol, string.Empty, tupleInformation => tupleInformation.Item2, summaryContext),
                        new MoneyValue<Tuple<TickerBase, TradeBase>>(StringResolver.GetString(-997573069), tupleInformation => tupleInformation.Item2.ProfitLoss)
                    ),
                    new CollectionItem<TradesList, Tuple<TickerBase, TradeBase>, decimal?>
                    (
                        new HtmlLabel(StringResolver.GetString(-997572006), StringResolver.GetString(-997572042)),
                        x => x.TenBestPerformingByPercentProfitLoss,
                        new ClickableTextPropertyBindingLabel<Tuple<TickerBase, TradeBase>, string, TradeBase>(StringResolver.GetString(-997571971), tupleInformation => tupleInformation.Item1.Symbol, string.Empty, tupleInformation => tupleInformation.Item2, summaryContext),
                        new PercentValue<Tuple<TickerBase, TradeBase>, decimal?>(StringResolver.GetString(-997574186), tupleInformation => tupleInformation.Item2.PercentProfitLoss)
                    ),
                    new CollectionItem<TradesList, Tuple<TickerBase, TradeBase>, Money>
                    (
                        new HtmlLabel(StringResolver.GetString(-997571860), StringResolver.GetString(-997571909)),
                        x => x.TenWorstPerformingByProfitLoss,
                        new ClickableTextPropertyBindingLabel<Tuple<TickerBase, TradeBase>, string, TradeBase>(StringResolver.GetString(-997571971), tupleInformation => tupleInformation.Item1.Symbol, string.Empty, tupleInformation => tupleInformation.Item2, summaryContext),
                        new MoneyValue<Tuple<TickerBase, TradeBase>>(StringResolver.GetString(-997573069), tupleInformation => tupleInformation.Item2.ProfitLoss)
                    ),
                    new CollectionItem<TradesList, Tuple<TickerBase, TradeBase>, decimal?>
                    (
                        new HtmlLabel(StringResolver.GetString(-997571727), StringResolver.GetString(-997571764)),
                        x => x.TenWorstPerformingByPercentProfitLoss,
                        new ClickableTextPropertyBindingLabel<Tuple<TickerBase, TradeBase>, string, TradeBase>(StringResolver.GetString(-997571971), tupleInformation => tupleInformation.Item1.Symbol, string.Empty, tupleInformation => tupleInformation.Item2, summaryContext),
                        new PercentValue<Tuple<TickerBase, TradeBase>, decimal?>(StringResolver.GetString(-997574186), tupleInformation => tupleInformation.Item2.PercentProfitLoss)
                    )
                }
            ),
            new ItemGroup<TradesList, TradesList>
            (
                new TextLabel(StringResolver.GetString(-997571838), StringResolver.GetString(-997571838)),
                new StandardValue<TradesList, TradesList>(string.Empty, x => x, null, null),
                new ILabelValue[]
                {
                    new ItemGroup<TradesList, TradesList>
                    (
                        new TextLabel(StringResolver.GetString(-997571605), StringResolver.GetString(-997571605)),
                        new StandardValue<TradesList, TradesList>(string.Empty, x => x, null, null),
                        new ILabelValue[]
                        {
                            new CollectionItem<TradesList, KeyValuePair<InstrumentType, decimal?>, decimal?>
                            (
                                new HtmlLabel(StringResolver.GetString(-997571628), StringResolver.GetString(-997571676)),
                                x => x.AssetMarginAllocationPercentByInstrumentType,
                                new TextPropertyBindingLabel<KeyValuePair<InstrumentType, decimal>, InstrumentType>(StringResolver.GetString(-997495482), pair => pair.Key, null),
                                new PercentValue<KeyValuePair<InstrumentType, decimal?>, decimal?>(StringResolver.GetString(-997571605), pair => pair.Value)
                            ),
                            new CollectionItem<TradesList, KeyValuePair<Currency, decimal?>, decimal?>
                            (
                                new HtmlLabel(StringResolver.GetString(-997572513), StringResolver.GetString(-997572563)),
                                x => x.AssetMarginAllocationPercentByCurrency,
                                new TextPropertyBindingLabel<KeyValuePair<Currency, decimal>, string>(StringResolver.GetString(-997495207), pair => pair.Key.Name, null),
                                new PercentValue<KeyValuePair<Currency, decimal?>, decimal?>(StringResolver.GetString(-997571605), pair => pair.Value)
                            ),
                            new CollectionItem<TradesList, KeyValuePair<Market, decimal?>, decimal?>
                            (
                                new HtmlLabel(StringResolver.GetString(-997572382), StringResolver.GetString(-997572418)),
                                x => x.AssetMarginAllocationPercentByMarket,
                                new TextPropertyBindingLabel<KeyValuePair<Market, decimal>, string>(StringResolver.GetString(-997518054), pair => pair.Key.Name, null),
                                new PercentValue<KeyValuePair<Market, decimal?>, decimal?>(StringResolver.GetString(-997571605), pair => pair.Value)
                            ),
                            new CollectionItem<TradesList, KeyValuePair<InstrumentType, decimal?>, decimal?>
                            (
                                new HtmlLabel(StringResolver.GetString(-997572235), StringResolver.GetString(-997572292)),
                                x => x.AssetMarketExposureAllocationPercentByInstrumentType,
                                new TextPropertyBindingLabel<KeyValuePair<InstrumentType, decimal>, InstrumentType>(StringResolver.GetString(-997495482), pair => pair.Key, null),
                                new PercentValue<KeyValuePair<InstrumentType, decimal?>, decimal?>(StringResolver.GetString(-997571605), pair => pair.Value)
                            ),
                            new CollectionItem<TradesList, KeyValuePair<Currency, decimal?>, decimal?>
                            (
                                new HtmlLabel(StringResolver.GetString(-997572127), StringResolver.GetString(-997572170)),
                                x => x.AssetMarketExposureAllocationPercentByCurrency,
                                new TextPropertyBindingLabel<KeyValuePair<Currency, decimal>, string>(StringResolver.GetString(-997495207), pair => pair.Key.Name, null),
                                new PercentValue<KeyValuePair<Currency, decimal?>, decimal?>(StringResolver.GetString(-997571605), pair => pair.Value)
                            ),
                            new CollectionItem<TradesList, KeyValuePair<Market, decimal?>, decimal?>
                            (
                                new HtmlLabel(StringResolver.GetString(-997570983), StringResolver.GetString(-997571028)),
                                x => x.AssetMarketExposureAllocationPercentByMarket,
                                new TextPropertyBindingLabel<KeyValuePair<Market, decimal>, string>(StringResolver.GetString(-997518054), pair => pair.Key.Name, null),
                                new PercentValue<KeyValuePair<Market, decimal?>, decimal?>(StringResolver.GetString(-997571605), pair => pair.Value)
                            )
                        }
                    ),
                    new ItemGroup<TradesList, TradesList>
                    (
                        new TextLabel(StringResolver.GetString(-997570851), StringResolver.GetString(-997570851)),
                        new StandardValue<TradesList, TradesList>(string.Empty, x => x, null, null),
                        new ILabelValue[]
                        {
                            new CollectionItem<TradesList, KeyValuePair<InstrumentType, Money>, Money>
                            (
                                new HtmlLabel(StringResolver.GetString(-997570874), StringResolver.GetString(-997570922)),
                                x => x.AssetMarginAllocationAmountByInstrumentType,
                                new TextPropertyBindingLabel<KeyValuePair<InstrumentType, Money>, InstrumentType>(StringResolver.GetString(-997495482), pair => pair.Key, null),
                                new MoneyValue<KeyValuePair<InstrumentType, Money>>(StringResolver.GetString(-997570851), pair => pair.Value)
                            ),
                            new CollectionItem<TradesList, KeyValuePair<Currency, Money>, Money>
                            (
                                new HtmlLabel(StringResolver.GetString(-997570751), StringResolver.GetString(-997570785)),
                                x => x.AssetMarginAllocationAmountByCurrency,
                                new TextPropertyBindingLabel<KeyValuePair<Currency, Money>, string>(StringResolver.GetString(-997495207), pair => pair.Key.Name, null),
                                new MoneyValue<KeyValuePair<Currency, Money>>(StringResolver.GetString(-997570851), pair => pair.Value)
                            ),
                            new CollectionItem<TradesList, KeyValuePair<Market, Money>, Money>
                            (
                                new HtmlLabel(StringResolver.GetString(-997570604), StringResolver.GetString(-997570656)),
                                x => x.AssetMarginAllocationAmountByMarket,
                                new TextPropertyBindingLabel<KeyValuePair<Market, Money>, string>(StringResolver.GetString(-997518054), pair => pair.Key.Name, null),
                                new MoneyValue<KeyValuePair<Market, Money>>(StringResolver.GetString(-997570851), pair => pair.Value)
                            ),
                            new CollectionItem<TradesList, KeyValuePair<InstrumentType, Money>, Money>
                            (
                                new HtmlLabel(StringResolver.GetString(-997571481), StringResolver.GetString(-997571538)),
                                x => x.AssetMarketExposureAllocationAmountByInstrumentType,
                                new TextPropertyBindingLabel<KeyValuePair<InstrumentType, Money>, InstrumentType>(StringResolver.GetString(-997495482), pair => pair.Key, null),
                                new MoneyValue<KeyValuePair<InstrumentType, Money>>(StringResolver.GetString(-997570851), pair => pair.Value)
                            ),
                            new CollectionItem<TradesList, KeyValuePair<Currency, Money>, Money>
                            (
                                new HtmlLabel(StringResolver.GetString(-997571373), StringResolver.GetString(-997571432)),
                                x => x.AssetMarketExposureAllocationAmountByCurrency,
                                new TextPropertyBindingLabel<KeyValuePair<Currency, Money>, string>(StringResolver.GetString(-997495207), pair => pair.Key.Name, null),
                                new MoneyValue<KeyValuePair<Currency, Money>>(StringResolver.GetString(-997570851), pair => pair.Value)
                            ),
                            new CollectionItem<TradesList, KeyValuePair<Market, Money>, Money>
                            (
                                new HtmlLabel(StringResolver.GetString(-997571253), StringResolver.GetString(-997571298)),
                                x => x.AssetMarketExposureAllocationAmountByMarket,
                                new TextPropertyBindingLabel<KeyValuePair<Market, Money>, string>(StringResolver.GetString(-997518054), pair => pair.Key.Name, null),
                                new MoneyValue<KeyValuePair<Market, Money>>(StringResolver.GetString(-997570851), pair => pair.Value)
                            )
                        }
                    )
                }
            )
        };

        // Binds the trade item tree to the TradesList type. The arguments are a resolved string,
        // the tree built above and the handler delegate. The handler is InvokeBusinessModelHandler
        // with TradeBase as its second type argument; TradeBase is also the type carried in Item2
        // of the best and worst performer tuples. Account and the two group rules use the
        // single-type-argument InvokeBusinessModelHandler2 instead. The delegate targets this
        // instance, so anything that keeps the rule also keeps a reference to this binder.
        ActionRule<TradesList> tradesListRule =
            new ActionRule<TradesList>
            (
                StringResolver.GetString(-997571121),
                tradesListItems,
                new Action<ActionRule<TradesList>, TradesList>(this.InvokeBusinessModelHandler<TradesList, TradeBase>)
            );
        // Registers the trade rule first. The local tradesListItems is still needed after this
        // call: the TradeGroup and TradeGroupUnion trees below pass this same array reference as
        // the children of their trades group. Editing the items in this tree therefore also
        // changes what those two groups are given, and removing or reordering its entries affects
        // three panels, not one.
        AddRule(tradesListRule);

        // Items for an AccountTransactionsList: transaction count, total debits, total credits,
        // balance, and one row per category. Category rows come from GroupedByCategory, a sequence
        // of KeyValuePair<string, AccountTransactionsList>. Each row's label is the key string
        // itself and its value is the Balance of that category's own sub-list. Two categories
        // therefore yield two rows, and each balance comes from its own list rather than from the
        // whole account. This array must be built before accountItems because the account tree
        // embeds it directly as the children of its transactions group.
        ILabelValue[] accountTransactionsItems = new ILabelValue[]
        {
            new SingleItem<AccountTransactionsList, int>
            (
                new TextLabel(StringResolver.GetString(-997571138), StringResolver.GetString(-997571181)),
                new StandardValue<AccountTransactionsList, int>(StringResolver.GetString(-997571138), x => x.TransactionsCount, null, null)
            ),
            new SingleItem<AccountTransactionsList, Money>
            (
                new TextLabel(StringResolver.GetString(-997583252), StringResolver.GetString(-997583252)),
                new MoneyValue<AccountTransactionsList>(StringResolver.GetString(-997583252), x => x.TotalDebits)
            ),
            new SingleItem<AccountTransactionsList, Money>
            (
                new TextLabel(StringResolver.GetString(-997583240), StringResolver.GetString(-997583240)),
                new MoneyValue<AccountTransactionsList>(StringResolver.GetString(-997583240), x => x.TotalCredits)
            ),
            new SingleItem<AccountTransactionsList, Money>
            (
                new TextLabel(StringResolver.GetString(-997569926), StringResolver.GetString(-997496742)),
                new MoneyValue<AccountTransactionsList>(StringResolver.GetString(-997569926), x => x.Balance)
            ),
            new CollectionItem<AccountTransactionsList, KeyValuePair<string, AccountTransactionsList>, Money>
            (
                new TextLabel(StringResolver.GetString(-997569952), StringResolver.GetString(-997569971)),
                x => x.GroupedByCategory,
                new TextPropertyBindingLabel<KeyValuePair<string, AccountTransactionsList>, string>(StringResolver.GetString(-997570014), pair => pair.Key, null),
                new MoneyValue<KeyValuePair<string, AccountTransactionsList>>(StringResolver.GetString(-997570033), pair => pair.Value.Balance)
            )
        };

        // Account tree: name, Status through EnumValue, Currency through CurrencyValue, then a
        // group whose StandardValue selects x.AccountTransactions. Unlike the identity groups in
        // the trade tree, this selector changes the object type. The Account is its input, and
        // every transaction item and category row then reads from the AccountTransactionsList it
        // returns. The second TextLabel keys for name, status and currency are the same keys used
        // for the matching TradeGroup and TradeGroupUnion fields, so one resolved string serves
        // all three trees.
        ILabelValue[] accountItems = new ILabelValue[]
        {
            new SingleItem<Account, string>
            (
                new TextLabel(StringResolver.GetString(-997569805), StringResolver.GetString(-997511652)),
                new StandardValue<Account, string>(StringResolver.GetString(-997569805), x => x.Name, null, null)
            ),
            new SingleItem<Account, Enum>
            (
                new TextLabel(StringResolver.GetString(-997569820), StringResolver.GetString(-997507498)),
                new EnumValue<Account>(StringResolver.GetString(-997569820), x => x.Status)
            ),
            new SingleItem<Account, Currency>
            (
                new TextLabel(StringResolver.GetString(-997569845), StringResolver.GetString(-997495207)),
                new CurrencyValue<Account>(StringResolver.GetString(-997569845), x => x.Currency)
            ),
            new ItemGroup<Account, AccountTransactionsList>
            (
                new TextLabel(StringResolver.GetString(-997569872), StringResolver.GetString(-997569872)),
                new StandardValue<Account, AccountTransactionsList>(string.Empty, x => x.AccountTransactions, null, null),
                accountTransactionsItems
            )
        };

        // Account rule, handled by InvokeBusinessModelHandler2<Account>. The generic argument must
        // match the rule's type, because the delegate type is Action<ActionRule<Account>,
        // Account>; any other type argument fails to compile. The list rules take a second type
        // argument naming their element type, and this one does not.
        ActionRule<Account> accountRule =
            new ActionRule<Account>
            (
                StringResolver.GetString(-997518613),
                accountItems,
                new Action<ActionRule<Account>, Account>(this.InvokeBusinessModelHandler2<Account>)
            );
        // The sequence of AddRule calls in this method sets the order in which rules reach the
        // base class: trades, account, trade group, trade group union, dividends, trust
        // distributions.
        AddRule(accountRule);

        // TradeGroup tree. Its name, status and currency items match the account tree's, and it
        // then reuses the entire trade tree under a group whose selector is x => x.Trades. For a
        // TradeGroup g, every item of tradesListItems reads from g.Trades. For example, the total
        // profit and loss row shows g.Trades.TotalProfitLoss through the same nested identity
        // groups used by the standalone TradesList rule. The best and worst performer rows still
        // use the shared summaryContext.
        ILabelValue[] tradeGroupItems = new ILabelValue[]
        {
            new SingleItem<TradeGroup, string>
            (
                new TextLabel(StringResolver.GetString(-997569894), StringResolver.GetString(-997511652)),
                new StandardValue<TradeGroup, string>(StringResolver.GetString(-997569894), x => x.Name, null, null)
            ),
            new SingleItem<TradeGroup, Enum>
            (
                new TextLabel(StringResolver.GetString(-997569917), StringResolver.GetString(-997507498)),
                new EnumValue<TradeGroup>(StringResolver.GetString(-997569917), x => x.Status)
            ),
            new SingleItem<TradeGroup, Currency>
            (
                new TextLabel(StringResolver.GetString(-997569686), StringResolver.GetString(-997495207)),
                new CurrencyValue<TradeGroup>(StringResolver.GetString(-997569686), x => x.Currency)
            ),
            new ItemGroup<TradeGroup, TradesList>
            (
                new TextLabel(StringResolver.GetString(-997569718), StringResolver.GetString(-997569718)),
                new StandardValue<TradeGroup, TradesList>(string.Empty, x => x.Trades, null, null),
                tradesListItems
            )
        };

        // TradeGroup rule. Like the account rule, it uses the single-type-argument handler, and
        // its delegate type ties the handler's type argument to TradeGroup.
        ActionRule<TradeGroup> tradeGroupRule =
            new ActionRule<TradeGroup>
            (
                StringResolver.GetString(-997515295),
                tradeGroupItems,
                new Action<ActionRule<TradeGroup>, TradeGroup>(this.InvokeBusinessModelHandler2<TradeGroup>)
            );
        // Registered after the account rule and before the union rule; tradesListItems must still
        // be in scope here and below, since the union tree also embeds it.
        AddRule(tradeGroupRule);

        // TradeGroupUnion tree with the same four entries as TradeGroup. The label key for the
        // trades group is the same as the TradeGroup one, and the second keys for name, status and
        // currency are shared with both other trees; only the first label keys differ. Its trades
        // also flow through tradesListItems via x => x.Trades, so for a union u every trade
        // statistic is computed from u.Trades.
        ILabelValue[] tradeGroupUnionItems = new ILabelValue[]
        {
            new SingleItem<TradeGroupUnion, string>
            (
                new TextLabel(StringResolver.GetString(-997569730), StringResolver.GetString(-997511652)),
                new StandardValue<TradeGroupUnion, string>(StringResolver.GetString(-997569730), x => x.Name, null, null)
            ),
            new SingleItem<TradeGroupUnion, Enum>
            (
                new TextLabel(StringResolver.GetString(-997569763), StringResolver.GetString(-997507498)),
                new EnumValue<TradeGroupUnion>(StringResolver.GetString(-997569763), x => x.Status)
            ),
            new SingleItem<TradeGroupUnion, Currency>
            (
                new TextLabel(StringResolver.GetString(-997569542), StringResolver.GetString(-997495207)),
                new CurrencyValue<TradeGroupUnion>(StringResolver.GetString(-997569542), x => x.Currency)
            ),
            new ItemGroup<TradeGroupUnion, TradesList>
            (
                new TextLabel(StringResolver.GetString(-997569718), StringResolver.GetString(-997569718)),
                new StandardValue<TradeGroupUnion, TradesList>(string.Empty, x => x.Trades, null, null),
                tradesListItems
            )
        };

        // Union rule; InvokeBusinessModelHandler2 is bound with TradeGroupUnion to match the
        // Action<ActionRule<TradeGroupUnion>, TradeGroupUnion> delegate type.
        ActionRule<TradeGroupUnion> tradeGroupUnionRule =
            new ActionRule<TradeGroupUnion>
            (
                StringResolver.GetString(-997569584),
                tradeGroupUnionItems,
                new Action<ActionRule<TradeGroupUnion>, TradeGroupUnion>(this.InvokeBusinessModelHandler2<TradeGroupUnion>)
            );
        // Fourth registration. Account, TradeGroup and TradeGroupUnion all go through
        // InvokeBusinessModelHandler2; the remaining two rules return to the list-style handler
        // with an element type.
        AddRule(tradeGroupUnionRule);

        // Five flat items for a DividendsList, with no groups: average percent return on
        // investment, total net income, TotalPayedOut, TotalReinvested and
        // TotalReinvestedProfitLoss. The first two values pass string.Empty as their own first
        // argument, while the other three reuse their label's first key. The last three items use
        // exactly the same keys as the trust distribution tree, and the first item's second label
        // key is shared with it as well, so changing one of those resolved strings changes both
        // panels.
        ILabelValue[] dividendsListItems = new ILabelValue[]
        {
            new SingleItem<DividendsList, decimal?>
            (
                new TextLabel(StringResolver.GetString(-997569608), StringResolver.GetString(-997570440)),
                new PercentValue<DividendsList, decimal?>(string.Empty, x => x.AveragePercentReturnOnInvestment)
            ),
            new SingleItem<DividendsList, Money>
            (
                new TextLabel(StringResolver.GetString(-997570488), StringResolver.GetString(-997570488)),
                new MoneyValue<DividendsList>(string.Empty, x => x.TotalNetIncomeAmount)
            ),
            new SingleItem<DividendsList, Money>
            (
                new TextLabel(StringResolver.GetString(-997570500), StringResolver.GetString(-997570500)),
                new MoneyValue<DividendsList>(StringResolver.GetString(-997570500), x => x.TotalPayedOut)
            ),
            new SingleItem<DividendsList, Money>
            (
                new TextLabel(StringResolver.GetString(-997570526), StringResolver.GetString(-997570550)),
                new MoneyValue<DividendsList>(StringResolver.GetString(-997570526), x => x.TotalReinvested)
            ),
            new SingleItem<DividendsList, Money>
            (
                new TextLabel(StringResolver.GetString(-997570317), StringResolver.GetString(-997570337)),
                new MoneyValue<DividendsList>(StringResolver.GetString(-997570317), x => x.TotalReinvestedProfitLoss)
            )
        };

        // Dividends rule, handled by InvokeBusinessModelHandler with Dividend as the element type,
        // the same two-argument pattern as the TradesList rule with TradeBase.
        ActionRule<DividendsList> dividendsListRule =
            new ActionRule<DividendsList>
            (
                StringResolver.GetString(-997570380),
                dividendsListItems,
                new Action<ActionRule<DividendsList>, DividendsList>(this.InvokeBusinessModelHandler<DividendsList, Dividend>)
            );
        // Fifth registration; the dividend items array is not reused elsewhere, unlike the trade
        // tree.
        AddRule(dividendsListRule);

        // Items for a TrustDistributionsList, laid out like the dividend items and reading the
        // same property names: AveragePercentReturnOnInvestment, TotalNetIncomeAmount,
        // TotalPayedOut, TotalReinvested and TotalReinvestedProfitLoss. The two trees differ only
        // in the first label key of the first item and the label keys of the second item. Since
        // the types differ, this is a separate array rather than a reuse of dividendsListItems.
        ILabelValue[] trustDistributionsListItems = new ILabelValue[]
        {
            new SingleItem<TrustDistributionsList, decimal?>
            (
                new TextLabel(StringResolver.GetString(-997570396), StringResolver.GetString(-997570440)),
                new PercentValue<TrustDistributionsList, decimal?>(string.Empty, x => x.AveragePercentReturnOnInvestment)
            ),
            new SingleItem<TrustDistributionsList, Money>
            (
                new TextLabel(StringResolver.GetString(-997578710), StringResolver.GetString(-997578710)),
                new MoneyValue<TrustDistributionsList>(string.Empty, x => x.TotalNetIncomeAmount)
            ),
            new SingleItem<TrustDistributionsList, Money>
            (
                new TextLabel(StringResolver.GetString(-997570500), StringResolver.GetString(-997570500)),
                new MoneyValue<TrustDistributionsList>(StringResolver.GetString(-997570500), x => x.TotalPayedOut)
            ),
            new SingleItem<TrustDistributionsList, Money>
            (
                new TextLabel(StringResolver.GetString(-997570526), StringResolver.GetString(-997570550)),
                new MoneyValue<TrustDistributionsList>(StringResolver.GetString(-997570526), x => x.TotalReinvested)
            ),
            new SingleItem<TrustDistributionsList, Money>
            (
                new TextLabel(StringResolver.GetString(-997570317), StringResolver.GetString(-997570337)),
                new MoneyValue<TrustDistributionsList>(StringResolver.GetString(-997570317), x => x.TotalReinvestedProfitLoss)
            )
        };

        // Trust distributions rule, handled by InvokeBusinessModelHandler with TrustDistribution
        // as the element type.
        ActionRule<TrustDistributionsList> trustDistributionsListRule =
            new ActionRule<TrustDistributionsList>
            (
                StringResolver.GetString(-997570232),
                trustDistributionsListItems,
                new Action<ActionRule<TrustDistributionsList>, TrustDistributionsList>(this.InvokeBusinessModelHandler<TrustDistributionsList, TrustDistribution>)
            );
        // Last registration. This method calls AddRule six times, once per model type, and each
        // rule receives a freshly built tree on every call of the method.
        AddRule(trustDistributionsListRule);
    }
}
