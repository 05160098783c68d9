/*
 * Grid base that also indexes each loaded row under a key computed from the row's source item.
 * Every data load clears the index and rebuilds it, and subclasses read it through GetGroups as a
 * read-only key-to-rows map.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using PortfolioManager.DatabaseModel;

public abstract class GroupedItemsBase<TKey, TItem> : CustomGridBase<TItem> {
    private readonly Func<TItem, TKey> keySelector;
    private readonly PropertyDependencyTree<TKey, RowBinding<TItem>> groups;

    protected GroupedItemsBase(Window owner, ViewContext2 context, ModelKey<CustomGridObject> modelKey, Func<TItem, TKey> keySelector) : base(owner, context, modelKey) {
        this.keySelector = keySelector;
        groups = new PropertyDependencyTree<TKey, RowBinding<TItem>>();
    }

    protected IReadOnlyDictionary<TKey, IReadOnlyCollection<RowBinding<TItem>>> GetGroups() {
        return groups;
    }

    protected override void OnDataLoading(OptionalValue<TaggedList<RowBinding<TItem>, InstanceHolder>> data) {
        base.OnDataLoading(data);
        // Clearing happens before the HasValue check, so a load with no data leaves no groups from
        // the previous load.
        groups.Clear();
        if (data.HasValue()) {
            foreach (RowBinding<TItem> row in data.Value.GetItems()) {
                TKey key = keySelector(row.Source);
                groups.Add(key, row);
            }
        }
    }
}
