/*
 * Wraps the source's selected currency object as an item: the base class gets the owner, the
 * source's unit-of-work provider and that selection, and the culture is set from the object's
 * culture name.
 */
using PortfolioManager.DatabaseModel;

public sealed class CurrencyItem : CurrencyItemBase<CurrencyOwner>
{
    private readonly IModelObjectSource<CurrencyObject> source;

    public CurrencyItem(CurrencyOwner owner, IModelObjectSource<CurrencyObject> source) : base(owner, source.GetUnitOfWorkProvider(), source.SelectedItem())
    {
        this.source = source;
        SelectedCultureInfo = CultureHelper.GetCultureOrInvariant(CurrencyObject.CultureName);
    }

    public override string Title
    {
        get { return StringResolver.GetString(-997539032); }
    }
}
