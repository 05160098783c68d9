/*
 * Holds several small pieces of the trade screens. TradesFilterSnapshot copies a filter model's
 * flags and selections once, and later turns them into source descriptors on a TradeFilter.
 * FieldKindParser maps a text to a FieldKind by comparing it in turn with strings returned by
 * StringResolver. The two editor pages hand their source's unit-of-work provider and selected item
 * to their base editor, and build a change log writer for the session's user. CategorizedValue is
 * a fixed pair of a category string and a value.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Linq;
using PortfolioManager.DatabaseModel;
using PortfolioManager.UI.Window.SelectTradeFilter;

/// <summary>
/// The flags and the single selections keep the values read at construction, so later edits to the
/// model do not reach them. The two id lists are kept as the same references the model returned, so
/// changes made to those lists' contents are still seen.
/// </summary>
public sealed class TradesFilterSnapshot
{
    private readonly bool isWatchListSelected;
    private readonly ModelKey<WatchListObject> selectedWatchListObjectId;
    private readonly bool isTradeGroupSelected;
    private readonly IList<ModelKey<TradeGroupObject>> selectedTradeGroupObjectIds;
    private readonly bool isTradeGroupUnionSelected;
    private readonly IList<ModelKey<TradeGroupUnionObject>> selectedTradeGroupUnionObjectIds;
    private readonly bool isPositionTypeSelected;
    private readonly PositionType selectedPositionType;
    private readonly bool isInstrumentTypeSelected;
    private readonly InstrumentType selectedInstrumentType;

    /// <summary>
    /// Reads each of the model's ten properties exactly once; a null model throws
    /// NullReferenceException on the first read.
    /// </summary>
    public TradesFilterSnapshot(TradesFilterModel model)
    {
        isWatchListSelected = model.IsWatchListSelected;
        selectedWatchListObjectId = model.SelectedWatchListObjectID;
        isTradeGroupSelected = model.IsTradeGroupSelected;
        selectedTradeGroupObjectIds = model.SelectedTradeGroupObjectIDs;
        isTradeGroupUnionSelected = model.IsTradeGroupUnionSelected;
        selectedTradeGroupUnionObjectIds = model.SelectedTradeGroupUnionObjectIDs;
        isPositionTypeSelected = model.IsPositionTypeSelected;
        selectedPositionType = model.SelectedPositionType;
        isInstrumentTypeSelected = model.IsInstrumentTypeSelected;
        selectedInstrumentType = model.SelectedInstrumentType;
    }

    public bool GetIsWatchListSelected()
    {
        return isWatchListSelected;
    }

    public ModelKey<WatchListObject> GetSelectedWatchListObjectId()
    {
        return selectedWatchListObjectId;
    }

    public bool GetIsTradeGroupSelected()
    {
        return isTradeGroupSelected;
    }

    public IList<ModelKey<TradeGroupObject>> GetSelectedTradeGroupObjectIds()
    {
        return selectedTradeGroupObjectIds;
    }

    public bool GetIsTradeGroupUnionSelected()
    {
        return isTradeGroupUnionSelected;
    }

    public IList<ModelKey<TradeGroupUnionObject>> GetSelectedTradeGroupUnionObjectIds()
    {
        return selectedTradeGroupUnionObjectIds;
    }

    public bool GetIsPositionTypeSelected()
    {
        return isPositionTypeSelected;
    }

    public PositionType GetSelectedPositionType()
    {
        return selectedPositionType;
    }

    public bool GetIsInstrumentTypeSelected()
    {
        return isInstrumentTypeSelected;
    }

    public InstrumentType SelectedInstrumentType
    {
        get
        {
            return selectedInstrumentType;
        }
    }

    /// <summary>
    /// Each set flag adds descriptors; a clear flag skips its selection even if one is stored.
    /// Order is trade groups, then unions, then watch list, position type and instrument type. Each
    /// trade group or union id gets its own descriptor and duplicates are not removed. A set flag
    /// with an empty list adds nothing. Example: two trade groups plus a watch list selected gives
    /// three AddFilter calls: group one, group two, then the watch list.
    /// </summary>
    public void ApplyFilters(TradeFilter filter)
    {
        if (GetIsTradeGroupSelected())
        {
            foreach (ModelKey<TradeGroupObject> tradeGroupId in GetSelectedTradeGroupObjectIds())
            {
                filter.AddFilter(SourceDescriptor.FromTradeGroups(tradeGroupId));
            }
        }
        if (GetIsTradeGroupUnionSelected())
        {
            foreach (ModelKey<TradeGroupUnionObject> tradeGroupUnionId in GetSelectedTradeGroupUnionObjectIds())
            {
                filter.AddFilter(SourceDescriptor.FromTradeGroupUnions(tradeGroupUnionId));
            }
        }
        // Only one watch list id is held, so this branch adds at most one descriptor, unlike the
        // list branches above.
        if (GetIsWatchListSelected())
        {
            filter.AddFilter(SourceDescriptor.FromWatchLists(GetSelectedWatchListObjectId()));
        }
        if (GetIsPositionTypeSelected())
        {
            filter.AddFilter(SourceDescriptor.FromPosition(GetSelectedPositionType()));
        }
        if (GetIsInstrumentTypeSelected())
        {
            filter.AddFilter(SourceDescriptor.FromInstrument(SelectedInstrumentType));
        }
    }
}

internal sealed class FieldKindParser : ComponentBase
{
    public FieldKind primaryKind;
    public ComponentBase secondaryKind;
    public ComponentBase tertiaryKind;

    /// <summary>
    /// Tests the text against twenty-one resolved strings in a fixed order and returns the kind
    /// paired with the first equal one. The string == operator is ordinal and case-sensitive, so
    /// text that differs only in case or in surrounding spaces does not match.
    /// </summary>
    public static FieldKind ParseFieldKind(string text)
    {
        if (text == StringResolver.GetString(-997467258))
        {
            return FieldKind.Kind0;
        }
        if (text == StringResolver.GetString(-997469681))
        {
            return FieldKind.Kind1;
        }
        if (text == StringResolver.GetString(-997478712))
        {
            return FieldKind.Kind2;
        }
        if (text == StringResolver.GetString(-997466559))
        {
            return FieldKind.Kind3;
        }
        if (text == StringResolver.GetString(-997467026))
        {
            return FieldKind.Kind4;
        }
        if (text == StringResolver.GetString(-997467034))
        {
            return FieldKind.Kind5;
        }
        if (text == StringResolver.GetString(-997467055))
        {
            return FieldKind.Kind6;
        }
        if (text == StringResolver.GetString(-997467064))
        {
            return FieldKind.Kind7;
        }
        if (text == StringResolver.GetString(-997467072))
        {
            return FieldKind.Kind8;
        }
        if (text == StringResolver.GetString(-997467077))
        {
            return FieldKind.Kind9;
        }
        if (text == StringResolver.GetString(-997467085))
        {
            return FieldKind.Kind10;
        }
        if (text == StringResolver.GetString(-997467094))
        {
            return FieldKind.Kind11;
        }
        if (text == StringResolver.GetString(-997467100))
        {
            return FieldKind.Kind12;
        }
        if (text == StringResolver.GetString(-997478704))
        {
            return FieldKind.Kind13;
        }
        if (text == StringResolver.GetString(-997467106))
        {
            return FieldKind.Kind14;
        }
        if (text == StringResolver.GetString(-997467114))
        {
            return FieldKind.Kind15;
        }
        if (text == StringResolver.GetString(-997467122))
        {
            return FieldKind.Kind16;
        }
        if (text == StringResolver.GetString(-997466887))
        {
            return FieldKind.Kind17;
        }
        if (text == StringResolver.GetString(-997466896))
        {
            return FieldKind.Kind18;
        }
        if (text == StringResolver.GetString(-997466902))
        {
            return FieldKind.Kind19;
        }
        if (text == StringResolver.GetString(-997466915))
        {
            return FieldKind.Kind20;
        }
        // Reached only when no comparison matched; the exception message is a resolved prefix
        // followed by the rejected text.
        throw new ArgumentOutOfRangeException(StringResolver.GetString(-997466924) + text);
    }
}

public sealed class TradeGroupUnionPage2 : TradeGroupEditorBase<TradeGroupUnionPageModel>
{
    private readonly IModelObjectSource<TradeGroupUnionObject> source;
    private readonly ChangeLogWriter<TradeGroupUnionObject> changeLogWriter;

    /// <summary>
    /// The source supplies both the unit-of-work provider and the item being edited to the base
    /// editor, so it must be non-null before the base constructor runs.
    /// </summary>
    public TradeGroupUnionPage2(TradeGroupUnionPageModel model, ViewContext2 context, IModelObjectSource<TradeGroupUnionObject> source) : base(model, context, source.GetUnitOfWorkProvider(), source.SelectedItem())
    {
        this.source = source;
        // Built from the same source as the base editor, using the user object held by Session
        // when the page is created.
        changeLogWriter = TradeGroupUnionCatalog.CreateChangeLogWriter(Session.UserObject, source);
    }

    public override string Title
    {
        get
        {
            return StringResolver.GetString(-997537845);
        }
    }

    /// <summary>
    /// Always true, so this page always asks for the select status to be shown.
    /// </summary>
    public override bool IsSelectStatusVisible
    {
        get
        {
            return true;
        }
    }
}

public sealed class TradeGroupPage : TradeGroupObjectEditorBase<TradeGroupPageModel>
{
    private readonly IModelObjectSource<TradeGroupObject> source;
    private readonly ChangeLogWriter<TradeGroupObject> changeLogWriter;

    /// <summary>
    /// Follows the same steps as the union page, but for trade groups, with the change log writer
    /// coming from TradeGroupRepository.
    /// </summary>
    public TradeGroupPage(TradeGroupPageModel model, ViewContext2 context, IModelObjectSource<TradeGroupObject> source) : base(model, context, source.GetUnitOfWorkProvider(), source.SelectedItem())
    {
        this.source = source;
        changeLogWriter = TradeGroupRepository.CreateChangeLogWriter(Session.UserObject, source);
    }

    public override string Title
    {
        get
        {
            return StringResolver.GetString(-997537796);
        }
    }

    public override bool IsSelectStatusVisible
    {
        get
        {
            return true;
        }
    }
}

/// <summary>
/// Both parts are set once in the constructor and exposed read-only; neither is checked for null,
/// so a null category or value is stored as given.
/// </summary>
public sealed class CategorizedValue<T0>
{
    private readonly string category;
    private readonly T0 value;

    public CategorizedValue(string category, T0 value)
    {
        this.category = category;
        this.value = value;
    }

    public string Category
    {
        get
        {
            return category;
        }
    }

    public T0 Value
    {
        get
        {
            return value;
        }
    }
}
