/*
 * Builds XPO data layers that share one metadata dictionary and one connection string, both
 * created once in the static constructor. The connection string is a resolved template filled with
 * two resolved strings and FirebirdConnectionSettings' connection string. The dictionary collects
 * class infos from the assembly that holds ModelObjectBase and names the tables of persistent
 * classes, so data layers, GetTableName and schema updates all use the same mapping.
 * UpdateDatabaseSchema opens a layer allowed to create the database and schema; the other two
 * factories open layers that create nothing.
 */
using DevExpress.Data.Filtering;
using DevExpress.Xpo;
using DevExpress.Xpo.DB;
using DevExpress.Xpo.Metadata;
using PortfolioManager.DatabaseModel;
using System;
using System.Reflection;

public sealed class DataLayerFactory
{
    private static readonly string connectionString;
    private static readonly ReflectionDictionary dictionary;

    static DataLayerFactory()
    {
        connectionString = string.Format(StringResolver.GetString(-997591785), StringResolver.GetString(-997604378), StringResolver.GetString(-997604709), FirebirdConnectionSettings.GetConnectionString());
        // The mode is fixed at None, so every class mapped here gets its plain class name as its
        // table name.
        dictionary = BuildDictionary(TableNameMode.None);
    }

    private static ReflectionDictionary BuildDictionary(TableNameMode mode)
    {
        ReflectionDictionary result = new ReflectionDictionary();
        Type type = typeof(ModelObjectBase);
        result.CollectClassInfos(new Assembly[1]
        {
            type.Assembly
        });
        foreach (XPClassInfo current in result.Classes)
        {
            // Classes that already carry a Persistent attribute keep the table name they declare.
            if (current.IsPersistent && !current.HasAttribute(typeof(PersistentAttribute)))
            {
                string tableName;
                if (mode == TableNameMode.None)
                    tableName = current.ClassType.Name;
                else if (mode == TableNameMode.Trim)
                    tableName = TrimTableName(current);
                else if (mode == TableNameMode.AppendNamespace)
                    tableName = BuildNamespacedName(current, type);
                else
                    throw new InvalidEnumException(mode, StringResolver.GetString(-997591559));
                current.AddAttribute(new PersistentAttribute(tableName));
            }
        }
        return result;
    }

    /// <summary>
    /// Removes a resolved suffix from the end of the class name, compared with the current culture.
    /// </summary>
    private static string TrimTableName(XPClassInfo classInfo) => StringExtensions.TrimEndMatches(classInfo.ClassType.Name, StringResolver.GetString(-997469307), StringComparison.CurrentCulture);

    /// <summary>
    /// Cuts the base namespace and the dot after it, then turns the remaining dots into
    /// underscores: with base namespace A.B, class A.B.Sub.Item becomes Sub_Item.
    /// </summary>
    private static string BuildNamespacedName(XPClassInfo classInfo, Type baseType) => classInfo.FullName.Substring(baseType.Namespace.Length + 1).Replace('.', '_');

    public static string GetTableName<T>() where T : ModelObjectBase
    {
        // Reads the name from the shared dictionary, so it matches what the data layers map for T.
        return dictionary.GetClassInfo(typeof(T)).TableName;
    }

    /// <summary>
    /// CriteriaOperator registration is static, so the function with this user key is visible to
    /// all criteria in the process.
    /// </summary>
    public static void RegisterUserFunction(ModelKey<UserObject> currentUser) => CriteriaOperator.RegisterCustomFunction(new CurrentUserIdFunction(currentUser));

    public static void UpdateDatabaseSchema()
    {
        using (IDataLayer dataLayer = CreateSimpleDataLayer(AutoCreateOption.DatabaseAndSchema))
        {
            using (UnitOfWork unitOfWork = new UnitOfWork(dataLayer))
            {
                // The schema is updated first so that the tables exist before the object-type
                // records are written.
                unitOfWork.UpdateSchema();
                unitOfWork.CreateObjectTypeRecords();
            }
        }
    }

    public static IDataLayer CreateDataLayer() => CreateSimpleDataLayer(AutoCreateOption.None);

    private static IDataLayer CreateSimpleDataLayer(AutoCreateOption autoCreateOption)
    {
        IDataStore connectionProvider = XpoDefault.GetConnectionProvider(connectionString, autoCreateOption);
        return new SimpleDataLayer(dictionary, connectionProvider);
    }

    public static IDataLayer CreateThreadSafeDataLayer()
    {
        IDataStore connectionProvider = XpoDefault.GetConnectionProvider(connectionString, AutoCreateOption.None);
        // No extra assemblies are passed; the class metadata comes from the prebuilt shared
        // dictionary.
        return new ThreadSafeDataLayer(dictionary, connectionProvider, Array.Empty<Assembly>());
    }

    private enum TableNameMode
    {
        None,
        Trim,
        AppendNamespace,
    }
}
