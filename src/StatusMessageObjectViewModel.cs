/*
 * Gives one user a lazily loaded, sorted list of status messages, plus bulk marking, deletion and
 * creation of messages for that user, and a validator for currency conversion maps. The list's
 * repository is queried only on first use, through the deferred value. Every later member reads
 * that one repository, so creates, marks and deletes act on the same in-memory collection. Only
 * deleting marked messages commits the provider.
 */
using System;
using System.ComponentModel;
using System.Linq;
using DevExpress.Data.Filtering;
using DevExpress.Xpo;
using FluentValidation;
using PortfolioManager.Core;
using PortfolioManager.DatabaseModel;
using Views;

public sealed partial class StatusMessageService : DataSourceBase
{
    /// <summary>
    /// Wraps the repository so that building the query waits until the first read of Value.
    /// </summary>
    private readonly DeferredValue<IObjectRepository<StatusMessageObject>> statusMessages;

    public StatusMessageService(IUnitOfWorkProvider unitOfWorkProvider, bool subscribeToMessages, UserObject userObject) : base(unitOfWorkProvider, subscribeToMessages)
    {
        // Captures userObject in the deferred query and factory, so a service is bound to one
        // user.
        statusMessages = CreateStatusMessagesLazy(unitOfWorkProvider, userObject);
        RegisterWeakListener(ReloadRequestType.ReloadStatusMessages);
    }
    
    private static ModelObjectFactory<StatusMessageObject> CreateStatusMessageFactory(UserObject userObject)
    {
        // Objects made by the repository get their UserObject resolved in the creating unit of
        // work, so new messages match the user filter built below.
        return new ModelObjectFactory<StatusMessageObject>((uow, pk) => new StatusMessageObject(uow)
        {
            UserObject = GetModelObject(uow, userObject)
        });
    }

    /// <summary>
    /// Filters on the user's Oid only; the unitOfWork argument is not read.
    /// </summary>
    private static CriteriaOperator CreateStatusMessageCriteria(UnitOfWork unitOfWork, UserObject userObject) =>
        new BinaryOperator("UserObject.Oid", userObject.Oid);

    private DeferredValue<IObjectRepository<StatusMessageObject>> CreateStatusMessagesLazy(IUnitOfWorkProvider unitOfWorkProvider, UserObject userObject)
    {
        return new DeferredValue<IObjectRepository<StatusMessageObject>>(() =>
            {
                // Passing a function defers the criteria until the provider supplies a unit of
                // work.
                Func<UnitOfWork, CriteriaOperator> criteria = uow => CreateStatusMessageCriteria(uow, userObject);
                var result = unitOfWorkProvider.GetObjectsByCriteria<StatusMessageObject>(criteria);
                result.AddMapping(typeof(StatusMessageObject), CreateStatusMessageFactory(userObject));
                result.ApplySort(StringResolver.GetString(-997515693), ListSortDirection.Descending);
                BindRefresh(result, new ReloadRequestType[1]);
                return result;
            }
        );
    }

    private IObjectRepository<StatusMessageObject> GetStatusMessages()
    {
        return statusMessages.Value;
    }

    public SortableBindingList<StatusMessageObject> StatusMessageObjects => GetStatusMessages().DatabaseModelObjectCollection;

    public void MarkAllForDeletion()
    {
        foreach (var statusMessageObject in GetStatusMessages().DatabaseModelObjectCollection)
        {
            // Skips messages already marked, so the setter runs only for messages whose state
            // changes.
            if(statusMessageObject.IsMarkedForDeletion)
                continue;
            statusMessageObject.IsMarkedForDeletion = true;
        }
    }

    public void UnmarkAllForDeletion()
    {
        foreach (var statusMessageObject in GetStatusMessages().DatabaseModelObjectCollection)
        {
            if (!statusMessageObject.IsMarkedForDeletion)
                continue;
            statusMessageObject.IsMarkedForDeletion = false;
        }
    }
    
    public void DeleteMarkedStatusMessages()
    {
        // Takes the marked items before deleting them; after the commit the collection reflects
        // the database again.
        var items= GetStatusMessages().DatabaseModelObjectCollection.Where(a => a.IsMarkedForDeletion).AsReusable();           
        // Deletion runs through the repository rather than the bound list.
        GetStatusMessages().DeleteItems(items);
        // Commits the provider so the database matches the shown list once marked items
        // are deleted.
        GetStatusMessages().GetUnitOfWorkProvider().CommitChanges();
    }

    public void CreateStatusMessage(bool isPublic, MessageType messageType, string message)
    {
        CreateStatusMessage(isPublic, messageType, message, string.Empty);
    }

    public void CreateStatusMessage(bool isPublic, MessageType messageType, string message, string data)
    {
        // Creating through the repository applies the user factory; the new message is not
        // committed here.
        var statusMessage = GetStatusMessages().CreateObject<StatusMessageObject>(new object[0]);
        statusMessage.IsPublic = isPublic;
        statusMessage.MessageType = messageType;
        statusMessage.Message = message;
        statusMessage.Data = data;
    }

    public override void OnRelevantChange()
    {
        // Checks HasValue first so a change notification never forces the lazy query to run just
        // to refresh it.
        if(statusMessages.HasValue())
            GetStatusMessages().Refresh();
        // Listeners are notified even when the list was never loaded.
        RaiseChanged(this, EventArgs.Empty);
    }
}

public sealed class CurrencyConversionMapValidator : FluentValidation.AbstractValidator<CurrencyConversionMapObject>
{       
    public CurrencyConversionMapValidator()
    {
        // Rules inside a rule set run only when a validation call selects that rule set.
        base.RuleSet(StringResolver.GetString(-997508982), () =>
            {
                RuleFor(x => x.SourceCurrencyObject).NotNull().WithName("SourceCurrencyObject");
                // The target must be set and must differ from the source currency.
                RuleFor(x => x.TargetCurrencyObject).NotNull().NotEqual(y => y.SourceCurrencyObject).WithName("TargetCurrencyObject");
                           
                RuleFor(x => x.CurrencyConversionFormulaObject).NotNull().WithName("CurrencyConversionFormulaObject");
                // A null formula fails both this rule and the NotNull rule above, giving two
                // errors.
                RuleFor(a => a.CurrencyConversionFormulaObject).Must(a =>
                {
                    if (a == null)
                        return false;
                    var secondaryEntry = DomainCatalog.GetInstance().GetSecondaryEntry();
                    // The formula's base domain entry must share a domain with the catalog's
                    // secondary entry.
                    return DomainCatalog.IsSameDomain(secondaryEntry, a.BaseDomainEntry);
                }).WithMessage("CurrencyConversionFormulaObject");
                RuleFor(x => x.CurrencyPairTickerObject).NotNull().WithName("CurrencyPairTickerObject");
            }
        );
    }
}
