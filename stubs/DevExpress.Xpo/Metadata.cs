// Stand-in for DevExpress XPO's metadata (DevExpress.Xpo.Metadata, .Metadata.Helpers), written
// from the program's calls: classes and members of persistent types read by reflection.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using DevExpress.Data.Filtering;
using DevExpress.Data.Filtering.Helpers;

namespace DevExpress.Xpo.Metadata
{
    /// <summary>The persistent classes known to a data layer, and the custom criteria functions.</summary>
    public class XPDictionary
    {
        private static readonly Dictionary<Type, XPClassInfo> classes = new Dictionary<Type, XPClassInfo>();
        private readonly List<XPClassInfo> collected = new List<XPClassInfo>();

        /// <summary>The dictionary sessions use when their data layer brings none.</summary>
        internal static readonly XPDictionary Default = new ReflectionDictionary();

        public ICollection Classes => collected;

        public ICollection<ICustomFunctionOperator> CustomFunctionOperators => CriteriaOperator.GetCustomFunctions();

        public XPClassInfo GetClassInfo(Type type) => Get(type);

        public void CollectClassInfos(params Assembly[] assemblies)
        {
            foreach (var assembly in assemblies) {
                Type[] types;
                try { types = assembly.GetTypes(); } catch (ReflectionTypeLoadException e) { types = e.Types.Where(t => t != null).ToArray(); }
                foreach (var type in types) {
                    if (type.IsClass && typeof(PersistentBase).IsAssignableFrom(type) && !type.IsGenericTypeDefinition) {
                        var info = Get(type);
                        if (!collected.Contains(info)) collected.Add(info);
                    }
                }
            }
        }

        /// <summary>Class metadata is shared process-wide: attributes added to it (table names) hold for every dictionary.</summary>
        internal static XPClassInfo Get(Type type)
        {
            lock (classes) {
                XPClassInfo info;
                if (!classes.TryGetValue(type, out info)) {
                    info = new XPClassInfo(type);
                    classes[type] = info;
                }
                return info;
            }
        }
    }

    public class ReflectionDictionary : XPDictionary { }

    /// <summary>Metadata of one persistent class.</summary>
    public class XPClassInfo
    {
        private readonly List<Attribute> addedAttributes = new List<Attribute>();
        private List<XPMemberInfo> members;
        private List<XPMemberInfo> persistentProperties;
        private List<XPMemberInfo> collectionProperties;
        private Dictionary<string, XPMemberInfo> byName;

        internal XPClassInfo(Type type) { ClassType = type; }

        public Type ClassType { get; }

        public string FullName => ClassType.FullName;

        public string TableName
        {
            get {
                var persistent = (PersistentAttribute)FindAttribute(typeof(PersistentAttribute), false);
                return persistent?.MapTo ?? ClassType.Name;
            }
        }

        /// <summary>A class marked NonPersistent itself (not only a base of it) has no table.</summary>
        public bool IsPersistent => typeof(PersistentBase).IsAssignableFrom(ClassType) && !ClassType.IsDefined(typeof(NonPersistentAttribute), false);

        public bool HasAttribute(Type attributeType) => FindAttribute(attributeType, true) != null;

        private Attribute FindAttribute(Type attributeType, bool inherit)
        {
            lock (addedAttributes) {
                var added = addedAttributes.FirstOrDefault(attributeType.IsInstanceOfType);
                if (added != null) return added;
            }
            return (Attribute)ClassType.GetCustomAttributes(attributeType, inherit).FirstOrDefault();
        }

        public void AddAttribute(Attribute attribute)
        {
            lock (addedAttributes) addedAttributes.Add(attribute);
        }

        public ICollection<XPMemberInfo> Members => GetMembers();

        public ICollection<XPMemberInfo> PersistentProperties
        {
            get {
                GetMembers();
                return persistentProperties;
            }
        }

        public ICollection<XPMemberInfo> CollectionProperties
        {
            get {
                GetMembers();
                return collectionProperties;
            }
        }

        public XPMemberInfo KeyProperty => GetMembers().FirstOrDefault(m => m.IsKey);

        public XPMemberInfo GetMember(string memberName)
        {
            GetMembers();
            XPMemberInfo member;
            return byName.TryGetValue(memberName, out member) ? member : null;
        }

