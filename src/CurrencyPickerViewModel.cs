/*
 * Picker view model built on a currency item base; the base receives the owner, the repository's
 * unit-of-work provider and a new currency object created through the repository.
 */
using System;
using PortfolioManager.DatabaseModel;

/// <summary>
/// View model for picking a currency.
/// </summary>
public sealed class CurrencyPickerViewModel : CurrencyItemBase<CurrencyPickerOwner>
{
    private readonly IObjectRepository<CurrencyObject> _repository;

    public CurrencyPickerViewModel(CurrencyPickerOwner owner, IObjectRepository<CurrencyObject> repository)
        : base(owner, repository.GetUnitOfWorkProvider(), CreateCurrency(repository))
    {
        _repository = repository;
    }

    public override string Title => StringResolver.GetString(-997539044);

    /// <summary>
    /// Static because it runs inside the base-constructor call, before the instance exists.
    /// </summary>
    private static CurrencyObject CreateCurrency(IObjectRepository<CurrencyObject> repository)
    {
        return repository.CreateObject<CurrencyObject>(Array.Empty<object>());
    }
}
