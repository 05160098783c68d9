/*
 * Mutable holder for a series node's linked document, target expression, flags and nested item
 * lists; every setter just stores the reference it is given, so callers share the lists they pass
 * in.
 */
using System.Collections.Generic;

public sealed class ChartSeriesNode : Expression2, IPositionSource, IItemListEditor, IItemList
{
    private LabelledItem _document;

    private IEnumerable<LabelledItem> _documents;

    private Expression2 _target;

    private bool _isEnabled;

    private IList<ItemGroup2> _secondaryItems;

    public IEnumerable<ComponentBase> Labels;

    public ModelBase Formatter;

    public bool IsVisible;

    public bool IsSelected;

    private IList<ChartSeriesNode> _items;

    public ChartSeriesNode()
    {
        // Starts with an empty secondary list so GetSecondaryItems is non-null until replaced,
        // while GetItems stays null until SetItems is called.
        SetSecondaryItems(new List<ItemGroup2>());
    }

    public LabelledItem Document
    {
        get
        {
            return _document;
        }
    }

    /// <summary>
    /// Writes the field behind Document; setter names differ from the properties they feed, as
    /// SetChildren feeds Documents and SetActive feeds IsEnabled.
    /// </summary>
    public void SetParent(LabelledItem value)
    {
        _document = value;
    }

    public IEnumerable<LabelledItem> Documents
    {
        get
        {
            return _documents;
        }
    }

    public void SetChildren(IEnumerable<LabelledItem> value)
    {
        _documents = value;
    }

    public Expression2 Target
    {
        get
        {
            return _target;
        }
    }

    public void SetTarget(Expression2 value)
    {
        _target = value;
    }

    public bool IsEnabled
    {
        get
        {
            return _isEnabled;
        }
    }

    public void SetActive(bool value)
    {
        _isEnabled = value;
    }

    public IList<ItemGroup2> GetSecondaryItems()
    {
        return _secondaryItems;
    }

    public void SetSecondaryItems(IList<ItemGroup2> value)
    {
        _secondaryItems = value;
    }

    public IList<ChartSeriesNode> GetItems()
    {
        return _items;
    }

    public void SetItems(IList<ChartSeriesNode> value)
    {
        _items = value;
    }
}
