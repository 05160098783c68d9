/*
 * Three independent utilities sit beside a plain node type. UnresolvedType resolves script-side
 * paths to CLR types in stages: an engine-wide cache (which also remembers misses), Type.GetType,
 * the calling and executing assemblies, and then configured lookup assemblies, including public
 * nested types. TradeGraphWalker does a depth-first walk over trades linked through their close
 * quantities, and its shared key set lets each trade be processed once per walker. BiDictionary2
 * stores values under a primary key, with an optional one-to-one alias per key. Every public
 * operation runs inside a scope from a single ReadWriteLockManager.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Serialization;

using PortfolioManager.ImportTransaction.Core.TradeModel.Final;


/// <summary>
/// Holds data only. IsEnabled is the only field with an initializer (true); the others start at
/// null or false.
/// </summary>
internal sealed class QueryNode2 : ComponentBase
{
    public ComponentBase Inner;
    public IList<ComponentBase> Operands;
    public bool IsNegated;
    public FormulaValue[] Arguments;
    public bool IsEnabled = true;
}

internal sealed class UnresolvedType : ScriptObject, IExpressionEvaluator
{
    /// <summary>
    /// The path this object stands for; GetMember and Invoke build longer paths from it.
    /// </summary>
    private readonly string path;

    public UnresolvedType(FormulaEngine engine, string path) : base(engine)
    {
        this.path = path;
    }

    /// <summary>
    /// Writes are always rejected. Callers choose, through throwOnError, between an exception and a
    /// false result.
    /// </summary>
    public override bool TrySetEntry(string propertyName, BindingBase binding, bool throwOnError)
    {
        if (throwOnError)
        {
            throw new ValidationFailedException(GetEngine().GetTypeError(), StringResolver.GetString(-997459493));
        }
        return false;
    }

    /// <summary>
    /// Deletion is rejected the same way as writes: it throws when throwOnError is set and returns
    /// false otherwise.
    /// </summary>
    public override bool Delete(string propertyName, bool throwOnError)
    {
        if (throwOnError)
        {
            throw new ValidationFailedException(GetEngine().GetTypeError(), StringResolver.GetString(-997459551));
        }
        return false;
    }

    /// <summary>
    /// Invoking the unresolved path builds a constructed generic type. Each argument must be an
    /// object whose class name equals a resolved string, and each is unwrapped to its target CLR
    /// type. With zero arguments, both arrays are empty and the count passed to the format is "0".
    /// </summary>
    public FormulaValue Invoke(FormulaValue thisObject, FormulaValue[] arguments)
    {
        Type[] genericArguments = new Type[arguments.Length];
        for (int i = 0; i < arguments.Length; i++)
        {
            FormulaValue argument = ArrayExtensions.GetAt(arguments, i);
            // The Undefined check runs first, so a missing argument is rejected before IsObject or
            // AsObject are called on it.
            if (argument == Defaults2.Undefined || !argument.IsObject() || argument.AsObject().GetClassName() != StringResolver.GetString(-997458313))
            {
                throw new ValidationFailedException(GetEngine().GetTypeError(), StringResolver.GetString(-997458341));
            }
            genericArguments[i] = ArrayExtensions.GetAt(arguments, i).As<ReflectedType>().GetTargetType();
        }

        // The generic definition's name is built from the path and the argument count. The count
        // is formatted with the invariant culture, so the name does not depend on the current
        // culture.
        string genericTypeName = string.Format(StringResolver.GetString(-997458370), path, arguments.Length.ToString(CultureInfo.InvariantCulture));
        ReflectedType genericDefinition = FindType(genericTypeName).As<ReflectedType>();
        // No matching definition gives Undefined rather than an exception. Non-type arguments, by
        // contrast, do throw.
        if (genericDefinition == null)
        {
            return Defaults2.Undefined;
        }

        // MakeGenericType throws if the arguments break the definition's constraints; that
        // exception is not caught here.
        Type constructedType = genericDefinition.GetTargetType().MakeGenericType(genericArguments);
        return ReflectedType.Create(GetEngine(), constructedType);
    }

    /// <summary>
    /// Member access creates no property. It just builds a longer path and resolves it, which lets
    /// a chain of dotted accesses walk down until it reaches a real type.
    /// </summary>
    public override FormulaValue GetMember(string propertyName)
    {
        string memberPath = string.Format(StringResolver.GetString(-997467224), path, propertyName);
        return FindType(memberPath);
    }

    /// <summary>
    /// Resolution stops at the first hit, and each hit is cached. A miss is also cached, as null,
    /// so repeating a failed path skips the assembly scans and returns a new UnresolvedType
    /// straight away.
    /// </summary>
    public FormulaValue FindType(string typePath)
    {
        Type type;
        if (GetEngine().GetTypeCache().TryGetValue(typePath, out type))
        {
            if (type == null)
            {
                return new UnresolvedType(GetEngine(), typePath);
            }
            return ReflectedType.Create(GetEngine(), type);
        }

        type = Type.GetType(typePath);
        if (type != null)
        {
            GetEngine().GetTypeCache().Add(typePath, type);
            return ReflectedType.Create(GetEngine(), type);
        }

        // Distinct drops the duplicate when the calling and executing assemblies are the same, so
        // that assembly is searched only once.
        foreach (Assembly assembly in new[] { Assembly.GetCallingAssembly(), Assembly.GetExecutingAssembly() }.Distinct())
        {
            type = assembly.GetType(typePath);
            if (type != null)
            {
                GetEngine().GetTypeCache().Add(typePath, type);
                return ReflectedType.Create(GetEngine(), type);
            }
        }

        // Each configured assembly is tried in turn: first by direct GetType, then through the
        // nested-type search below, before moving on to the next assembly.
        foreach (Assembly assembly in GetEngine().GetOptions().GetLookupAssemblies())
        {
            type = assembly.GetType(typePath);
            if (type != null)
            {
                GetEngine().GetTypeCache().Add(typePath, type);
                return ReflectedType.Create(GetEngine(), type);
            }

            // A nested type's full name can use '+' where the path uses another separator. So the
            // path is cut at its last separator, the containing type is located, and its nested
            // types are compared instead.
            int lastSeparatorIndex = typePath.LastIndexOf(StringResolver.GetString(-997478917), StringComparison.Ordinal);
            // A path with no separator cannot name a nested type, so the search moves to the next
            // assembly.
            if (lastSeparatorIndex < 0)
            {
                continue;
            }
            string containingTypePath = typePath.Substring(0, lastSeparatorIndex);
            type = FindTypeByFullName(assembly, containingTypePath);
            if (type != null)
            {
                foreach (Type nestedType in GetNestedTypesRecursively(type))
                {
                    // Both sides swap '+' for '.' so the two spellings compare equal. The cache
                    // entry is stored under that normalized form.
                    if (nestedType.FullName.Replace('+', '.').Equals(typePath.Replace('+', '.')))
                    {
                        GetEngine().GetTypeCache().Add(typePath.Replace('+', '.'), nestedType);
                        return ReflectedType.Create(GetEngine(), nestedType);
                    }
                }
            }
        }

        // The null entry marks the path as known-missing for later lookups. The returned
        // UnresolvedType still allows further member access on the path.
        GetEngine().GetTypeCache().Add(typePath, null);
        return new UnresolvedType(GetEngine(), typePath);
    }

    /// <summary>
    /// This is a linear scan over every type in the assembly, comparing full names with '+'
    /// normalized to '.'. It returns null when nothing matches.
    /// </summary>
    private static Type FindTypeByFullName(Assembly assembly, string fullName)
    {
        Type[] types = assembly.GetTypes();
        string normalizedName = fullName.Replace('+', '.');
        foreach (Type type in types)
        {
            if (type.FullName.Replace('+', '.') == normalizedName)
            {
                return type;
            }
        }
        return null;
    }

    /// <summary>
    /// Collects all public nested types at every depth, parents before their children, into one
    /// list.
    /// </summary>
    private static IEnumerable<Type> GetNestedTypesRecursively(Type type)
    {
        List<Type> nestedTypes = new List<Type>();
        CollectNestedTypes(nestedTypes, type);
        return nestedTypes;
    }

    private static void CollectNestedTypes(IList<Type> nestedTypes, Type type)
    {
        foreach (Type nestedType in type.GetNestedTypes(BindingFlags.Public))
        {
            nestedTypes.Add(nestedType);
            CollectNestedTypes(nestedTypes, nestedType);
        }
    }

    /// <summary>
    /// An unresolved path has no properties, so every lookup gets the Undefined binding.
    /// </summary>
    public override BindingBase GetProperty(string propertyName)
    {
        return BindingBase.Undefined;
    }

    public override string ToString()
    {
        return string.Format(StringResolver.GetString(-997458388), path);
    }
}

public sealed class TradeGraphWalker
{
    /// <summary>
    /// Shared by every call on this walker, so a trade seen in one walk is skipped in all later
    /// walks on the same instance.
    /// </summary>
    private readonly HashSet<TradeKey> processedTrades;

    public TradeGraphWalker()
    {
        processedTrades = new HashSet<TradeKey>();
    }

    /// <summary>
    /// HashSet.Add returns false for a key that is already present. A trade registered here is
    /// skipped, not processed, by later VisitTrade calls.
    /// </summary>
    public bool TryRegister(TradeBase TradeBase)
    {
        return processedTrades.Add(TradeBase.TradeKey);
    }

    /// <summary>
    /// Depth-first: the action runs on a trade before its close quantities are followed. Checking
    /// and adding the key before recursing stops cycles between open and close trades from looping.
    /// Recursion depth grows with the length of a chain.
    /// </summary>
    public void VisitTrade(TradeBase TradeBase,Action<TradeBase> ProcessingAction)
    {
        if (processedTrades.Contains(TradeBase.TradeKey) == false)
        {
            processedTrades.Add(TradeBase.TradeKey);

            ProcessingAction(TradeBase);
            
            VisitCloseQuantities(TradeBase.CloseTradeQuantities,ProcessingAction);
        }
    }

    /// <summary>
    /// Both sides of each close quantity are visited, so the walk reaches trades in either
    /// direction of an open/close link.
    /// </summary>
    public void VisitCloseQuantities(IEnumerable<CloseTradeQuantity> CloseTradeQuantities, Action<TradeBase> ProcessingAction)
    {
        foreach (CloseTradeQuantity CloseTradeQuantity in CloseTradeQuantities)
        {
            VisitTrade(CloseTradeQuantity.OpenTradeBase,ProcessingAction);
            VisitTrade(CloseTradeQuantity.CloseTradeBase, ProcessingAction);
        }
    }
}

/// <summary>
/// Dictionary with two keys
/// </summary>
/// <typeparam name="T0">The type of the first Key</typeparam>
/// <typeparam name="T1">The type of the second Key</typeparam>
/// <typeparam name="T2">The type of the Value</typeparam>
public sealed class BiDictionary2<T0, T1, T2> : IEnumerable<KeyValuePair<T0, T2>>
{
    /// <summary>
    /// Primary store: key to value. Count, GetKeys and enumeration all use this dictionary.
    /// </summary>
    private readonly Dictionary<T0, T2> myBasicDicionary = new Dictionary<T0, T2>();
    /// <summary>
    /// Alias to key. Together with myMapping (key to alias), it keeps at most one alias per key and
    /// one key per alias.
    /// </summary>
    private readonly Dictionary<T1, T0> myAdditionalDicionary = new Dictionary<T1, T0>();
    private readonly Dictionary<T0, T1> myMapping = new Dictionary<T0, T1>();
    private readonly IEqualityComparer<T1> myAdditionalDicionaryComparer = EqualityComparer<T1>.Default;
    private readonly ReadWriteLockManager aReaderWriterLock = new ReadWriteLockManager();


    /// <summary>
    /// Reads by alias throw KeyNotFoundException when the alias is unknown or its key has no value.
    /// Writes by alias need an existing alias but overwrite or add the value for its key.
    /// </summary>
    public T2 this[T1 aIndex]
    {
        get
        {
            T2 foundValue;
            if (TryGetByAlias(aIndex, out foundValue))
            {
                return foundValue;
            }

            throw new KeyNotFoundException("Index with unknown key : " + aIndex);
        }
        set
        {
            using (aReaderWriterLock.EnterWriteScope())
            {
                RawOperations_SetValue(aIndex, value);
            }
        }
    }

    /// <summary>
    /// Setting by key adds the entry when it is absent, unlike AddValue, which throws on a key that
    /// already exists.
    /// </summary>
    public T2 this[T0 aIndex]
    {
        get
        {
            T2 foundValue;
            if (TryGetByKey(aIndex, out foundValue))
            {
                return foundValue;
            }

            throw new KeyNotFoundException("Index with unknown key : " + aIndex);
        }
        set
        {
            using (aReaderWriterLock.EnterWriteScope())
            {
                RawOperations_SetValue(aIndex, value);
            }
        }
    }

    /// <summary>
    /// The key does not have to hold a value yet; until it does, TryGetByAlias returns false for
    /// this alias.
    /// </summary>
    public void Link(T1 aKey1, T0 aKey2)
    {
        using (aReaderWriterLock.EnterWriteScope())
        {
            RawOperations_Add_or_Update_Key(aKey1, aKey2);
        }
    }

    /// <summary>
    /// Keeps both link maps one-to-one. For example, Link("x",1) followed by Link("x",2) drops 1's
    /// reverse link and gives x→2 and 2→x, leaving key 1 with no alias. A further Link("y",2)
    /// removes alias x and gives y→2 and 2→y.
    /// </summary>
    private void RawOperations_Add_or_Update_Key(T1 aKey1, T0 aKey2)
    {
        T0 previousKey2;
        if (myAdditionalDicionary.TryGetValue(aKey1, out previousKey2) && !EqualityComparer<T0>.Default.Equals(previousKey2, aKey2))
        {
            myMapping.Remove(previousKey2);
        }

        T1 findingCurrentKey1;
        bool isKey2Mapped = myMapping.TryGetValue(aKey2, out findingCurrentKey1);

        // When the key is already linked to this same alias, nothing changes.
        if (isKey2Mapped == true)
        {
            if (myAdditionalDicionaryComparer.Equals(findingCurrentKey1, aKey1) == false)
            {
                myAdditionalDicionary.Remove(findingCurrentKey1);
                myAdditionalDicionary[aKey1] = aKey2;
                myMapping[aKey2] = aKey1;
            }
        }

        if (isKey2Mapped == false)
        {
            myAdditionalDicionary[aKey1] = aKey2;
            myMapping[aKey2] = aKey1;
        }
    }

    /// <summary>
    /// Both lookups happen under a single read scope, so the alias and its value are read from one
    /// consistent state.
    /// </summary>
    public bool TryGetByAlias(T1 aIndex, out T2 aValue)
    {
        using (aReaderWriterLock.EnterReadScope())
        {
            T0 findingKey1;
            if (myAdditionalDicionary.TryGetValue(aIndex, out findingKey1) == true)
            {
                return myBasicDicionary.TryGetValue(findingKey1, out aValue);
            }
        }
        aValue = default(T2);
        return false;
    }

    public bool TryGetByKey(T0 aIndex, out T2 aValue)
    {
        using (aReaderWriterLock.EnterReadScope())
        {
            return myBasicDicionary.TryGetValue(aIndex, out aValue);
        }
    }

    public bool ContainsAlias(T1 aIndex)
    {
        T2 aValue;
        return this.TryGetByAlias(aIndex, out aValue);
    }

    public bool ContainsKey(T0 aIndex)
    {
        T2 aValue;
        return this.TryGetByKey(aIndex, out aValue);
    }

    public void RemoveByKey(T0 aKey2)
    {
        using (aReaderWriterLock.EnterWriteScope())
        {
            RawOperations_Remove(aKey2);
        }
    }

    public void RemoveByAlias(T1 aKey1)
    {
        using (aReaderWriterLock.EnterWriteScope())
        {
            T0 findedKey2;
            if (myAdditionalDicionary.TryGetValue(aKey1, out findedKey2) == true)
            {
                RawOperations_Remove(findedKey2);
            }

        }
    }

    /// <summary>
    /// The entries are copied with ToList before looping. The visitor's delete and update
    /// callbacks, which enter the write scope, can then change the primary dictionary without
    /// breaking the iteration.
    /// </summary>
    public void ForEachEntry(EntryVisitor aAddOrUpdateKeyQuery)
    {
        using (aReaderWriterLock.EnterUpgradeableScope())
        {
            foreach (var iKeyValuePair in myBasicDicionary.ToList())
            {
                aAddOrUpdateKeyQuery(iKeyValuePair.Key, iKeyValuePair.Value, this.RemoveByKey, this.SetValue);
            }
        }
    }

    public void SetValue(T0 aKey2, T2 aExtraValue)
    {
        using (aReaderWriterLock.EnterWriteScope())
        {
            RawOperations_SetValue(aKey2, aExtraValue);
        }
    }

    /// <summary>
    /// Dictionary.Add throws ArgumentException when the key already exists; use SetValue or an
    /// indexer to overwrite.
    /// </summary>
    public void AddValue(T0 aKey2, T2 aExtraValue)
    {
        using (aReaderWriterLock.EnterWriteScope())
        {
            RawOperations_Add_or_Update_Element(aKey2, aExtraValue);
        }
    }

    public void GetOrUpdate(T0 aKey2, Func<T2> aExtraValueFactory, Func<T2, T2> aExtraValueUpdate)
    {
        using (aReaderWriterLock.EnterWriteScope())
        {
            RawOperations_Update_Or_Add_Element(aKey2, aExtraValueFactory, aExtraValueUpdate);
        }
    }

    /// <summary>
    /// The value is added first. If the key already exists, Add throws and the alias is never
    /// linked.
    /// </summary>
    public void AddPair(T0 aKey2, T1 aNewKey1, T2 aExtraValue)
    {
        using (aReaderWriterLock.EnterWriteScope())
        {
            RawOperations_Add_or_Update_Element(aKey2, aExtraValue);
            RawOperations_Add_or_Update_Key(aNewKey1, aKey2);
        }
    }

    /// <summary>
    /// Creates a value through the factory or replaces the existing one with the update function's
    /// result. Either way, it then links the alias.
    /// </summary>
    public void GetOrUpdatePair(T0 aKey2, T1 aNewKey1, Func<T2> aExtraValueFactory, Func<T2,T2> aExtraValueUpdate)
    {
        using (aReaderWriterLock.EnterWriteScope())
        {
            RawOperations_Update_Or_Add_Element(aKey2, aExtraValueFactory, aExtraValueUpdate);
            RawOperations_Add_or_Update_Key(aNewKey1, aKey2);
        }
    }

    public void GetOrAddPair(T0 aKey2, T1 aNewKey1, Func<T2> aExtraValueFactory, EntryVisitor aAddOrUpdateQuery)
    {
        using (aReaderWriterLock.EnterWriteScope())
        {
            RawOperations_Update_Or_Add_Element(aKey2, aExtraValueFactory, aAddOrUpdateQuery);
            RawOperations_Add_or_Update_Key(aNewKey1, aKey2);
        }
    }

    public void GetOrAdd(T0 aKey2, Func<T2> aExtraValueFactory, EntryVisitor aAddOrUpdateQuery)
    {
        using (aReaderWriterLock.EnterWriteScope())
        {
            RawOperations_Update_Or_Add_Element(aKey2, aExtraValueFactory, aAddOrUpdateQuery);
        }
    }

    /// <summary>
    /// An existing value is not replaced directly: it goes to the visitor along with RemoveByKey
    /// and SetValue, so the visitor decides whether to keep, change or delete the entry. The
    /// factory runs only for a missing key.
    /// </summary>
    private void RawOperations_Update_Or_Add_Element(T0 aKey2, Func<T2> aExtraValueFactory, EntryVisitor aAddOrUpdateQuery)
    {
        T2 aExistingValue;
        if (myBasicDicionary.TryGetValue(aKey2, out aExistingValue) == true)
        {
            aAddOrUpdateQuery(aKey2, aExistingValue, this.RemoveByKey, this.SetValue);
        }
        else
        {
            aExistingValue = aExtraValueFactory();
            RawOperations_Add_or_Update_Element(aKey2, aExistingValue);
        }
    }

    private void RawOperations_Update_Or_Add_Element(T0 aKey2, Func<T2> aExtraValueFactory, Func<T2, T2> aExtraValueUpdate)
    {
        T2 aExistingValue;
        if (myBasicDicionary.TryGetValue(aKey2, out aExistingValue) == true)
        {
            RawOperations_SetValue(aKey2, aExtraValueUpdate(aExistingValue));
        }
        else
        {
            aExistingValue = aExtraValueFactory();
            RawOperations_Add_or_Update_Element(aKey2, aExistingValue);
        }
    }

    private void RawOperations_Add_or_Update_Element(T0 aKey2, T2 aExtraValue)
    {
        myBasicDicionary.Add(aKey2, aExtraValue);
    }

    private void RawOperations_SetValue(T0 aKey2, T2 aExtraValue)
    {
        myBasicDicionary[aKey2] = aExtraValue;
    }

    private void RawOperations_SetValue(T1 aKey1, T2 aExtraValue)
    {
        T0 findingSearchedIndex;
        if (myAdditionalDicionary.TryGetValue(aKey1, out findingSearchedIndex) == true)
        {
            RawOperations_SetValue(findingSearchedIndex, aExtraValue);
        }
        else
        {
            throw new KeyNotFoundException("Searching for unknow key" + aKey1);
        }
    }

    /// <summary>
    /// The alias links are cleared before the value, so no alias is left pointing at a removed key.
    /// A key without an alias just loses its value.
    /// </summary>
    private void RawOperations_Remove(T0 aKey2)
    {
        T1 currentKey1;
        if (myMapping.TryGetValue(aKey2, out currentKey1) == true)
        {
            myAdditionalDicionary.Remove(currentKey1);
            myMapping.Remove(aKey2);
        }

        myBasicDicionary.Remove(aKey2);
    }

    /// <summary>
    /// Returns a copy taken under the read lock, so callers can iterate it while the dictionary
    /// changes.
    /// </summary>
    public T0[] GetKeys()
    {
        T0[] result;
        using (aReaderWriterLock.EnterReadScope())
        {
            result = new T0[myBasicDicionary.Count];
            myBasicDicionary.Keys.CopyTo(result, 0);
            return result;
        }
    }

    public T1[] GetAliases()
    {
        T1[] result;
        using (aReaderWriterLock.EnterReadScope())
        {
            result = new T1[myAdditionalDicionary.Count];
            myAdditionalDicionary.Keys.CopyTo(result, 0);
            return result;
        }
    }

    public void Clear()
    {
        using (aReaderWriterLock.EnterWriteScope())
        {
            myBasicDicionary.Clear();
            myAdditionalDicionary.Clear();
            myMapping.Clear();
        }
    }

    public int Count
    {
        get
        {
            using (aReaderWriterLock.EnterReadScope())
            {
                return myBasicDicionary.Count;
            }
        }
    }


    /// <summary>
    /// Visitors get the key, its current value, a delete action and a set action. All of these go
    /// back through this dictionary's public, locking methods.
    /// </summary>
    public delegate void EntryVisitor(T0 aKey2, T2 aExtraValue, Action<T0> deleteKey2, Action<T0, T2> updateKey2);

    public IEnumerator<KeyValuePair<T0, T2>> GetEnumerator()
    {
        // The read scope is not disposed here. It is handed to DisposingEnumerator together with
        // the dictionary's enumerator.
        var aReadLockerCookie = aReaderWriterLock.EnterReadScope();

        return new DisposingEnumerator<KeyValuePair<T0, T2>>(myBasicDicionary.GetEnumerator(), aReadLockerCookie);
    }

    System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
    {
        return GetEnumerator();
    }
}
