/*
 * Loads and edits one user's saved layouts, grouped under a category that is matched by layout
 * type and identifier, through repositories built on first use. The constructor sets up three
 * deferred values in a fixed order: the user's category repository, then a category lookup that
 * reads that repository and creates a category when none matches, then the layout repository
 * filtered to that category. Because the constructor calls GetCategory(), the category lookup runs
 * during construction. Deletion happens in two phases: objects are first flagged
 * MarkedForDeletion, and then the static CommitDeletions removes every flagged category and layout
 * in one new unit of work.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DevExpress.Data.Filtering;
using DevExpress.Xpo;
using PortfolioManager.DatabaseModel;

public sealed partial class LayoutStore : DataSourceBase
{
    private readonly DeferredValue<IObjectRepository<LayoutObject>> layoutObjectCollection;
    private readonly DeferredValue<IObjectRepository<LayoutCategoryObject>> layoutCategoryCollection;
    private readonly DeferredValue<LayoutCategoryObject> layoutCategoryObject;
    private readonly LayoutType layoutType;
    private readonly string identifier;

    public LayoutStore(IUnitOfWorkProvider unitOfWorkProvider, bool subscribeToMessages, UserObject userObject, LayoutType layoutType, string identifier)
        : base(unitOfWorkProvider, subscribeToMessages)
    {
        this.layoutType = layoutType;
        this.identifier = identifier;
        this.layoutCategoryCollection = CreateLayoutCategoryCollection(unitOfWorkProvider, userObject);
        this.layoutCategoryObject = CreateLayoutCategoryObject(layoutType, identifier);
        this.layoutObjectCollection = CreateLayoutObjectCollection(unitOfWorkProvider, GetCategory());
    }

    IObjectRepository<LayoutCategoryObject> GetLayoutCategoryCollection()
    {
        return layoutCategoryCollection.Value;
    }

    DeferredValue<LayoutCategoryObject> CreateLayoutCategoryObject(LayoutType layoutType, string identifier)
    {
        return new DeferredValue<LayoutCategoryObject>(() =>
        {
            // SingleOrDefault throws if the user has more than one category with this type and
            // identifier; when none matches it returns null, which the next step handles.
            var result = GetLayoutCategoryCollection().DatabaseModelObjectCollection.Where(x => x.LayoutType == layoutType && x.Identifier == identifier).SingleOrDefault();

            if (result == null)
                result = GetLayoutCategoryCollection().CreateObject<LayoutCategoryObject>(Array.Empty<object>());

            return result;
        });
    }

    DeferredValue<IObjectRepository<LayoutCategoryObject>> CreateLayoutCategoryCollection(IUnitOfWorkProvider unitOfWorkProvider, UserObject userObject)
    {
        return new DeferredValue<IObjectRepository<LayoutCategoryObject>>(() =>
        {
            var factory = new ModelObjectFactory<LayoutCategoryObject>(
                (uow, args) =>
                {
                    var layoutCategoryObject = new LayoutCategoryObject(uow)
                    {
                        UserObject = GetModelObject(uow, userObject),
                        LayoutType = layoutType,
                        Identifier = identifier
                    };
                    return layoutCategoryObject;
                }
            );
            // Both criteria builders take the unit of work but ignore it; each filters on a single
            // Oid, here the user's.
            Func<UnitOfWork, CriteriaOperator> criteria = uow => CreateCategoryCriteria(uow, userObject);

            var collection = unitOfWorkProvider.GetObjectsByCriteria<LayoutCategoryObject>(criteria);
            collection.AddMapping(typeof(LayoutCategoryObject), factory);
            return collection;
        });
    }

    static CriteriaOperator CreateCategoryCriteria(UnitOfWork unitOfWork, UserObject userObject) =>
        new BinaryOperator("UserObject.Oid", userObject.Oid);

    static CriteriaOperator CreateLayoutCriteria(UnitOfWork unitOfWork, LayoutCategoryObject layoutCategoryObject) =>
        new BinaryOperator("LayoutCategoryObject.Oid", layoutCategoryObject.Oid);

    DeferredValue<IObjectRepository<LayoutObject>> CreateLayoutObjectCollection(IUnitOfWorkProvider unitOfWorkProvider, LayoutCategoryObject parentLayoutCategoryObject)
    {
        return new DeferredValue<IObjectRepository<LayoutObject>>(() =>
        {
            var factory = new ModelObjectFactory<LayoutObject>(
                (uow, args) =>
                {
                    var layoutObject = new LayoutObject(uow)
                    {
                        LayoutCategoryObject = GetModelObject(uow, parentLayoutCategoryObject)
                    };
                    return layoutObject;
                }
            );
            Func<UnitOfWork, CriteriaOperator> criteria = uow => CreateLayoutCriteria(uow, parentLayoutCategoryObject);

            var collection = unitOfWorkProvider.GetObjectsByCriteria<LayoutObject>(criteria);
            collection.AddMapping(typeof(LayoutObject), factory);
            return collection;
        });
    }

    public bool TryGetDefaultLayout(out LayoutObject value)
    {
        // SingleOrDefault throws when more than one layout is flagged as default, so callers rely
        // on SetDefaultLayout keeping at most one.
        value = GetLayoutCollection().DatabaseModelObjectCollection.Where(x => x.IsDefault == true).SingleOrDefault();
        return value != null;
    }

    public bool HasDefaultLayout()
    {
        LayoutObject o;
        return TryGetDefaultLayout(out o);
    }

    public void MarkCurrentForDeletion()
    {
        GetCategory().MarkedForDeletion = true;
    }

    public void MarkLayoutForDeletion(LayoutObject layoutObject)
    {
        layoutObject.MarkedForDeletion = true;
        // Clearing IsDefault stops a layout that is waiting for deletion from still being returned
        // by TryGetDefaultLayout.
        layoutObject.IsDefault = false;
    }

    public void SetDefaultLayout(LayoutObject layoutObject)
    {
        LayoutObject layoutObjectToUnmark = null;
        foreach (LayoutObject lo in GetLayoutCollection().DatabaseModelObjectCollection)
        {
            if (lo.IsDefault)
            {
                layoutObjectToUnmark = lo;
                break;
            }
        }

        if (layoutObjectToUnmark != null)
            layoutObjectToUnmark.IsDefault = false;

        layoutObject.IsDefault = true;
    }

    public IObjectRepository<LayoutObject> GetLayoutCollection()
    {
        return layoutObjectCollection.Value;
    }

    public LayoutCategoryObject GetCategory()
    {
        return layoutCategoryObject.Value;
    }

    IObjectCollection<LayoutCategoryObject, LayoutCategoryObject> GetChildCategoryCollection(LayoutCategoryObject source)
    {
        return GetUnitOfWorkProvider().GetChildCollection<LayoutCategoryObject, LayoutCategoryObject>(GetLayoutCategoryCollection(), source);
    }

    public IObjectCollection<LayoutCategoryObject, LayoutCategoryObject> GetChildCategoryCollection()
    {
        return GetChildCategoryCollection(GetCategory());
    }

    public IModelHolder<LayoutObject> GetLayoutObjectSet()
    {
        return GetUnitOfWorkProvider().GetObjectSet<LayoutObject>(GetLayoutCollection());
    }

    public IObjectCollection<LayoutObject, LayoutObject> GetChildLayoutCollection(LayoutObject source)
    {
        return GetUnitOfWorkProvider().GetChildCollection<LayoutObject, LayoutObject>(GetLayoutCollection(), source);
    }

    public IObjectCollection<LayoutObject, LayoutObject> GetNestedLayoutCollection(LayoutObject source)
    {
        IModelCollection<LayoutObject, LayoutObject> collection = GetUnitOfWorkProvider().GetNestedCollection<LayoutObject, LayoutObject>(GetLayoutCollection(), source);
        return collection;
    }

    public static ChangeLogWriter<LayoutObject> CreateChangeLogWriter(UserObject sessionUserObject, IObjectEvents<LayoutObject> objectEvents)
    {
        // The writer is created unconfigured beyond these arguments and returned to the caller.
        var writer = new ChangeLogWriter<LayoutObject>(sessionUserObject, false, "userObject", objectEvents);
        return writer;
    }

    public static IEnumerable<LayoutObject> QueryLayoutsByCategory(UnitOfWork uow, bool concurrent, ModelKey<LayoutCategoryObject> categoryId, string name)
    {
        // The query is deferred and matches the category Oid and the exact name; it runs only when
        // enumerated.
        var result = new XPQuery<LayoutObject>(uow, concurrent).Where(l => l.LayoutCategoryObject.Oid == categoryId.Oid && l.Name == name);
        return result;
    }

    public static bool TryFindLayout(UnitOfWork uow, bool concurrent, ModelKey<LayoutCategoryObject> categoryId, string name, out LayoutObject value)
    {
        var results = QueryLayoutsByCategory(uow, concurrent, categoryId, name);
        // FirstOrDefault returns the first of any duplicate names without failing, unlike the
        // SingleOrDefault lookups above.
        value = results.FirstOrDefault();
        return value != null;
    }

    public static void CommitDeletions()
    {
        // A parameterless UnitOfWork uses XPO's default data layer, not this store's provider, and
        // it covers flagged objects of every user.
        using (var uow = new UnitOfWork())
        {
            // Categories and layouts are deleted in the same unit of work, and both deletions take
            // effect together at the commit.
            deleteLayoutCategoryObject(uow);
            deleteLayoutObject(uow);
            uow.CommitChanges();
        }
    }

    private static void deleteLayoutCategoryObject(UnitOfWork uow)
    {
        // ToList runs the query before the delete starts, so the matching set is fixed when
        // deletion begins.
        uow.Delete(uow.Query<LayoutCategoryObject>().Where(l => l.MarkedForDeletion).ToList());
    }

    private static void deleteLayoutObject(UnitOfWork uow)
    {
        uow.Delete(uow.Query<LayoutObject>().Where(l => l.MarkedForDeletion).ToList());
    }

    public override void OnRelevantChange()
    {
        // HasValue avoids building a deferred collection only to refresh it; collections
        // never loaded are left alone.
        if(layoutObjectCollection.HasValue())
            GetLayoutCollection().Refresh();

        if(layoutCategoryCollection.HasValue())
            GetLayoutCategoryCollection().Refresh();

        // Listeners are notified even when neither repository had been loaded and nothing was
        // refreshed.
        RaiseChanged(this, EventArgs.Empty);
    }
}
