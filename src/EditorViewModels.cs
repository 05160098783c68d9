using System;
using PortfolioManager.DatabaseModel;

/// <summary>
/// View model of the new custom grid window: a fresh, unsaved grid created in the repository.
/// </summary>
public sealed class CustomGridViewModel : CustomGridViewModel<INewCustomGrid>
{
    private readonly ChangeLogWriter<CustomGridObject> changeLog;

    public CustomGridViewModel(INewCustomGrid view, ViewContext2 context, IObjectRepository<CustomGridObject> repository)
        : base(view, context, repository.GetUnitOfWorkProvider(), repository.CreateObject<CustomGridObject>(Array.Empty<object>()))
    {
        changeLog = CustomGridViewController.CreateChangeLogWriter(Session.UserObject, repository);
    }

    public override string Title
    {
        get { return null; }
    }
}

/// <summary>
/// View model of the custom grid column edit window: the selected column of the collection, among
/// its sibling columns.
/// </summary>
public sealed class CustomGridColumnView : CustomGridColumnViewModel<GridSettings>
{
    public CustomGridColumnView(GridSettings view, ViewContext2 context, IObjectCollection<CustomGridColumnObject, CustomGridColumnObject> columns)
        : base(view, context, columns.GetUnitOfWorkProvider(), columns.GetChildren(), columns.SelectedItem())
    {
    }

    public override string Title
    {
        get { return null; }
    }
}

/// <summary>
/// View model of the currency conversion map edit window: the selected map of the source.
/// </summary>
public sealed class CurrencyConversionMapViewModel : CurrencyMapViewModelBase<IViewComponent>
{
    public CurrencyConversionMapViewModel(IViewComponent view, ViewContext2 context, IModelObjectSource<CurrencyConversionMapObject> source)
        : base(view, context, source.GetUnitOfWorkProvider(), source.SelectedItem())
    {
    }

    public override string Title
    {
        get { return null; }
    }
}