        /// <summary>True when deleted objects of this class stay stored until purged.</summary>
        internal bool IsDeferredDeletion
        {
            get {
                var attribute = (DeferredDeletionAttribute)FindAttribute(typeof(DeferredDeletionAttribute), true);
                return attribute != null && attribute.Enabled;
            }
        }

        public object CreateNewObject(Session session)
        {
            return Activator.CreateInstance(ClassType, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance, null, new object[] { session }, null);
        }

        public EvaluatorContextDescriptor GetEvaluatorContextDescriptor() => new EvaluatorContextDescriptor(ClassType);

        private List<XPMemberInfo> GetMembers()
        {
            if (members != null) return members;
            lock (this) {
                if (members != null) return members;
                var list = new List<XPMemberInfo>();
                var names = new Dictionary<string, XPMemberInfo>();
                for (var type = ClassType; type != null && type != typeof(PersistentBase); type = type.BaseType) {
                    foreach (var property in type.GetProperties(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly)) {
                        if (property.GetIndexParameters().Length > 0 || names.ContainsKey(property.Name)) continue;
                        var getter = property.GetGetMethod(true);
                        if (getter == null || (!getter.IsPublic && !property.IsDefined(typeof(PersistentAttribute), true))) continue;
                        var member = new XPMemberInfo(this, property);
                        names[property.Name] = member;
                        list.Add(member);
                    }
                }
                byName = names;
                persistentProperties = list.Where(m => m.IsPersistent).ToList();
                collectionProperties = list.Where(m => m.IsAssociationList).ToList();
                members = list;
                return members;
            }
        }

        public override string ToString() => FullName;
    }

    /// <summary>Metadata of one member (property) of a persistent class.</summary>
    public class XPMemberInfo
    {
        private readonly PropertyInfo property;
        private XPMemberInfo associatedMember;
        private bool associatedResolved;

        internal XPMemberInfo(XPClassInfo owner, PropertyInfo property)
        {
            Owner = owner;
            this.property = property;
            var type = property.PropertyType;
            bool nonPersistent = property.IsDefined(typeof(NonPersistentAttribute), true) || property.IsDefined(typeof(PersistentAliasAttribute), true);
            bool writable = property.GetSetMethod(true) != null && (property.GetSetMethod(true).IsPublic || property.IsDefined(typeof(PersistentAttribute), true));
            ElementType = GetElementType(type);
            IsManyToManyAlias = property.IsDefined(typeof(ManyToManyAliasAttribute), true);
            IsAssociationList = ElementType != null && property.IsDefined(typeof(AssociationAttribute), true) && !IsManyToManyAlias;
            IsPersistent = !nonPersistent && writable && ElementType == null;
            IsKey = property.IsDefined(typeof(KeyAttribute), true);
            IsAutoGenerate = IsKey && ((KeyAttribute)property.GetCustomAttributes(typeof(KeyAttribute), true)[0]).AutoGenerate;
            if (IsPersistent && typeof(PersistentBase).IsAssignableFrom(type)) ReferenceType = XPDictionary.Get(type);
        }

        private static Type GetElementType(Type type)
        {
            if (type == typeof(string) || !typeof(IEnumerable).IsAssignableFrom(type)) return null;
            var enumerable = type.IsGenericType && type.GetGenericTypeDefinition() == typeof(IEnumerable<>)
                ? type
                : type.GetInterfaces().FirstOrDefault(i => i.IsGenericType && i.GetGenericTypeDefinition() == typeof(IEnumerable<>));
            var element = enumerable?.GetGenericArguments()[0];
            return element != null && typeof(PersistentBase).IsAssignableFrom(element) ? element : null;
        }

        public XPClassInfo Owner { get; }

        public string Name => property.Name;

        public Type MemberType => property.PropertyType;

        public bool IsPersistent { get; }

        public bool IsKey { get; }

        public bool IsAutoGenerate { get; }

        public bool IsAssociationList { get; }

        internal bool IsManyToManyAlias { get; }

        /// <summary>The persistent class a reference member points to; null for other members.</summary>
        public XPClassInfo ReferenceType { get; }

        internal Type ElementType { get; }

        public bool IsAggregated => property.IsDefined(typeof(AggregatedAttribute), true);

        internal string AssociationName =>
            ((AssociationAttribute)property.GetCustomAttributes(typeof(AssociationAttribute), true).FirstOrDefault())?.Name;

