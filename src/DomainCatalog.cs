/*
 * Builds a fixed catalog of domain entries and the typed variables each entry carries, then
 * answers lookups over it. The constructor creates nine base entries and twelve entries that each
 * point to one of three of those bases. It lists every variable as a (domain, variable) row,
 * groups the rows into a PropertyDependencyTree keyed by domain, and indexes the tree's keys by
 * their integer Key. The id, name and variable lookups read only those two structures, so an entry
 * that never receives a row is absent from all of them. A static instance is built eagerly, and
 * further methods map enum values to entries and compare entries by DomainName.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using PortfolioManager.DatabaseModel;
using PortfolioManager.Formula.Parameter;
using VariableRow = System.Tuple<PortfolioManager.Formula.Parameter.DomainEntryBase, PortfolioManager.Formula.Parameter.VariableEntryBase>;

// Provide all parameters structure known by the application.
public sealed class DomainCatalog
{
    /// <summary>
    /// Created during static initialization, so the whole catalog, including every StringResolver
    /// call in the constructor, is built before GetInstance first returns. The constructor is
    /// public, so other instances with their own separate entry objects can still be made.
    /// </summary>
    private static readonly DomainCatalog m_Instance = new DomainCatalog();

    #region Global domain and entries

    /// <summary>
    /// Each entry field is readonly and assigned once in the constructor. The getters below return
    /// these same objects, and for every entry that receives a row they are also the keys of
    /// domainVariables, so callers can pass them straight into the lookups.
    /// </summary>
    private readonly BaseDomainEntry accountEntry;
    private readonly BaseDomainEntry tradeGroupEntry;
    private readonly BaseDomainEntry dividendEntry;
    private readonly BaseDomainEntry trustDistributionEntry;
    private readonly BaseDomainEntry entryFive;
    private readonly BaseDomainEntry tradeExpenseEntry;
    private readonly BaseDomainEntry defaultEntry;
    /// <summary>
    /// A ParentedDomainEntry is given its base entry object when it is constructed.
    /// BuildDomainVariables and TryGetEntryById read that base back through GetBaseEntry.
    /// </summary>
    private readonly ParentedDomainEntry defaultSubEntryOne;
    private readonly ParentedDomainEntry defaultSubEntryTwo;
    private readonly ParentedDomainEntry defaultSubEntryThree;
    private readonly ParentedDomainEntry defaultSubEntryFour;
    private readonly BaseDomainEntry accountParentEntry;
    private readonly ParentedDomainEntry accountSubEntryOne;
    private readonly ParentedDomainEntry accountSubEntryTwo;
    private readonly ParentedDomainEntry accountSubEntryThree;
    private readonly ParentedDomainEntry accountSubEntryFour;
    private readonly BaseDomainEntry tradeRootEntry;
    private readonly ParentedDomainEntry tradeSubEntryOne;
    private readonly ParentedDomainEntry tradeSubEntryTwo;
    private readonly ParentedDomainEntry tradeSubEntryThree;
    private readonly ParentedDomainEntry tradeSubEntryFour;

    #endregion // Global domain and entries

    /// <summary>
    /// Holds, for each entry that has at least one row, its variables. After BuildDomainVariables,
    /// a parented entry's collection also holds its base entry's variables.
    /// </summary>
    private readonly PropertyDependencyTree<DomainEntryBase, VariableEntryBase> domainVariables;

    /// <summary>
    /// Built once from the keys of domainVariables, so both fields always cover the same set of
    /// entries.
    /// </summary>
    private readonly ReadOnlyDictionary<int, DomainEntryBase> domainsById;

    public DomainCatalog()
    {
        // The first argument of every entry is a distinct number, 1 to 21. Keep them distinct when
        // adding an entry: BuildDomainsById passes each entry's Key to ToDictionary, which throws
        // ArgumentException on a repeat.
        this.accountEntry = new BaseDomainEntry(1, StringResolver.GetString(-997518613));
        this.tradeGroupEntry = new BaseDomainEntry(2, StringResolver.GetString(-997515295));
        this.dividendEntry = new BaseDomainEntry(3, StringResolver.GetString(-997518316));
        this.trustDistributionEntry = new BaseDomainEntry(4, StringResolver.GetString(-997515331));
        this.entryFive = new BaseDomainEntry(5, StringResolver.GetString(-997517783));
        this.tradeExpenseEntry = new BaseDomainEntry(6, StringResolver.GetString(-997519073));
        this.defaultEntry = new BaseDomainEntry(7, StringResolver.GetString(-997518181));
        // A parented entry takes the base entry object itself, so the base must be assigned first.
        // If a base assignment were moved below its children, they would receive null as their
        // base.
        this.defaultSubEntryOne = new ParentedDomainEntry(8, this.defaultEntry, StringResolver.GetString(-997515920));
        this.defaultSubEntryTwo = new ParentedDomainEntry(9, this.defaultEntry, StringResolver.GetString(-997497200));
        this.defaultSubEntryThree = new ParentedDomainEntry(10, this.defaultEntry, StringResolver.GetString(-997515964));
        this.defaultSubEntryFour = new ParentedDomainEntry(11, this.defaultEntry, StringResolver.GetString(-997515985));
        this.accountParentEntry = new BaseDomainEntry(12, StringResolver.GetString(-997518507));
        // The four sub entries under accountParentEntry reuse the same name arguments as the ones
        // under defaultEntry and tradeRootEntry. A sub entry is therefore told apart by its number
        // and base entry, not by its name argument alone.
        this.accountSubEntryOne = new ParentedDomainEntry(13, this.accountParentEntry, StringResolver.GetString(-997515920));
        this.accountSubEntryTwo = new ParentedDomainEntry(14, this.accountParentEntry, StringResolver.GetString(-997497200));
        this.accountSubEntryThree = new ParentedDomainEntry(15, this.accountParentEntry, StringResolver.GetString(-997515964));
        this.accountSubEntryFour = new ParentedDomainEntry(16, this.accountParentEntry, StringResolver.GetString(-997515985));
        this.tradeRootEntry = new BaseDomainEntry(17, StringResolver.GetString(-997497211));
        // The trade sub entries follow the same naming pattern again. Only tradeSubEntryOne gets a
        // row of its own in the array below, while defaultSubEntryOne and accountSubEntryOne get
        // none.
        this.tradeSubEntryOne = new ParentedDomainEntry(18, this.tradeRootEntry, StringResolver.GetString(-997515920));
        this.tradeSubEntryTwo = new ParentedDomainEntry(19, this.tradeRootEntry, StringResolver.GetString(-997497200));
        this.tradeSubEntryThree = new ParentedDomainEntry(20, this.tradeRootEntry, StringResolver.GetString(-997515964));
        this.tradeSubEntryFour = new ParentedDomainEntry(21, this.tradeRootEntry, StringResolver.GetString(-997515985));

        // Variables definition: 1 variable per row!
        var rows = new[]
        {
            new VariableRow(this.defaultEntry, new TypedVariableEntry<string>(StringResolver.GetString(-997516147), string.Empty)),
            new VariableRow(this.defaultEntry, new TypedVariableEntry<string>(StringResolver.GetString(-997496975), string.Empty)),
            new VariableRow(this.defaultEntry, new TypedVariableEntry<string>(StringResolver.GetString(-997502046), string.Empty)),
            new VariableRow(this.defaultEntry, new TypedVariableEntry<ModelKey<MarketObject>>(StringResolver.GetString(-997496991), SharedInstanceHolder.GetInstance())),
            new VariableRow(this.defaultEntry, new TypedVariableEntry<ModelKey<TickerBaseObject>>(StringResolver.GetString(-997496994), SharedInstanceHolder.GetInstance())),
            new VariableRow(this.defaultEntry, new TypedVariableEntry<ModelKey<AccountObject>>(StringResolver.GetString(-997497009), SharedInstanceHolder.GetInstance())),
            new VariableRow(this.defaultEntry, new TypedVariableEntry<ModelKey<TradeGroupObject>[]>(StringResolver.GetString(-997497025), new ModelKey<TradeGroupObject>[0])),
            new VariableRow(this.defaultEntry, new TypedVariableEntry<decimal>(StringResolver.GetString(-997497056), decimal.Zero)),
            new VariableRow(this.defaultEntry, new TypedVariableEntry<decimal>(StringResolver.GetString(-997502702), decimal.Zero)),
            new VariableRow(this.defaultEntry, new TypedVariableEntry<decimal>(StringResolver.GetString(-997497080), decimal.Zero)),
            new VariableRow(this.defaultEntry, new TypedVariableEntry<decimal>(StringResolver.GetString(-997496845), decimal.Zero)),
            new VariableRow(this.defaultEntry, new TypedVariableEntry<decimal>(StringResolver.GetString(-997496880), decimal.Zero)),
            new VariableRow(this.defaultEntry, new TypedVariableEntry<decimal>(StringResolver.GetString(-997496910), decimal.Zero)),
            new VariableRow(this.defaultEntry, new TypedVariableEntry<decimal>(StringResolver.GetString(-997496944), decimal.Zero)),
            new VariableRow(this.defaultEntry, new TypedVariableEntry<string>(StringResolver.GetString(-997497729), string.Empty)),
            new VariableRow(this.defaultEntry, new TypedVariableEntry<string>(StringResolver.GetString(-997497754), string.Empty)),
            new VariableRow(this.defaultEntry, new TypedVariableEntry<DateTime>(StringResolver.GetString(-997507420), DateTime.MinValue)),
            new VariableRow(this.defaultEntry, new TypedVariableEntry<decimal>(StringResolver.GetString(-997507727), decimal.Zero)),
            new VariableRow(this.defaultEntry, new TypedVariableEntry<decimal>(StringResolver.GetString(-997507172), decimal.Zero)),
            new VariableRow(this.defaultEntry, new TypedVariableEntry<bool>(StringResolver.GetString(-997502497), false)),
            new VariableRow(this.defaultEntry, new TypedVariableEntry<decimal>(StringResolver.GetString(-997502527), decimal.Zero)),
            new VariableRow(this.defaultEntry, new TypedVariableEntry<bool>(StringResolver.GetString(-997502530), false)),
            new VariableRow(this.defaultEntry, new TypedVariableEntry<decimal>(StringResolver.GetString(-997502546), decimal.Zero)),
            new VariableRow(this.defaultSubEntryTwo, new TypedVariableEntry<bool>(StringResolver.GetString(-997501962), false)),
            new VariableRow(this.defaultSubEntryTwo, new TypedVariableEntry<decimal>(StringResolver.GetString(-997497791), decimal.Zero)),
            new VariableRow(this.defaultSubEntryTwo, new TypedVariableEntry<decimal>(StringResolver.GetString(-997497794), decimal.Zero)),
            new VariableRow(this.defaultSubEntryThree, new TypedVariableEntry<bool>(StringResolver.GetString(-997501962), false)),
            new VariableRow(this.defaultSubEntryThree, new TypedVariableEntry<decimal>(StringResolver.GetString(-997497791), decimal.Zero)),
            new VariableRow(this.defaultSubEntryThree, new TypedVariableEntry<decimal>(StringResolver.GetString(-997497794), decimal.Zero)),
            new VariableRow(this.defaultSubEntryThree, new TypedVariableEntry<decimal>(StringResolver.GetString(-997503439), decimal.Zero)),
            new VariableRow(this.defaultSubEntryThree, new TypedVariableEntry<decimal>(StringResolver.GetString(-997503423), decimal.Zero)),
            new VariableRow(this.defaultSubEntryFour, new TypedVariableEntry<bool>(StringResolver.GetString(-997501962), false)),
            new VariableRow(this.defaultSubEntryFour, new TypedVariableEntry<decimal>(StringResolver.GetString(-997497791), decimal.Zero)),
            new VariableRow(this.defaultSubEntryFour, new TypedVariableEntry<decimal>(StringResolver.GetString(-997497794), decimal.Zero)),
            new VariableRow(this.defaultSubEntryFour, new TypedVariableEntry<decimal>(StringResolver.GetString(-997501960), decimal.Zero)),
            new VariableRow(this.accountParentEntry, new TypedVariableEntry<string>(StringResolver.GetString(-997516147), string.Empty)),
            new VariableRow(this.accountParentEntry, new TypedVariableEntry<string>(StringResolver.GetString(-997502046), string.Empty)),
            new VariableRow(this.accountParentEntry, new TypedVariableEntry<ModelKey<MarketObject>>(StringResolver.GetString(-997496991), SharedInstanceHolder.GetInstance())),
            new VariableRow(this.accountParentEntry, new TypedVariableEntry<ModelKey<TickerBaseObject>>(StringResolver.GetString(-997496994), SharedInstanceHolder.GetInstance())),
            new VariableRow(this.accountParentEntry, new TypedVariableEntry<ModelKey<AccountObject>>(StringResolver.GetString(-997497009), SharedInstanceHolder.GetInstance())),
            new VariableRow(this.accountParentEntry, new TypedVariableEntry<ModelKey<TradeGroupObject>[]>(StringResolver.GetString(-997497025), new ModelKey<TradeGroupObject>[0])),
            new VariableRow(this.accountParentEntry, new TypedVariableEntry<decimal>(StringResolver.GetString(-997496944), decimal.Zero)),
            new VariableRow(this.accountParentEntry, new TypedVariableEntry<string>(StringResolver.GetString(-997497818), string.Empty)),
            new VariableRow(this.accountParentEntry, new TypedVariableEntry<string>(StringResolver.GetString(-997497843), string.Empty)),
            new VariableRow(this.accountParentEntry, new TypedVariableEntry<DateTime>(StringResolver.GetString(-997507420), DateTime.MinValue)),
            new VariableRow(this.accountParentEntry, new TypedVariableEntry<decimal>(StringResolver.GetString(-997507727), decimal.Zero)),
            new VariableRow(this.accountParentEntry, new TypedVariableEntry<decimal>(StringResolver.GetString(-997507172), decimal.Zero)),
            new VariableRow(this.accountParentEntry, new TypedVariableEntry<bool>(StringResolver.GetString(-997502497), false)),
            new VariableRow(this.accountParentEntry, new TypedVariableEntry<decimal>(StringResolver.GetString(-997502527), decimal.Zero)),
            new VariableRow(this.accountParentEntry, new TypedVariableEntry<bool>(StringResolver.GetString(-997502530), false)),
            new VariableRow(this.accountParentEntry, new TypedVariableEntry<decimal>(StringResolver.GetString(-997502546), decimal.Zero)),
            new VariableRow(this.accountSubEntryTwo, new TypedVariableEntry<bool>(StringResolver.GetString(-997501962), false)),
            new VariableRow(this.accountSubEntryTwo, new TypedVariableEntry<decimal>(StringResolver.GetString(-997497791), decimal.Zero)),
            new VariableRow(this.accountSubEntryTwo, new TypedVariableEntry<decimal>(StringResolver.GetString(-997497794), decimal.Zero)),
            new VariableRow(this.accountSubEntryThree, new TypedVariableEntry<bool>(StringResolver.GetString(-997501962), false)),
            new VariableRow(this.accountSubEntryThree, new TypedVariableEntry<decimal>(StringResolver.GetString(-997497791), decimal.Zero)),
            new VariableRow(this.accountSubEntryThree, new TypedVariableEntry<decimal>(StringResolver.GetString(-997497794), decimal.Zero)),
            new VariableRow(this.accountSubEntryThree, new TypedVariableEntry<decimal>(StringResolver.GetString(-997503439), decimal.Zero)),
            new VariableRow(this.accountSubEntryThree, new TypedVariableEntry<decimal>(StringResolver.GetString(-997503423), decimal.Zero)),
            new VariableRow(this.accountSubEntryFour, new TypedVariableEntry<bool>(StringResolver.GetString(-997501962), false)),
            new VariableRow(this.accountSubEntryFour, new TypedVariableEntry<decimal>(StringResolver.GetString(-997497791), decimal.Zero)),
            new VariableRow(this.accountSubEntryFour, new TypedVariableEntry<decimal>(StringResolver.GetString(-997497794), decimal.Zero)),
            new VariableRow(this.accountSubEntryFour, new TypedVariableEntry<decimal>(StringResolver.GetString(-997501960), decimal.Zero)),
            new VariableRow(this.entryFive, new TypedVariableEntry<decimal>(StringResolver.GetString(-997520640), decimal.Zero)),
            new VariableRow(this.entryFive, new TypedVariableEntry<decimal>(StringResolver.GetString(-997520395), decimal.Zero)),
            new VariableRow(this.tradeExpenseEntry, new TypedVariableEntry<string>(StringResolver.GetString(-997511652), string.Empty)),
            new VariableRow(this.tradeExpenseEntry, new TypedVariableEntry<string>(StringResolver.GetString(-997501136), string.Empty)),
            new VariableRow(this.tradeExpenseEntry, new TypedVariableEntry<bool>(StringResolver.GetString(-997501179), false)),
            new VariableRow(this.tradeExpenseEntry, new TypedVariableEntry<DateTime>(StringResolver.GetString(-997507870), DateTime.MinValue)),
            new VariableRow(this.tradeExpenseEntry, new TypedVariableEntry<bool>(StringResolver.GetString(-997500968), false)),
            new VariableRow(this.tradeExpenseEntry, new TypedVariableEntry<bool>(StringResolver.GetString(-997504615), false)),
            new VariableRow(this.tradeExpenseEntry, new TypedVariableEntry<decimal>(StringResolver.GetString(-997507363), decimal.Zero)),
            new VariableRow(this.tradeRootEntry, new TypedVariableEntry<string>(StringResolver.GetString(-997516147), string.Empty)),
            new VariableRow(this.tradeRootEntry, new TypedVariableEntry<string>(StringResolver.GetString(-997502046), string.Empty)),
            new VariableRow(this.tradeRootEntry, new TypedVariableEntry<ModelKey<MarketObject>>(StringResolver.GetString(-997496991), SharedInstanceHolder.GetInstance())),
            new VariableRow(this.tradeRootEntry, new TypedVariableEntry<ModelKey<TickerBaseObject>>(StringResolver.GetString(-997496994), SharedInstanceHolder.GetInstance())),
            new VariableRow(this.tradeRootEntry, new TypedVariableEntry<ModelKey<AccountObject>>(StringResolver.GetString(-997497616), SharedInstanceHolder.GetInstance())),
            new VariableRow(this.tradeRootEntry, new TypedVariableEntry<ModelKey<AccountObject>>(StringResolver.GetString(-997497625), SharedInstanceHolder.GetInstance())),
            new VariableRow(this.tradeRootEntry, new TypedVariableEntry<ModelKey<TradeGroupObject>[]>(StringResolver.GetString(-997497025), new ModelKey<TradeGroupObject>[0])),
            new VariableRow(this.tradeRootEntry, new TypedVariableEntry<decimal>(StringResolver.GetString(-997507172), decimal.Zero)),
            new VariableRow(this.tradeRootEntry, new TypedVariableEntry<bool>(StringResolver.GetString(-997497651), false)),
            new VariableRow(this.tradeRootEntry, new TypedVariableEntry<decimal>(StringResolver.GetString(-997497658), decimal.Zero)),
            new VariableRow(this.tradeRootEntry, new TypedVariableEntry<string>(StringResolver.GetString(-997497690), string.Empty)),
            new VariableRow(this.tradeRootEntry, new TypedVariableEntry<string>(StringResolver.GetString(-997497726), string.Empty)),
            new VariableRow(this.tradeRootEntry, new TypedVariableEntry<DateTime>(StringResolver.GetString(-997497490), DateTime.MinValue)),
            new VariableRow(this.tradeRootEntry, new TypedVariableEntry<decimal>(StringResolver.GetString(-997497520), decimal.Zero)),
            new VariableRow(this.tradeRootEntry, new TypedVariableEntry<decimal>(StringResolver.GetString(-997497535), decimal.Zero)),
            new VariableRow(this.tradeRootEntry, new TypedVariableEntry<decimal>(StringResolver.GetString(-997520449), decimal.Zero)),
            new VariableRow(this.tradeRootEntry, new TypedVariableEntry<string>(StringResolver.GetString(-997497548), string.Empty)),
            new VariableRow(this.tradeRootEntry, new TypedVariableEntry<string>(StringResolver.GetString(-997497581), string.Empty)),
            new VariableRow(this.tradeRootEntry, new TypedVariableEntry<DateTime>(StringResolver.GetString(-997520438), DateTime.MinValue)),
            new VariableRow(this.tradeRootEntry, new TypedVariableEntry<decimal>(StringResolver.GetString(-997521312), decimal.Zero)),
            new VariableRow(this.tradeRootEntry, new TypedVariableEntry<decimal>(StringResolver.GetString(-997497346), decimal.Zero)),
            new VariableRow(this.tradeRootEntry, new TypedVariableEntry<decimal>(StringResolver.GetString(-997497379), decimal.Zero)),
            new VariableRow(this.tradeRootEntry, new TypedVariableEntry<decimal>(StringResolver.GetString(-997497411), decimal.Zero)),
            new VariableRow(this.tradeRootEntry, new TypedVariableEntry<decimal>(StringResolver.GetString(-997497447), decimal.Zero)),
            new VariableRow(this.tradeRootEntry, new TypedVariableEntry<decimal>(StringResolver.GetString(-997497458), decimal.Zero)),
            new VariableRow(this.tradeRootEntry, new TypedVariableEntry<decimal>(StringResolver.GetString(-997496212), decimal.Zero)),
            new VariableRow(this.tradeRootEntry, new TypedVariableEntry<decimal>(StringResolver.GetString(-997496241), decimal.Zero)),
            new VariableRow(this.tradeRootEntry, new TypedVariableEntry<decimal>(StringResolver.GetString(-997496278), decimal.Zero)),
            new VariableRow(this.tradeRootEntry, new TypedVariableEntry<int>(StringResolver.GetString(-997496302), 0)),
            new VariableRow(this.tradeRootEntry, new TypedVariableEntry<decimal>(StringResolver.GetString(-997496317), decimal.Zero)),
            new VariableRow(this.tradeRootEntry, new TypedVariableEntry<decimal>(StringResolver.GetString(-997496076), decimal.Zero)),
            new VariableRow(this.tradeRootEntry, new TypedVariableEntry<decimal>(StringResolver.GetString(-997496104), decimal.Zero)),
            new VariableRow(this.tradeRootEntry, new TypedVariableEntry<decimal>(StringResolver.GetString(-997496116), decimal.Zero)),
            new VariableRow(this.tradeRootEntry, new TypedVariableEntry<decimal>(StringResolver.GetString(-997496133), decimal.Zero)),
            new VariableRow(this.tradeRootEntry, new TypedVariableEntry<decimal>(StringResolver.GetString(-997496150), decimal.Zero)),
            new VariableRow(this.tradeRootEntry, new TypedVariableEntry<bool>(StringResolver.GetString(-997502497), false)),
            new VariableRow(this.tradeRootEntry, new TypedVariableEntry<decimal>(StringResolver.GetString(-997502527), decimal.Zero)),
            new VariableRow(this.tradeRootEntry, new TypedVariableEntry<bool>(StringResolver.GetString(-997502530), false)),
            new VariableRow(this.tradeRootEntry, new TypedVariableEntry<decimal>(StringResolver.GetString(-997502546), decimal.Zero)),
            new VariableRow(this.tradeSubEntryOne, new TypedVariableEntry<string>(StringResolver.GetString(-997502020), string.Empty)),
            new VariableRow(this.tradeSubEntryTwo, new TypedVariableEntry<bool>(StringResolver.GetString(-997501962), false)),
            new VariableRow(this.tradeSubEntryTwo, new TypedVariableEntry<decimal>(StringResolver.GetString(-997497791), decimal.Zero)),
            new VariableRow(this.tradeSubEntryTwo, new TypedVariableEntry<decimal>(StringResolver.GetString(-997497794), decimal.Zero)),
            new VariableRow(this.tradeSubEntryThree, new TypedVariableEntry<bool>(StringResolver.GetString(-997501962), false)),
            new VariableRow(this.tradeSubEntryThree, new TypedVariableEntry<decimal>(StringResolver.GetString(-997497791), decimal.Zero)),
            new VariableRow(this.tradeSubEntryThree, new TypedVariableEntry<decimal>(StringResolver.GetString(-997497794), decimal.Zero)),
            new VariableRow(this.tradeSubEntryThree, new TypedVariableEntry<decimal>(StringResolver.GetString(-997503439), decimal.Zero)),
            new VariableRow(this.tradeSubEntryThree, new TypedVariableEntry<decimal>(StringResolver.GetString(-997503423), decimal.Zero)),
            new VariableRow(this.tradeSubEntryFour, new TypedVariableEntry<bool>(StringResolver.GetString(-997501962), false)),
            new VariableRow(this.tradeSubEntryFour, new TypedVariableEntry<decimal>(StringResolver.GetString(-997497791), decimal.Zero)),
            new VariableRow(this.tradeSubEntryFour, new TypedVariableEntry<decimal>(StringResolver.GetString(-997497794), decimal.Zero)),
            new VariableRow(this.tradeSubEntryFour, new TypedVariableEntry<decimal>(StringResolver.GetString(-997501960), decimal.Zero)),
            new VariableRow(this.dividendEntry, new TypedVariableEntry<ModelKey<MarketObject>>(StringResolver.GetString(-997496991), SharedInstanceHolder.GetInstance())),
            new VariableRow(this.dividendEntry, new TypedVariableEntry<ModelKey<StockTickerObject>>(StringResolver.GetString(-997496994), SharedInstanceHolder.GetInstance())),
            new VariableRow(this.dividendEntry, new TypedVariableEntry<DateTime>(StringResolver.GetString(-997501265), DateTime.MinValue)),
            new VariableRow(this.dividendEntry, new TypedVariableEntry<DateTime>(StringResolver.GetString(-997496174), DateTime.MinValue)),
            new VariableRow(this.dividendEntry, new TypedVariableEntry<decimal>(StringResolver.GetString(-997505335), decimal.Zero)),
            new VariableRow(this.dividendEntry, new TypedVariableEntry<decimal>(StringResolver.GetString(-997495940), decimal.Zero)),
            new VariableRow(this.dividendEntry, new TypedVariableEntry<decimal>(StringResolver.GetString(-997495967), decimal.Zero)),
            new VariableRow(this.dividendEntry, new TypedVariableEntry<string>(StringResolver.GetString(-997495980), string.Empty)),
            new VariableRow(this.dividendEntry, new TypedVariableEntry<decimal>(StringResolver.GetString(-997507172), decimal.Zero)),
            new VariableRow(this.dividendEntry, new TypedVariableEntry<decimal>(StringResolver.GetString(-997496007), decimal.Zero)),
            new VariableRow(this.dividendEntry, new TypedVariableEntry<decimal>(StringResolver.GetString(-997496018), decimal.Zero)),
            new VariableRow(this.dividendEntry, new TypedVariableEntry<decimal>(StringResolver.GetString(-997496044), decimal.Zero)),
            new VariableRow(this.dividendEntry, new TypedVariableEntry<decimal>(StringResolver.GetString(-997495816), decimal.Zero)),
            new VariableRow(this.dividendEntry, new TypedVariableEntry<decimal>(StringResolver.GetString(-997505384), decimal.Zero)),
            new VariableRow(this.trustDistributionEntry, new TypedVariableEntry<ModelKey<MarketObject>>(StringResolver.GetString(-997496991), SharedInstanceHolder.GetInstance())),
            new VariableRow(this.trustDistributionEntry, new TypedVariableEntry<ModelKey<StockTickerObject>>(StringResolver.GetString(-997496994), SharedInstanceHolder.GetInstance())),
            new VariableRow(this.trustDistributionEntry, new TypedVariableEntry<DateTime>(StringResolver.GetString(-997495831), DateTime.MinValue)),
            new VariableRow(this.trustDistributionEntry, new TypedVariableEntry<DateTime>(StringResolver.GetString(-997495849), DateTime.MinValue)),
            new VariableRow(this.trustDistributionEntry, new TypedVariableEntry<string>(StringResolver.GetString(-997495896), string.Empty)),
            new VariableRow(this.trustDistributionEntry, new TypedVariableEntry<decimal>(StringResolver.GetString(-997507172), decimal.Zero)),
            new VariableRow(this.trustDistributionEntry, new TypedVariableEntry<decimal>(StringResolver.GetString(-997495916), decimal.Zero)),
            new VariableRow(this.trustDistributionEntry, new TypedVariableEntry<decimal>(StringResolver.GetString(-997501453), decimal.Zero)),
            new VariableRow(this.trustDistributionEntry, new TypedVariableEntry<decimal>(StringResolver.GetString(-997501474), decimal.Zero)),
            new VariableRow(this.trustDistributionEntry, new TypedVariableEntry<decimal>(StringResolver.GetString(-997501512), decimal.Zero)),
            new VariableRow(this.trustDistributionEntry, new TypedVariableEntry<decimal>(StringResolver.GetString(-997501536), decimal.Zero)),
            new VariableRow(this.trustDistributionEntry, new TypedVariableEntry<decimal>(StringResolver.GetString(-997501548), decimal.Zero)),
            new VariableRow(this.trustDistributionEntry, new TypedVariableEntry<decimal>(StringResolver.GetString(-997500291), decimal.Zero)),
            new VariableRow(this.trustDistributionEntry, new TypedVariableEntry<decimal>(StringResolver.GetString(-997505384), decimal.Zero)),
            new VariableRow(this.accountEntry, new TypedVariableEntry<string>(StringResolver.GetString(-997495935), string.Empty)),
            new VariableRow(this.accountEntry, new TypedVariableEntry<string>(StringResolver.GetString(-997511652), string.Empty)),
            new VariableRow(this.accountEntry, new TypedVariableEntry<int>(StringResolver.GetString(-997496718), 0)),
            new VariableRow(this.accountEntry, new TypedVariableEntry<decimal>(StringResolver.GetString(-997496742), decimal.Zero)),
            new VariableRow(this.tradeGroupEntry, new TypedVariableEntry<string>(StringResolver.GetString(-997495935), string.Empty)),
            new VariableRow(this.tradeGroupEntry, new TypedVariableEntry<string>(StringResolver.GetString(-997511652), string.Empty)),
            new VariableRow(this.tradeGroupEntry, new TypedVariableEntry<int>(StringResolver.GetString(-997496760), 0)),
            new VariableRow(this.tradeGroupEntry, new TypedVariableEntry<double>(StringResolver.GetString(-997496774), 0d)),
            new VariableRow(this.tradeGroupEntry, new TypedVariableEntry<decimal>(StringResolver.GetString(-997496133), decimal.Zero)),
        };

        // The grouping must run before BuildDomainsById, which reads the finished tree's keys.
        // Both fields are readonly, so this is the only place they can be set.
        this.domainVariables = BuildDomainVariables(rows);
        // No row names defaultSubEntryOne or accountSubEntryOne, so nothing here adds them to the
        // tree, and they are missing from this index as well.
        this.domainsById = BuildDomainsById(this.domainVariables);
    }

    /// <summary>
    /// Returns the eagerly built static instance. No lock is needed because the runtime completes
    /// static initialization before any static member of the type runs.
    /// </summary>
    public static DomainCatalog GetInstance()
    {
        return m_Instance;
    }

    /// <summary>
    /// This getter and those below return the objects created in the constructor, the same
    /// reference on every call.
    /// </summary>
    public BaseDomainEntry GetAccountEntry()
    {
        return this.accountEntry;
    }

    public BaseDomainEntry GetTradeGroupEntry()
    {
        return this.tradeGroupEntry;
    }

    public BaseDomainEntry GetDividendEntry()
    {
        return this.dividendEntry;
    }

    public BaseDomainEntry GetTrustDistributionEntry()
    {
        return this.trustDistributionEntry;
    }

    /// <summary>
    /// entryFive carries only two decimal variables, and GetSecondaryEntry returns it as well.
    /// </summary>
    public BaseDomainEntry GetEntryFive()
    {
        return this.entryFive;
    }

    public BaseDomainEntry GetTradeExpenseEntry()
    {
        return this.tradeExpenseEntry;
    }

    /// <summary>
    /// defaultEntry carries 23 rows, and GetPrimaryEntry returns it too.
    /// </summary>
    public BaseDomainEntry GetDefaultEntry()
    {
        return this.defaultEntry;
    }

    public ParentedDomainEntry GetDefaultSubEntryOne()
    {
        return this.defaultSubEntryOne;
    }

    public ParentedDomainEntry GetDefaultSubEntryTwo()
    {
        return this.defaultSubEntryTwo;
    }

    public ParentedDomainEntry GetDefaultSubEntryThree()
    {
        return this.defaultSubEntryThree;
    }

    public ParentedDomainEntry GetDefaultSubEntryFour()
    {
        return this.defaultSubEntryFour;
    }

    public BaseDomainEntry GetAccountParentEntry()
    {
        return this.accountParentEntry;
    }

    public ParentedDomainEntry GetAccountSubEntryOne()
    {
        return this.accountSubEntryOne;
    }

    public ParentedDomainEntry GetAccountSubEntryTwo()
    {
        return this.accountSubEntryTwo;
    }

    public ParentedDomainEntry GetAccountSubEntryThree()
    {
        return this.accountSubEntryThree;
    }

    public ParentedDomainEntry GetAccountSubEntryFour()
    {
        return this.accountSubEntryFour;
    }

    public BaseDomainEntry GetTradeRootEntry()
    {
        return this.tradeRootEntry;
    }

    public ParentedDomainEntry GetTradeSubEntryOne()
    {
        return this.tradeSubEntryOne;
    }

    public ParentedDomainEntry GetTradeSubEntryTwo()
    {
        return this.tradeSubEntryTwo;
    }

    public ParentedDomainEntry GetTradeSubEntryThree()
    {
        return this.tradeSubEntryThree;
    }

    public ParentedDomainEntry GetTradeSubEntryFour()
    {
        return this.tradeSubEntryFour;
    }

    /// <summary>
    /// Returns the tree built in the constructor, typed as a read-only dictionary. Each parented
    /// entry's collection already includes the variables merged in from its base.
    /// </summary>
    public IReadOnlyDictionary<DomainEntryBase, IReadOnlyCollection<VariableEntryBase>> GetDomainVariables()
    {
        return this.domainVariables;
    }

    /// <summary>
    /// Returns the index built from the tree's keys. Any entry without rows, or any id that was
    /// never assigned, is not found here.
    /// </summary>
    public ReadOnlyDictionary<int, DomainEntryBase> GetDomainsById()
    {
        return this.domainsById;
    }

    #region Static methods

    /// <summary>
    /// Groups the rows by domain, in row order. Then every parented domain that has at least one
    /// row is given its base entry's variable list through AddRange. For example,
    /// defaultSubEntryThree ends up holding defaultEntry's list, not only the five rows written for
    /// it.
    /// </summary>
    private static PropertyDependencyTree<DomainEntryBase, VariableEntryBase> BuildDomainVariables(VariableRow[] rows)
    {
        // The tree is local until returned, so the merge below finishes before any caller can see
        // it.
        var domainVariables = new PropertyDependencyTree<DomainEntryBase, VariableEntryBase>();

        foreach (var row in rows)
        {
            var domain = row.Item1;
            var variable = row.Item2;

            // Rows for the same domain need not be adjacent in the array. Each call adds to that
            // domain's collection, keyed by the entry object.
            domainVariables.Add(domain, variable);
        }

        // Only parented entries that already received rows are visited. Every base used as a
        // parent here (defaultEntry, accountParentEntry, tradeRootEntry) has rows of its own, so
        // the lookup on the base finds a collection. A parented entry whose base had no rows would
        // reach the indexer with a missing key.
        foreach (var key in domainVariables.Keys.OfType<ParentedDomainEntry>())
        {
            // Example: defaultSubEntryThree wrote 5 rows and defaultEntry wrote 23, so after this
            // step its collection holds those 5 plus the 23. The base entries here are built as
            // BaseDomainEntry, not ParentedDomainEntry, so this loop never adds to them, and
            // merged lists are not chained or merged twice.
            var variableList = domainVariables[key.GetBaseEntry()];
            // None of the names written for the sub entries repeat a name in their base's rows, so
            // merging adds no duplicate names in the data as it stands.
            domainVariables.AddRange(key, variableList);
        }

        return domainVariables;
    }

    private static ReadOnlyDictionary<int, DomainEntryBase> BuildDomainsById(
        PropertyDependencyTree<DomainEntryBase, VariableEntryBase> domainVariables)
    {
        // Typing the keys as IEnumerable<DomainEntryBase> lets the LINQ ToDictionary build an
        // int-to-entry map over the key sequence.
        IEnumerable<DomainEntryBase> keys = domainVariables.Keys;
        // ToDictionary throws ArgumentException if two entries share a Key. Here that would fail
        // the static initializer, and every later GetInstance call would throw
        // TypeInitializationException.
        var domainsByCode = keys.ToDictionary(x => x.Key);

        // The wrapper stops callers of GetDomainsById from adding or removing ids through it.
        return new ReadOnlyDictionary<int, DomainEntryBase>(domainsByCode);
    }

    #endregion // Static methods

    /// <summary>
    /// Resolves an id to a base entry. A parented entry's id yields its base, so
    /// tradeSubEntryThree's id yields tradeRootEntry, and a base entry's id yields the entry
    /// itself. An id missing from the index sets domain to null and returns false instead of
    /// throwing.
    /// </summary>
    public bool TryGetEntryById(int domainCode, out BaseDomainEntry domain)
    {
        DomainEntryBase fieldDomain;
        // This goes through the id index, so only entries that received rows can be resolved.
        if (this.GetDomainsById().TryGetValue(domainCode, out fieldDomain))
        {
            // The parented case is tested first, so the caller gets the base entry rather than the
            // sub entry it looked up.
            if (fieldDomain is ParentedDomainEntry)
            {
                var parentedDomain = (ParentedDomainEntry)fieldDomain;
                domain = parentedDomain.GetBaseEntry();
            }
            else
            {
                // Reached for keys that are not ParentedDomainEntry. In this catalog those are the
                // nine entries created as BaseDomainEntry.
                domain = (BaseDomainEntry)fieldDomain;
            }

            return true;
        }

        // The out parameter must be assigned on every path, so failure reports null together with
        // false.
        domain = null;
        return false;
    }

    /// <summary>
    /// Collects the keys that are BaseDomainEntry instances. All nine base entries built here
    /// receive rows, so each appears, in the tree's enumeration order. A new list is built on every
    /// call, so callers may change it without affecting the catalog.
    /// </summary>
    public List<BaseDomainEntry> GetBaseEntries()
    {
        var baseDomainEntries = new List<BaseDomainEntry>();

        foreach (var kv in this.GetDomainVariables())
        {
            // Parented keys are filtered here by type, not by DomainName.
            if (!(kv.Key is BaseDomainEntry))
            {
                continue;
            }

            var domainEntry = (BaseDomainEntry)kv.Key;

            baseDomainEntries.Add(domainEntry);
        }

        return baseDomainEntries;
    }

    /// <summary>
    /// Returns every key whose DomainName equals the argument's under ordinal string equality. The
    /// argument itself is included when it is a key, but it does not need to be one. A null domain
    /// throws NullReferenceException when its DomainName is read.
    /// </summary>
    public IReadOnlyList<DomainEntryBase> GetSameNamedDomains(DomainEntryBase domain)
    {
        var result = new List<DomainEntryBase>();
        foreach (var kv in this.GetDomainVariables())
        {
            // Keys that differ only in id but share a DomainName all pass this test.
            if (kv.Key.DomainName != domain.DomainName)
            {
                continue;
            }

            result.Add(kv.Key);
        }

        return result;
    }

    /// <summary>
    /// Scans the domain's collection in order and returns the first variable whose Name matches
    /// exactly. For a parented domain this includes the variables merged from its base. The domain
    /// must be a key, because the tree's indexer is used before any name is checked.
    /// </summary>
    public OptionalValue<object> GetDefaultValue(DomainEntryBase domain, string name)
    {
        foreach (var kv in this.GetDomainVariables()[domain])
        {
            if (kv.Name != name)
            {
                continue;
            }

            // The default is returned as an object, whatever the variable's type argument was,
            // such as decimal.Zero, false or DateTime.MinValue.
            OptionalValue<object> value = kv.DefaultValueAsObject;
            return value;
        }

        // A name that matches nothing gives ResultFactory.Empty() rather than an exception.
        return ResultFactory.Empty();
    }

    /// <summary>
    /// Builds a new name-to-default map on each call, so the caller gets its own dictionary. Like
    /// GetDefaultValue, it goes through the tree's indexer, so the domain must be a key.
    /// </summary>
    public IReadOnlyDictionary<string, object> GetDefaultValues(DomainEntryBase domain)
    {
        var defaultValues = new Dictionary<string, object>();
        foreach (var kv in this.GetDomainVariables()[domain])
        {
            // Assigning through the indexer means a later variable with the same Name overwrites
            // an earlier one, while GetDefaultValue returns the first match. The two can differ
            // only if a collection holds repeated names.
            defaultValues[kv.Name] = kv.DefaultValueAsObject;
        }

        return defaultValues;
    }

    /// <summary>
    /// Compares only DomainName, with ordinal string equality, so swapping the arguments does not
    /// change the result. Two entries with different ids but equal DomainName count as the same
    /// domain. A null argument throws NullReferenceException.
    /// </summary>
    public static bool IsSameDomain(DomainEntryBase domain, DomainEntryBase parentDomain)
    {
        return parentDomain.DomainName == domain.DomainName;
    }

    /// <summary>
    /// Looks the id up in the index, then compares that entry's DomainName with the given domain's.
    /// </summary>
    public bool IsIdInDomain(DomainEntryBase domain, int domainKey)
    {
        DomainEntryBase parentDomain;
        if (this.GetDomainsById().TryGetValue(domainKey, out parentDomain))
        {
            // The id's own entry is passed as parentDomain, though IsSameDomain is symmetric.
            return IsSameDomain(domain, parentDomain);
        }

        // Unlike TryGetEntryById, an unknown id throws InvalidOperationException instead of
        // returning false. Check GetDomainsById first if the id may be absent, for example the id
        // of an entry that received no rows.
        throw new InvalidOperationException(StringResolver.GetString(-997505899));
    }

    /// <summary>
    /// Returns the GetName() value of each parented key whose DomainName equals inputDomain's. A
    /// new list is built on each call.
    /// </summary>
    public IReadOnlyList<string> GetNamedDomainKeys(BaseDomainEntry inputDomain)
    {
        var result = new List<string>();

        foreach (var kv in this.GetDomainVariables())
        {
            var domain = kv.Key;

            // Base keys are skipped, so the result lists only sub entry names, never the base's
            // own.
            if (!(domain is ParentedDomainEntry))
            {
                continue;
            }

            // Parented entries without rows are not keys, so they never reach this comparison and
            // are never listed.
            if (domain.DomainName == inputDomain.DomainName)
            {
                var parentedDomainEntry = (ParentedDomainEntry)domain;
                result.Add(parentedDomainEntry.GetName());
            }
        }

        return result;
    }

    /// <summary>
    /// Maps four target types to their entries.
    /// </summary>
    public BaseDomainEntry GetEntryForTarget(CustomGridTargetType targetType)
    {
        switch (targetType)
        {
            case CustomGridTargetType.Trade:
                return this.GetTradeRootEntry();
            case CustomGridTargetType.Dividend:
                return this.GetDividendEntry();
            case CustomGridTargetType.TrustDistribution:
                return this.GetTrustDistributionEntry();
            case CustomGridTargetType.TradeExpense:
                return this.GetTradeExpenseEntry();
        }

        // Any target value other than the four handled cases throws InvalidEnumException instead
        // of returning null.
        throw new InvalidEnumException(targetType, StringResolver.GetString(-997496798));
    }

    /// <summary>
    /// Maps three alert types to their entries. Trade maps to tradeRootEntry here as well, so both
    /// mappings hand out the same object for it.
    /// </summary>
    public BaseDomainEntry GetEntryForAlert(AlertType targetType)
    {
        switch (targetType)
        {
            case AlertType.Trade:
                return this.GetTradeRootEntry();
            case AlertType.TradeGroup:
                return this.GetTradeGroupEntry();
            case AlertType.Account:
                return this.GetAccountEntry();
        }

        // Any alert value other than the three handled cases throws InvalidEnumException.
        throw new InvalidEnumException(targetType, StringResolver.GetString(-997496597));
    }

    /// <summary>
    /// Alias for GetDefaultEntry. It returns the same object as the direct getter, so the two can
    /// be used interchangeably as dictionary keys.
    /// </summary>
    public BaseDomainEntry GetPrimaryEntry()
    {
        return this.GetDefaultEntry();
    }

    /// <summary>
    /// Alias for GetEntryFive, returning the same object.
    /// </summary>
    public BaseDomainEntry GetSecondaryEntry()
    {
        return this.GetEntryFive();
    }

    /// <summary>
    /// Alias for GetAccountParentEntry. It returns the base of the account sub entries, not
    /// accountEntry.
    /// </summary>
    public BaseDomainEntry GetAccountRootEntry()
    {
        return this.GetAccountParentEntry();
    }
}