        /// <summary>
        /// The other end of a one-to-many association: the collection of the referenced class for a
        /// reference member, the reference of the element class for a collection member.
        /// </summary>
        public XPMemberInfo GetAssociatedMember()
        {
            if (associatedResolved) return associatedMember;
            var name = AssociationName;
            if (name != null) {
                if (IsAssociationList) {
                    associatedMember = XPDictionary.Get(ElementType).Members.FirstOrDefault(m =>
                        m.ReferenceType != null && m.AssociationName == name && m.MemberType.IsAssignableFrom(Owner.ClassType));
                } else if (ReferenceType != null) {
                    associatedMember = ReferenceType.Members.FirstOrDefault(m =>
                        m.IsAssociationList && m.AssociationName == name && m.ElementType.IsAssignableFrom(Owner.ClassType));
                }
            }
            associatedResolved = true;
            return associatedMember;
        }

        /// <summary>The collection of the association on the given class, for a reference member whose referenced object may be of a subclass.</summary>
        internal XPMemberInfo GetAssociatedCollection(XPClassInfo referencedClass)
        {
            var name = AssociationName;
            if (name == null || ReferenceType == null) return null;
            if (referencedClass == ReferenceType) return GetAssociatedMember();
            return referencedClass.CollectionProperties.FirstOrDefault(m => m.AssociationName == name && m.ElementType.IsAssignableFrom(Owner.ClassType))
                ?? GetAssociatedMember();
        }

        private ValueConverter converter;
        private bool converterResolved;

        /// <summary>The converter named by the member's ValueConverter attribute, if any.</summary>
        internal ValueConverter Converter
        {
            get {
                if (!converterResolved) {
                    var attribute = (ValueConverterAttribute)GetAttributeInfo(typeof(ValueConverterAttribute));
                    if (attribute != null) converter = (ValueConverter)Activator.CreateInstance(attribute.ConverterType);
                    converterResolved = true;
                }
                return converter;
            }
        }

        public bool HasAttribute(Type attributeType) => property.IsDefined(attributeType, true);

        private readonly Dictionary<Type, Attribute> attributes = new Dictionary<Type, Attribute>();

        public Attribute GetAttributeInfo(Type attributeType)
        {
            lock (attributes) {
                Attribute attribute;
                if (!attributes.TryGetValue(attributeType, out attribute)) {
                    attribute = (Attribute)property.GetCustomAttributes(attributeType, true).FirstOrDefault();
                    attributes[attributeType] = attribute;
                }
                return attribute;
            }
        }

        public object GetValue(object theObject) => property.GetValue(theObject, null);

        public void SetValue(object theObject, object newValue)
        {
            var setter = property.GetSetMethod(true);
            if (setter == null) throw new InvalidOperationException(Owner.ClassType.Name + "." + Name + " can't be set.");
            setter.Invoke(theObject, new[] { newValue });
        }

        /// <summary>True when the member was changed since the object was loaded or last committed.</summary>
        public bool GetModified(object theObject) => ((PersistentBase)theObject).IsMemberModified(Name);

        /// <summary>The value the member had before its first change since loading or the last commit.</summary>
        public object GetOldValue(object theObject) => ((PersistentBase)theObject).GetOldMemberValue(this);

        public override string ToString() => Owner.ClassType.Name + "." + Name;
    }

    /// <summary>Converts a member's value to and from the type it is stored as.</summary>
    public abstract class ValueConverter
    {
        public abstract Type StorageType { get; }
        public abstract object ConvertToStorageType(object value);
        public abstract object ConvertFromStorageType(object value);
    }

    /// <summary>Stores local date and time values as UTC.</summary>
    public class UtcDateTimeConverter : ValueConverter
    {
        public override Type StorageType => typeof(DateTime);

        public override object ConvertToStorageType(object value) => value is DateTime d ? (object)d.ToUniversalTime() : value;

        public override object ConvertFromStorageType(object value) =>
            value is DateTime d ? (object)DateTime.SpecifyKind(d, DateTimeKind.Utc).ToLocalTime() : value;
    }
}

namespace DevExpress.Xpo.Metadata.Helpers
{
    /// <summary>A member the data layer keeps for itself (not a property of the class).</summary>
    public abstract class ServiceField : DevExpress.Xpo.Metadata.XPMemberInfo
    {
        private ServiceField() : base(null, null) { }
    }
}
