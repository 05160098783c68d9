/*
 * Follows property paths given as lambda expressions from a source object and turns any change
 * along them into named notifications. ParsePath turns the expression into a chain of steps.
 * AddPath builds a tree of PropertyLink and EnumerablePropertyLink nodes from that chain, and
 * AttachProperty and AttachEnumerable resolve the current values and register them in
 * PropertyNodes and EnumerablePropertyNodes with retain counts. When an object or collection
 * raises a change event, the affected links are detached and re-attached against the new values.
 * Callbacks only queue names through AddPendingName, and DeliverPendingNames then hands each name
 * once to the action given to the constructor. Each collection item gets its own clones of the
 * collection link's children, so nested properties are followed per element.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;

namespace PortfolioManager.Util.PropertyChangedLinker
{
	/// <summary>
	/// One instance owns the node registries, the getter cache and the pending-name sets, and every
	/// watch registered through it shares them. An object reached by two paths therefore gets one
	/// node whose retain count is raised twice, not two nodes.
	/// </summary>
	public sealed class PropertyChangedLinks
	{
		/// <summary>
		/// EnumerableProperty marks a property whose items should be followed. ParsePath assigns it
		/// only to a property that directly precedes the collection method call and whose type
		/// implements IEnumerable.
		/// </summary>
		private enum PathStepKind
		{
			Property = 0,
			EnumerableProperty = 1
		}
		/// <summary>
		/// A singly linked step list whose head is the property nearest the lambda parameter. For x
		/// =&gt; x.A.B, the list is A then B, because ParsePath meets B first and prepends A before
		/// it.
		/// </summary>
		private sealed class PropertyPathStep
		{
			private readonly Type declaringType;
			private readonly string propertyName;
			private readonly PathStepKind kind;
			/// <summary>
			/// This is mutable only because ParsePath links each step to the one it built earlier.
			/// </summary>
			private PropertyPathStep next;
			public PropertyPathStep(Type declaringType, string propertyName, PathStepKind kind)
			{
				this.declaringType = declaringType;
				this.propertyName = propertyName;
				this.kind = kind;
			}
			public Type DeclaringType()
			{
				return this.declaringType;
			}
			public string PropertyName()
			{
				return this.propertyName;
			}
			public PathStepKind Kind()
			{
				return this.kind;
			}
			public PropertyPathStep Next()
			{
				return this.next;
			}
			public void SetNext(PropertyPathStep next)
			{
				this.next = next;
			}
		}

		/// <summary>
		/// A single handler shared by every collection registration. OnCollectionChanged finds the
		/// affected links by looking up the sender in EnumerablePropertyNodes.
		/// </summary>
		private readonly WeakEventHandler<NotifyCollectionChangedEventArgs> CollectionChangedDelegate;
		/// <summary>
		/// A single handler shared by every object registration. The lambda built in the
		/// constructor finds the sender's node and processes the entry of the changed property.
		/// </summary>
		private readonly WeakEventHandler<PropertyChangedEventArgs> PropertyChangedDelegate;
		/// <summary>
		/// Accessor cache keyed by declaring type and property name. Every link and every clone for
		/// the same property shares one getter, created once through ReflectionHelper.CreateGetter.
		/// </summary>
		private readonly Dictionary<Tuple<Type, string>, Func<object, object>> PropertyGetters;
		/// <summary>
		/// Node per observed object. It holds the retain count read through GetValue, the callbacks
		/// for the whole object, and one entry per watched property name. The node is removed when
		/// its count would drop from 1.
		/// </summary>
		private readonly Dictionary<IReferenceHolder<object>, PropertyNode> PropertyNodes;
		/// <summary>
		/// Node per observed collection. It holds a retain count and the links that read this
		/// collection, so a collection event can reach each of them.
		/// </summary>
		private readonly Dictionary<IReferenceHolder<IEnumerable>, EnumerablePropertyNode> EnumerablePropertyNodes;
		/// <summary>
		/// The caller's action. Only the two delivery methods invoke it, and always with queued
		/// names.
		/// </summary>
		private readonly Action<string> RaisePropertyChanged;
		/// <summary>
		/// Passed to every callback's Notify in place of RaisePropertyChanged, so that names are
		/// collected and deduplicated until the triggering event has been fully handled.
		/// </summary>
		private readonly Action<string> QueuePropertyChanged;
		/// <summary>
		/// Indexed by currentLevel. Set 0 collects names from the outermost event, and deeper sets
		/// collect names from events raised while earlier names are being delivered.
		/// </summary>
		private readonly HashSet<string>[] pendingNames;
		/// <summary>
		/// The nesting depth of delivery. It is only changed inside DeliverPendingNames, which
		/// raises it and lowers it again.
		/// </summary>
		private int currentLevel;

		/// <summary>
		/// Together with PropertyNodeCount, this shows how many nodes are still retained. Both
		/// counts return to their earlier values once everything attached has been released.
		/// </summary>
		public int EnumerablePropertyNodeCount
		{
			get
			{
				return this.EnumerablePropertyNodes.Count;
			}
		}

		public int PropertyNodeCount
		{
			get
			{
				return this.PropertyNodes.Count;
			}
		}

		/// <summary>
		/// raisePropertyChanged receives every queued name, and it may raise further change events
		/// re-entrantly.
		/// </summary>
		public PropertyChangedLinks(Action<string> raisePropertyChanged)
		{
			this.CollectionChangedDelegate = new WeakEventHandler<NotifyCollectionChangedEventArgs>(new EventHandler<NotifyCollectionChangedEventArgs>(this.OnCollectionChanged));
			// Handles PropertyChanged from any retained object. Callbacks on the whole object
			// always run. A blank property name, meaning all properties changed, processes every
			// entry. Any other name processes only its own entry.
			this.PropertyChangedDelegate = new WeakEventHandler<PropertyChangedEventArgs>(new EventHandler<PropertyChangedEventArgs>(delegate(object sender, PropertyChangedEventArgs args)
			{
				// The lookup uses a freshly created holder, so it depends on holder equality
				// matching the key stored when the node was created. An object without a node
				// makes the handler throw.
				WeakItemReference<object> weak = new WeakItemReference<object>(sender);
				ObjectNodeRef nodeRef = new ObjectNodeRef((IReferenceHolder<object>)weak);
				PropertyNode node;
				if (!this.TryGetNode(nodeRef, out node))
				{
					throw new Exception(StringResolver.GetString(-997607353));
				}
				foreach (IStringCallback current in node.GetItems())
				{
					current.Notify(this.QueuePropertyChanged);
				}
				if (string.IsNullOrWhiteSpace(args.PropertyName))
				{
					foreach (KeyValuePair<string, PropertyEntry> current2 in node.GetEntries())
					{
						PropertyEntry value = current2.Value;
						foreach (IStringCallback current3 in value.GetCallbacks())
						{
							current3.Notify(this.QueuePropertyChanged);
						}
						// The property's value may now be a different object. The link is released
						// from the old value and resolved against the source again, and then the
						// whole sub-path is signalled, because every value below it may have
						// changed.
						foreach (PropertyLink current4 in value.GetPropertyLinks())
						{
							this.DetachProperty(current4);
							// The source is the object that raised the event, not the old value of
							// the property.
							this.AttachProperty<object>(nodeRef.GetReference(), current4);
							this.SignalChanged(current4);
						}
						foreach (EnumerablePropertyLink current5 in value.GetEnumerableLinks())
						{
							// The same re-attachment applies to collections. The old collection's
							// item entries are detached and the new collection's items are
							// attached.
							this.DetachEnumerable(current5);
							this.AttachEnumerable(weak, current5);
							this.SignalChanged(current5);
						}
					}
				}
				else
				{
					PropertyEntry value2;
					// A property that no path watches has no entry, so its change only reaches the
					// callbacks on the whole object.
					if (node.GetEntries().TryGetValue(args.PropertyName, out value2))
					{
						foreach (IStringCallback current6 in value2.GetCallbacks())
						{
							current6.Notify(this.QueuePropertyChanged);
						}
						foreach (PropertyLink current7 in value2.GetPropertyLinks())
						{
							this.DetachProperty(current7);
							this.AttachProperty<object>(nodeRef.GetReference(), current7);
							this.SignalChanged(current7);
						}
						foreach (EnumerablePropertyLink current8 in value2.GetEnumerableLinks())
						{
							this.DetachEnumerable(current8);
							this.AttachEnumerable(weak, current8);
							this.SignalChanged(current8);
						}
					}
				}
				// Delivery happens once, after every link has been re-attached, so callbacks see
				// the updated graph before any name is raised.
				this.DeliverPendingNames();
			}));
			this.PropertyGetters = new Dictionary<Tuple<Type, string>, Func<object, object>>();
			this.PropertyNodes = new Dictionary<IReferenceHolder<object>, PropertyNode>();
			this.EnumerablePropertyNodes = new Dictionary<IReferenceHolder<IEnumerable>, EnumerablePropertyNode>();
			this.currentLevel = 0;
			// There is one pending-name set per nesting level of change handling. The limit of ten
			// is enforced in AddPendingName.
			this.pendingNames = new HashSet<string>[10];
			for (int i = 0; i < 10; i++)
			{
				this.pendingNames[i] = new HashSet<string>();
			}
			// Every callback receives this queue in place of the raise action.
			this.QueuePropertyChanged = new Action<string>(this.AddPendingName);
			this.RaisePropertyChanged = raisePropertyChanged;
		}
		/// <summary>
		/// Instead of raising right away, a callback hands over its name here. The name is stored
		/// in the set for the current nesting level, and DeliverPendingNames delivers it once the change has
		/// been fully propagated. At most ten levels are supported, and going deeper throws.
		/// </summary>
		private void AddPendingName(string item)
		{
			if (this.currentLevel >= 10)
			{
				throw new Exception(StringResolver.GetString(-997606466));
			}
			// The set removes duplicates. If three links queue "Total" during one event, "Total"
			// is raised once.
			this.pendingNames[this.currentLevel].Add(item);
		}
		/// <summary>
		/// This runs after each change event has been handled. Raising the level first means that
		/// any events triggered by RaisePropertyChanged while the collected names are being delivered record
		/// into the next set, not into the one being drained. The level is restored afterwards.
		/// Level 0 is the outermost event.
		/// </summary>
		private void DeliverPendingNames()
		{
			// A post-increment. For the outermost event, level is 0 and currentLevel becomes 1
			// while the names in set 0 are delivered.
			int level = this.currentLevel++;
			if (level > 0)
			{
				this.DeliverNestedPendingNames(level);
			}
			else
			{
				this.DeliverOutermostPendingNames();
			}
			this.currentLevel--;
		}
		/// <summary>
		/// A name is raised only when no outer level still holds it, because the outer delivery
		/// will raise it anyway. Names held back remain in this level's set.
		/// </summary>
		private void DeliverNestedPendingNames(int level)
		{
			HashSet<string> hashSet = this.pendingNames[level];
			// ToList takes a snapshot, because the set is modified inside the loop.
			foreach (string item in hashSet.ToList<string>())
			{
				bool heldByOuterLevel = false;
				for (int i = 0; i < level; i++)
				{
					if (this.pendingNames[i].Contains(item))
					{
						heldByOuterLevel = true;
						break;
					}
				}
				if (!heldByOuterLevel)
				{
					hashSet.Remove(item);
					this.RaisePropertyChanged.Invoke(item);
				}
			}
		}
		/// <summary>
		/// The outermost level delivers everything it holds. Each name is removed before
		/// RaisePropertyChanged runs, so that nested events raised by the caller do not treat it as still
		/// pending.
		/// </summary>
		private void DeliverOutermostPendingNames()
		{
			HashSet<string> hashSet = this.pendingNames[0];
			// The snapshot lets names be removed from the set while it is being iterated.
			foreach (string s in hashSet.ToList<string>())
			{
				hashSet.Remove(s);
				this.RaisePropertyChanged.Invoke(s);
			}
		}
		/// <summary>
		/// The node found is cached on the reference through SetState, so repeated lookups with the
		/// same reference skip the dictionary. It returns false when the object has no node.
		/// </summary>
		private bool TryGetNode(ObjectNodeRef wo, out PropertyNode pcn)
		{
			if (wo.GetState() != null)
			{
				pcn = wo.GetState();
				return true;
			}
			if (this.PropertyNodes.TryGetValue(wo.GetReference(), out pcn))
			{
				wo.SetState(pcn);
				return true;
			}
			pcn = null;
			return false;
		}
		private bool TryGetNode(EnumerableNodeRef wo, out EnumerablePropertyNode enpcn)
		{
			if (wo.GetState() != null)
			{
				enpcn = wo.GetState();
				return true;
			}
			if (this.EnumerablePropertyNodes.TryGetValue(wo.GetReference(), out enpcn))
			{
				wo.SetState(enpcn);
				return true;
			}
			enpcn = null;
			return false;
		}
		/// <summary>
		/// A new node starts with a retain count of 0. Only RetainNode subscribes and raises the
		/// count, so creating a node alone does not subscribe anything.
		/// </summary>
		private EnumerablePropertyNode GetOrCreateNode(EnumerableNodeRef wo)
		{
			if (wo.GetState() != null)
			{
				return wo.GetState();
			}
			EnumerablePropertyNode enumerablePropertyNode;
			if (!this.EnumerablePropertyNodes.TryGetValue(wo.GetReference(), out enumerablePropertyNode))
			{
				enumerablePropertyNode = new EnumerablePropertyNode();
				this.EnumerablePropertyNodes.Add(wo.GetReference(), enumerablePropertyNode);
			}
			wo.SetState(enumerablePropertyNode);
			return enumerablePropertyNode;
		}
		private PropertyNode GetOrCreateNode(ObjectNodeRef wo)
		{
			if (wo.GetState() != null)
			{
				return wo.GetState();
			}
			PropertyNode propertyNode;
			if (!this.PropertyNodes.TryGetValue(wo.GetReference(), out propertyNode))
			{
				propertyNode = new PropertyNode();
				this.PropertyNodes.Add(wo.GetReference(), propertyNode);
			}
			wo.SetState(propertyNode);
			return propertyNode;
		}
		/// <summary>
		/// Entries are created lazily, one per property name, and hold the callbacks and links that
		/// react to that property.
		/// </summary>
		private static PropertyEntry GetOrCreateLinkCollection(PropertyNode node, string PropertyName)
		{
			PropertyEntry propertyEntry;
			if (!node.GetEntries().TryGetValue(PropertyName, out propertyEntry))
			{
				propertyEntry = new PropertyEntry();
				node.GetEntries().Add(PropertyName, propertyEntry);
			}
			return propertyEntry;
		}
		/// <summary>
		/// A callback on the whole object runs for every PropertyChanged raised by that object,
		/// whatever the property name.
		/// </summary>
		private void AddCallback(ObjectNodeRef node, IStringCallback callback)
		{
			this.GetOrCreateNode(node).GetItems().Add(callback);
		}
		/// <summary>
		/// A named callback runs only when that property changes, or when the name is blank.
		/// </summary>
		private void AddCallback(ObjectNodeRef node, string PropertyName, IStringCallback callback)
		{
			PropertyChangedLinks.GetOrCreateLinkCollection(this.GetOrCreateNode(node), PropertyName).GetCallbacks().Add(callback);
		}
		/// <summary>
		/// After this, a change of link.PropertyName on the object makes the handler re-attach the
		/// link against the new value.
		/// </summary>
		private void AddLink(ObjectNodeRef node, PropertyLink link)
		{
			PropertyChangedLinks.GetOrCreateLinkCollection(this.GetOrCreateNode(node), link.PropertyName).GetPropertyLinks().Add(link);
		}
		private void AddLink(ObjectNodeRef node, EnumerablePropertyLink link)
		{
			PropertyChangedLinks.GetOrCreateLinkCollection(this.GetOrCreateNode(node), link.PropertyName).GetEnumerableLinks().Add(link);
		}
		/// <summary>
		/// This lets OnCollectionChanged find every link that reads this collection, because one
		/// collection can be reached through several paths.
		/// </summary>
		private void AddLink(EnumerableNodeRef node, EnumerablePropertyLink link)
		{
			this.GetOrCreateNode(node).GetLinks().Add(link);
		}
		/// <summary>
		/// The callback is stored on the link so that later attaches install it on each new target.
		/// If the link already has a target, the callback is installed there at once.
		/// </summary>
		private void AddCallback(PropertyLink link, IStringCallback callback)
		{
			link.Callbacks.Add(callback);
			if (link.GetTarget() != null)
			{
				ObjectNodeRef linkedNode = new ObjectNodeRef(link.GetTarget());
				this.AddCallback(linkedNode, callback);
			}
		}
		/// <summary>
		/// For a collection link, the callback is installed on every item currently attached.
		/// </summary>
		private void AddCallback(EnumerablePropertyLink link, IStringCallback callback)
		{
			link.Callbacks.Add(callback);
			foreach (IReferenceHolder<object> current in link.GetEntries().Keys)
			{
				ObjectNodeRef linkedNode = new ObjectNodeRef(current);
				this.AddCallback(linkedNode, callback);
			}
		}
		/// <summary>
		/// Bindings map a property name to callbacks. They are installed as named callbacks on the
		/// target and reinstalled on each re-attach.
		/// </summary>
		private void AddBinding(PropertyLink link, string PropertyName, IStringCallback callback)
		{
			link.Bindings.Add(PropertyName, callback);
			if (link.GetTarget() != null)
			{
				ObjectNodeRef linkedNode = new ObjectNodeRef(link.GetTarget());
				this.AddCallback(linkedNode, PropertyName, callback);
			}
		}
		private void AddBinding(EnumerablePropertyLink link, string PropertyName, IStringCallback callback)
		{
			link.Bindings.Add(PropertyName, callback);
			foreach (IReferenceHolder<object> current in link.GetEntries().Keys)
			{
				ObjectNodeRef linkedNode = new ObjectNodeRef(current);
				this.AddCallback(linkedNode, PropertyName, callback);
			}
		}
		/// <summary>
		/// Each Remove method returns false when the node, entry or member is missing, and nothing
		/// changes. The callers shown here ignore the result.
		/// </summary>
		private bool RemoveLink(EnumerableNodeRef node, EnumerablePropertyLink link)
		{
			EnumerablePropertyNode enumerablePropertyNode;
			return this.TryGetNode(node, out enumerablePropertyNode) && enumerablePropertyNode.GetLinks().Remove(link);
		}
		private bool RemoveLink(ObjectNodeRef node, EnumerablePropertyLink link)
		{
			PropertyNode propertyNode;
			PropertyEntry propertyEntry;
			return this.TryGetNode(node, out propertyNode) && propertyNode.GetEntries().TryGetValue(link.PropertyName, out propertyEntry) && propertyEntry.GetEnumerableLinks().Remove(link);
		}
		private bool RemoveLink(ObjectNodeRef node, PropertyLink link)
		{
			PropertyNode propertyNode;
			PropertyEntry propertyEntry;
			return this.TryGetNode(node, out propertyNode) && propertyNode.GetEntries().TryGetValue(link.PropertyName, out propertyEntry) && propertyEntry.GetPropertyLinks().Remove(link);
		}
		private bool RemoveCallback(ObjectNodeRef node, string PropertyName, IStringCallback callback)
		{
			PropertyNode propertyNode;
			PropertyEntry propertyEntry;
			return this.TryGetNode(node, out propertyNode) && propertyNode.GetEntries().TryGetValue(PropertyName, out propertyEntry) && propertyEntry.GetCallbacks().Remove(callback);
		}
		private bool RemoveCallback(ObjectNodeRef node, IStringCallback callback)
		{
			PropertyNode propertyNode;
			return this.TryGetNode(node, out propertyNode) && propertyNode.GetItems().Remove(callback);
		}
		/// <summary>
		/// Example: the key (typeof(Order), "Lines") builds one getter, and every later link for
		/// that property reuses it.
		/// </summary>
		private Func<object, object> GetPropertyGetter(Type tWhere, string PropertyName)
		{
			Tuple<Type, string> key = new Tuple<Type, string>(tWhere, PropertyName);
			Func<object, object> func;
			if (!this.PropertyGetters.TryGetValue(key, out func))
			{
				func = ReflectionHelper.CreateGetter<object>(tWhere, PropertyName);
				this.PropertyGetters.Add(key, func);
			}
			return func;
		}
		/// <summary>
		/// This reads the link's property from the source and records a weak reference to the
		/// result as the link's target. The target is cleared when the source is gone, when the
		/// value is null, or when the value is not a PathLinkT. Callers test GetTarget()
		/// afterwards to decide whether anything was attached.
		/// </summary>
		private PathLinkT GetFromSource<ParentValueT, PathLinkT>(IReferenceHolder<ParentValueT> source, PropertyLinkBase<PathLinkT> link) where ParentValueT : class where PathLinkT : class
		{
			ParentValueT target;
			if (!source.TryGetItem(out target))
			{
				link.SetTarget(null);
				return default(PathLinkT);
			}
			// AttachProperty passes object as PathLinkT, so any non-null value becomes the target.
			// AttachEnumerable passes IEnumerable, so a value that is not a collection leaves the
			// link unattached.
			object obj = link.PropertyGetter.Invoke((object)target);
			if (obj != null && obj is PathLinkT)
			{
				PathLinkT pathLinkT = (PathLinkT)obj;
				link.SetTarget(new WeakHolder<PathLinkT>(pathLinkT));
				return pathLinkT;
			}
			link.SetTarget(null);
			return default(PathLinkT);
		}
		/// <summary>
		/// At the root only one enumerable link per property name is shared, and it is the one with
		/// no parent (Parent is null). Links with a parent belong to a nested path. The return
		/// value is true when an existing link was reused, which tells the caller that it is
		/// already attached.
		/// </summary>
		private bool TryGetOrCreateNextNode(ObjectNodeRef node, Type tWhere, string PropertyName, out EnumerablePropertyLink child)
		{
			PropertyEntry orCreateLinkCollection = PropertyChangedLinks.GetOrCreateLinkCollection(this.GetOrCreateNode(node), PropertyName);
			HashSet<EnumerablePropertyLink> enumerableLinks = orCreateLinkCollection.GetEnumerableLinks();
			child = enumerableLinks.Where((EnumerablePropertyLink w) => w.Parent == null).FirstOrDefault<EnumerablePropertyLink>();
			if (child != null)
			{
				return true;
			}
			child = new EnumerablePropertyLink(tWhere, PropertyName);
			child.PropertyGetter = this.GetPropertyGetter(tWhere, PropertyName);
			orCreateLinkCollection.GetEnumerableLinks().Add(child);
			return false;
		}
		/// <summary>
		/// Parent is set on the child whether it was reused or newly created.
		/// </summary>
		private bool TryGetOrCreateNextNode(PropertyLink node, Type tWhere, string PropertyName, out EnumerablePropertyLink child)
		{
			bool existed = this.TryGetOrCreateRelation(node, tWhere, PropertyName, out child);
			child.Parent = Either.Left<PropertyLink, EnumerablePropertyLink>(node);
			return existed;
		}
		private bool TryGetOrCreateNextNode(EnumerablePropertyLink node, Type tWhere, string PropertyName, out EnumerablePropertyLink child)
		{
			if (this.TryGetOrCreateRelation(node, tWhere, PropertyName, out child))
			{
				child.Parent = Either.Right<PropertyLink, EnumerablePropertyLink>(node);
				return true;
			}
			return false;
		}
		/// <summary>
		/// Child links under a link are keyed by property name, so two watches that share a prefix
		/// reuse one child. The result is true when the child was reused.
		/// </summary>
		private bool TryGetOrCreateRelation(IPropertyLink node, Type tWhere, string PropertyName, out EnumerablePropertyLink child)
		{
			if (node.EnumerableLinks.TryGetValue(PropertyName, out child))
			{
				return true;
			}
			child = new EnumerablePropertyLink(tWhere, PropertyName);
			child.PropertyGetter = this.GetPropertyGetter(tWhere, PropertyName);
			node.EnumerableLinks.Add(PropertyName, child);
			return false;
		}
		/// <summary>
		/// This is the PropertyLink version of the root lookup above. Only links with no parent are
		/// shared, because nested links also end up in object entries through AddLink.
		/// </summary>
		private bool TryGetOrCreateNextNode(ObjectNodeRef node, Type tWhere, string PropertyName, out PropertyLink child)
		{
			PropertyEntry orCreateLinkCollection = PropertyChangedLinks.GetOrCreateLinkCollection(this.GetOrCreateNode(node), PropertyName);
			HashSet<PropertyLink> propertyLinks = orCreateLinkCollection.GetPropertyLinks();
			child = propertyLinks.Where((PropertyLink w) => w.Parent == null).FirstOrDefault<PropertyLink>();
			if (child != null)
			{
				return true;
			}
			child = new PropertyLink(tWhere, PropertyName);
			child.PropertyGetter = this.GetPropertyGetter(tWhere, PropertyName);
			orCreateLinkCollection.GetPropertyLinks().Add(child);
			return false;
		}
		/// <summary>
		/// Parent is set only on a newly created child, and it keeps the child out of the root
		/// lookups, which pick only links whose Parent is null.
		/// </summary>
		private bool TryGetOrCreateNextNode(PropertyLink node, Type tWhere, string PropertyName, out PropertyLink child)
		{
			if (node.PropertyLinks.TryGetValue(PropertyName, out child))
			{
				return true;
			}
			child = new PropertyLink(tWhere, PropertyName);
			child.PropertyGetter = this.GetPropertyGetter(tWhere, PropertyName);
			child.Parent = Either.Left<PropertyLink, EnumerablePropertyLink>(node);
			node.PropertyLinks.Add(child.PropertyName, child);
			return false;
		}
		private bool TryGetOrCreateNextNode(EnumerablePropertyLink node, Type tWhere, string PropertyName, out PropertyLink child)
		{
			if (node.PropertyLinks.TryGetValue(PropertyName, out child))
			{
				return true;
			}
			child = new PropertyLink(tWhere, PropertyName);
			child.PropertyGetter = this.GetPropertyGetter(tWhere, PropertyName);
			child.Parent = Either.Right<PropertyLink, EnumerablePropertyLink>(node);
			node.PropertyLinks.Add(child.PropertyName, child);
			return false;
		}
		/// <summary>
		/// This undoes AttachItems for one item, in reverse order: callbacks, bindings, the cloned
		/// child links, and then the item's retain. It does not remove the entry from the link, so
		/// the callers do that.
		/// </summary>
		private void DetachEntry(EnumerablePropertyLink cache, ObjectNodeRef nodeRef, ItemEntry itemEntry)
		{
			using (List<IStringCallback>.Enumerator enumerator = cache.Callbacks.GetEnumerator())
			{
				while (enumerator.MoveNext())
				{
					this.RemoveCallback(nodeRef, enumerator.Current);
				}
			}
			foreach (KeyValuePair<string, IReadOnlyCollection<IStringCallback>> current in cache.Bindings)
			{
				foreach (IStringCallback current2 in current.Value)
				{
					this.RemoveCallback(nodeRef, current.Key, current2);
				}
			}
			// The clone is first unregistered from the item's entry, so that a later
			// PropertyChanged from the item does not re-attach it, and is then released from its
			// own target.
			foreach (KeyValuePair<string, PropertyLink> current3 in itemEntry.GetPropertyLinks())
			{
				this.RemoveLink(nodeRef, current3.Value);
				this.DetachProperty(current3.Value);
			}
			foreach (KeyValuePair<string, EnumerablePropertyLink> current4 in itemEntry.GetEnumerableLinks())
			{
				this.RemoveLink(nodeRef, current4.Value);
				this.DetachEnumerable(current4.Value);
			}
			this.ReleaseNode(nodeRef);
		}
		/// <summary>
		/// Each item gets its own clones of the collection link's children, because each item holds
		/// different nested objects and so needs its own targets. An item that is already present,
		/// such as a duplicate in the list, only has its duplicate count raised. The duplicate count therefore counts
		/// extra occurrences: 0 means the item appears once.
		/// </summary>
		private void AttachItems(EnumerablePropertyLink cache, IEnumerable items)
		{
			// items is NewItems for Add and Replace, and the whole collection after Reset.
			foreach (object current in items)
			{
				ObjectNodeRef nodeRef = new ObjectNodeRef(current);
				ItemEntry itemEntry;
				if (cache.GetEntries().TryGetValue(nodeRef.GetReference(), out itemEntry))
				{
					int count = itemEntry.GetDuplicateCount();
					itemEntry.SetDuplicateCount(count + 1);
					continue;
				}
				itemEntry = new ItemEntry();
				// The item is retained once per distinct occurrence, so duplicates never subscribe
				// twice.
				this.RetainNode(nodeRef);
				foreach (KeyValuePair<string, PropertyLink> current2 in cache.PropertyLinks)
				{
					PropertyLink propertyLink = this.ClonePropertyNode(current2.Value);
					itemEntry.GetPropertyLinks().Add(current2.Key, propertyLink);
					// Registering the clone on the item means that a change of that property on
					// the item re-attaches the clone.
					this.AddLink(nodeRef, propertyLink);
					this.AttachProperty<object>(nodeRef.GetReference(), propertyLink);
				}
				foreach (KeyValuePair<string, EnumerablePropertyLink> current3 in cache.EnumerableLinks)
				{
					EnumerablePropertyLink enumerableLink = this.CloneEnumerable(current3.Value);
					itemEntry.GetEnumerableLinks().Add(current3.Key, enumerableLink);
					this.AddLink(nodeRef, enumerableLink);
					this.AttachEnumerable(nodeRef.GetReference(), enumerableLink);
				}
				using (List<IStringCallback>.Enumerator enumerator = cache.Callbacks.GetEnumerator())
				{
					while (enumerator.MoveNext())
					{
						this.AddCallback(nodeRef, enumerator.Current);
					}
				}
				foreach (KeyValuePair<string, IReadOnlyCollection<IStringCallback>> current4 in cache.Bindings)
				{
					foreach (IStringCallback current5 in current4.Value)
					{
						this.AddCallback(nodeRef, current4.Key, current5);
					}
				}
				// The entry is added last. A duplicate later in the same batch still finds it at
				// the TryGetValue above.
				cache.GetEntries().Add(nodeRef.GetReference(), itemEntry);
			}
		}
		/// <summary>
		/// This is a reference count. The collection is subscribed on the first retain, when the
		/// retain count is 0, and each retain adds one. ReleaseNode must be called once for each retain.
		/// </summary>
		private void RetainNode(EnumerableNodeRef holder)
		{
			// Example: the first link reading a collection subscribes and sets the count to 1, and
			// a second link only raises it to 2.
			EnumerablePropertyNode enumerablePropertyNode = this.GetOrCreateNode(holder);
			IEnumerable target;
			if (enumerablePropertyNode.GetRetainCount() == 0 && holder.GetReference().TryGetItem(out target) && target is INotifyCollectionChanged)
			{
				INotifyCollectionChanged notifyCollectionChanged = (INotifyCollectionChanged)target;
				TypedWeakEventManager<SubscriptionForwarder, INotifyCollectionChanged>.RegisterListener(notifyCollectionChanged, this.CollectionChangedDelegate);
			}
			int count = enumerablePropertyNode.GetRetainCount();
			enumerablePropertyNode.SetRetainCount(count + 1);
		}
		/// <summary>
		/// Example: a count of 2 becomes 1, while a count of 1 unsubscribes and removes the node
		/// entirely. It returns false when no node exists.
		/// </summary>
		private bool ReleaseNode(EnumerableNodeRef holder)
		{
			EnumerablePropertyNode enumerablePropertyNode;
			if (!this.TryGetNode(holder, out enumerablePropertyNode))
			{
				return false;
			}
			if (enumerablePropertyNode.GetRetainCount() == 1)
			{
				IEnumerable target;
				// Unsubscribing needs the live collection. If it has already been collected, only
				// the node is dropped.
				if (holder.GetReference().TryGetItem(out target) && target is INotifyCollectionChanged)
				{
					TypedWeakEventManager<SubscriptionForwarder, INotifyCollectionChanged>.UnregisterListener((INotifyCollectionChanged)target, this.CollectionChangedDelegate);
				}
				return this.EnumerablePropertyNodes.Remove(holder.GetReference());
			}
			int count = enumerablePropertyNode.GetRetainCount();
			enumerablePropertyNode.SetRetainCount(count - 1);
			return true;
		}
		/// <summary>
		/// Entries are detached before the collection itself is released and the target cleared.
		/// This order matters because each entry has its own retains to undo.
		/// </summary>
		private void DetachEnumerable(EnumerablePropertyLink link)
		{
			if (link.GetTarget() != null)
			{
				EnumerableNodeRef holder = new EnumerableNodeRef(link.GetTarget());
				foreach (KeyValuePair<IReferenceHolder<object>, ItemEntry> current in link.GetEntries())
				{
					ObjectNodeRef nodeRef = new ObjectNodeRef(current.Key);
					this.DetachEntry(link, nodeRef, current.Value);
				}
				this.RemoveLink(holder, link);
				this.ReleaseNode(holder);
				link.GetEntries().Clear();
				link.SetTarget(null);
			}
		}
		/// <summary>
		/// A new child under a collection link is not attached directly. Each item already present
		/// gets its own clone, attached from that item.
		/// </summary>
		private void AttachEnumerableToEntries(EnumerablePropertyLink parent, EnumerablePropertyLink link)
		{
			foreach (KeyValuePair<IReferenceHolder<object>, ItemEntry> current in parent.GetEntries())
			{
				EnumerablePropertyLink enumerableLink = this.CloneEnumerable(link);
				current.Value.GetEnumerableLinks().Add(enumerableLink.PropertyName, enumerableLink);
				this.AttachEnumerable(current.Key, enumerableLink);
			}
		}
		/// <summary>
		/// AddLink creates the node with count 0 before RetainNode, so the first retain subscribes.
		/// A null or non-collection value leaves the link without a target, and nothing is
		/// registered.
		/// </summary>
		private void AttachEnumerable(IReferenceHolder<object> source, EnumerablePropertyLink link)
		{
			IEnumerable enumerable = this.GetFromSource<object, IEnumerable>(source, link);
			if (link.GetTarget() != null)
			{
				EnumerableNodeRef holder = new EnumerableNodeRef(link.GetTarget());
				this.AddLink(holder, link);
				this.RetainNode(holder);
				this.AttachItems(link, enumerable);
			}
		}
		/// <summary>
		/// This is the same reference counting as for collections, counted in PropertyNode's value.
		/// The object is subscribed on the first retain, and only if it implements
		/// INotifyPropertyChanged.
		/// </summary>
		private void RetainNode(ObjectNodeRef nodeRef)
		{
			PropertyNode propertyNode = this.GetOrCreateNode(nodeRef);
			object target;
			if (propertyNode.GetValue() == 0 && nodeRef.GetReference().TryGetItem(out target) && target is INotifyPropertyChanged)
			{
				INotifyPropertyChanged notifyPropertyChanged = (INotifyPropertyChanged)target;
				TypedWeakEventManager<PropertyChangedSubscriber, INotifyPropertyChanged>.RegisterListener(notifyPropertyChanged, this.PropertyChangedDelegate);
			}
			int count = propertyNode.GetValue();
			propertyNode.SetValue(count + 1);
		}
		/// <summary>
		/// A count of 1 means this is the last retain: the object is unsubscribed and its node
		/// removed, dropping its entries and callbacks. A larger count is only lowered.
		/// </summary>
		private bool ReleaseNode(ObjectNodeRef nodeRef)
		{
			PropertyNode propertyNode;
			if (!this.TryGetNode(nodeRef, out propertyNode))
			{
				return false;
			}
			if (propertyNode.GetValue() == 1)
			{
				object target;
				if (nodeRef.GetReference().TryGetItem(out target) && target is INotifyPropertyChanged)
				{
					TypedWeakEventManager<PropertyChangedSubscriber, INotifyPropertyChanged>.UnregisterListener((INotifyPropertyChanged)target, this.PropertyChangedDelegate);
				}
				return this.PropertyNodes.Remove(nodeRef.GetReference());
			}
			int count = propertyNode.GetValue();
			propertyNode.SetValue(count - 1);
			return true;
		}
		/// <summary>
		/// This recursively undoes AttachProperty on the current target. Children are detached
		/// before the target is released, and the link's target is cleared last. A link with no target
		/// is left unchanged.
		/// </summary>
		private void DetachProperty(PropertyLink link)
		{
			if (link.GetTarget() != null)
			{
				ObjectNodeRef nodeRef = new ObjectNodeRef(link.GetTarget());
				using (List<IStringCallback>.Enumerator enumerator = link.Callbacks.GetEnumerator())
				{
					while (enumerator.MoveNext())
					{
						this.RemoveCallback(nodeRef, enumerator.Current);
					}
				}
				foreach (KeyValuePair<string, IReadOnlyCollection<IStringCallback>> current in link.Bindings)
				{
					foreach (IStringCallback current2 in current.Value)
					{
						this.RemoveCallback(nodeRef, current.Key, current2);
					}
				}
				foreach (PropertyLink current3 in link.PropertyLinks.Values)
				{
					this.RemoveLink(nodeRef, current3);
					this.DetachProperty(current3);
				}
				foreach (EnumerablePropertyLink current4 in link.EnumerableLinks.Values)
				{
					this.RemoveLink(nodeRef, current4);
					this.DetachEnumerable(current4);
				}
				this.ReleaseNode(nodeRef);
				link.SetTarget(null);
			}
		}
		/// <summary>
		/// This mirrors AttachEnumerableToEntries for a property child: each existing item gets a
		/// clone attached from that item.
		/// </summary>
		private void AttachPropertyToEntries(EnumerablePropertyLink parent, PropertyLink link)
		{
			foreach (KeyValuePair<IReferenceHolder<object>, ItemEntry> current in parent.GetEntries())
			{
				PropertyLink propertyLink = this.ClonePropertyNode(link);
				current.Value.GetPropertyLinks().Add(propertyLink.PropertyName, propertyLink);
				this.AttachProperty<object>(current.Key, propertyLink);
			}
		}
		/// <summary>
		/// The value returned by GetFromSource is not used, and the result is read back through
		/// link.GetTarget().
		/// </summary>
		private void AttachProperty<T>(IReferenceHolder<T> source, PropertyLink link) where T : class
		{
			this.GetFromSource<T, object>(source, link);
			if (link.GetTarget() != null)
			{
				ObjectNodeRef nodeRef = new ObjectNodeRef(link.GetTarget());
				// Retaining first subscribes the new target, so that the callbacks and child links
				// below react to its PropertyChanged.
				this.RetainNode(nodeRef);
				using (List<IStringCallback>.Enumerator enumerator = link.Callbacks.GetEnumerator())
				{
					while (enumerator.MoveNext())
					{
						this.AddCallback(nodeRef, enumerator.Current);
					}
				}
				foreach (KeyValuePair<string, IReadOnlyCollection<IStringCallback>> current in link.Bindings)
				{
					foreach (IStringCallback current2 in current.Value)
					{
						this.AddCallback(nodeRef, current.Key, current2);
					}
				}
				// Each child is registered on the target's entry before being resolved, so a later
				// change of that property on the target re-attaches the child.
				foreach (PropertyLink current3 in link.PropertyLinks.Values)
				{
					this.AddLink(nodeRef, current3);
					this.AttachProperty<object>(nodeRef.GetReference(), current3);
				}
				foreach (EnumerablePropertyLink current4 in link.EnumerableLinks.Values)
				{
					this.AddLink(nodeRef, current4);
					this.AttachEnumerable(link.GetTarget(), current4);
				}
			}
		}
		/// <summary>
		/// A clone copies only the declaring type and property name directly. The rest comes from
		/// CloneLinks, and the clone's Parent is left unset.
		/// </summary>
		private PropertyLink ClonePropertyNode(PropertyLink origin)
		{
			PropertyLink propertyLink = new PropertyLink(origin.DeclaringType, origin.PropertyName);
			this.CloneLinks(propertyLink, origin);
			return propertyLink;
		}
		private EnumerablePropertyLink CloneEnumerable(EnumerablePropertyLink origin)
		{
			EnumerablePropertyLink enumerableLink = new EnumerablePropertyLink(origin.DeclaringType, origin.PropertyName);
			this.CloneLinks(enumerableLink, origin);
			return enumerableLink;
		}
		/// <summary>
		/// This copies the accessor, the callbacks and the bindings, and deep-clones the child
		/// links. The clones start with no target and are attached separately.
		/// </summary>
		private void CloneLinks(IPropertyLink node, IPropertyLink origin)
		{
			node.PropertyGetter = origin.PropertyGetter;
			node.Callbacks.AddRange(origin.Callbacks);
			foreach (KeyValuePair<string, IReadOnlyCollection<IStringCallback>> current in origin.Bindings)
			{
				node.Bindings.AddRange(current.Key, current.Value);
			}
			foreach (KeyValuePair<string, PropertyLink> current2 in origin.PropertyLinks)
			{
				PropertyLink value = this.ClonePropertyNode(current2.Value);
				node.PropertyLinks.Add(current2.Key, value);
			}
			foreach (KeyValuePair<string, EnumerablePropertyLink> current3 in origin.EnumerableLinks)
			{
				EnumerablePropertyLink value2 = this.CloneEnumerable(current3.Value);
				node.EnumerableLinks.Add(current3.Key, value2);
			}
		}
		/// <summary>
		/// A recursive walk that queues the callbacks and bindings of this link and every
		/// descendant. It raises nothing directly, because delivery happens in DeliverPendingNames.
		/// </summary>
		private void SignalChanged(IPropertyLink node)
		{
			using (List<IStringCallback>.Enumerator enumerator = node.Callbacks.GetEnumerator())
			{
				while (enumerator.MoveNext())
				{
					enumerator.Current.Notify(this.QueuePropertyChanged);
				}
			}
			foreach (IReadOnlyCollection<IStringCallback> current in node.Bindings.Values)
			{
				foreach (IStringCallback current2 in current)
				{
					current2.Notify(this.QueuePropertyChanged);
				}
			}
			foreach (PropertyLink current3 in node.PropertyLinks.Values)
			{
				this.SignalChanged(current3);
			}
			foreach (EnumerablePropertyLink current4 in node.EnumerableLinks.Values)
			{
				this.SignalChanged(current4);
			}
		}
		/// <summary>
		/// Every item removed must have been attached before. An unknown item throws. If the item
		/// still has duplicates (duplicate count above 0), only the count is lowered. The entry is
		/// detached only when its last occurrence leaves.
		/// </summary>
		private void HandleEnumerableRemove(EnumerablePropertyNode node, IEnumerable items)
		{
			// Links are the outer loop, so each link that reads the collection processes every
			// removed item. Example: an item listed twice has a duplicate count of 1. The first
			// removal lowers it to 0, and the second detaches it.
			foreach (EnumerablePropertyLink current in node.GetLinks())
			{
				foreach (object current2 in items)
				{
					ObjectNodeRef nodeRef = new ObjectNodeRef(current2);
					ItemEntry itemEntry;
					if (!current.GetEntries().TryGetValue(nodeRef.GetReference(), out itemEntry))
					{
						throw new Exception(StringResolver.GetString(-997607335));
					}
					if (itemEntry.GetDuplicateCount() == 0)
					{
						this.DetachEntry(current, nodeRef, itemEntry);
						current.GetEntries().Remove(nodeRef.GetReference());
					}
					else
					{
						int count = itemEntry.GetDuplicateCount();
						itemEntry.SetDuplicateCount(count - 1);
					}
				}
			}
		}
		/// <summary>
		/// Every entry of every link is detached and cleared. The caller then re-attaches the
		/// collection's current contents.
		/// </summary>
		private void HandleEnumerableReset(EnumerablePropertyNode node)
		{
			foreach (EnumerablePropertyLink current in node.GetLinks())
			{
				foreach (KeyValuePair<IReferenceHolder<object>, ItemEntry> current2 in current.GetEntries())
				{
					ObjectNodeRef nodeRef = new ObjectNodeRef(current2.Key);
					this.DetachEntry(current, nodeRef, current2.Value);
				}
				current.GetEntries().Clear();
			}
		}
		private void HandleEnumerableAdd(EnumerablePropertyNode node, IEnumerable items)
		{
			foreach (EnumerablePropertyLink current in node.GetLinks())
			{
				this.AttachItems(current, items);
			}
		}
		/// <summary>
		/// If the collection has no node, nothing is updated, but pending names are still delivered
		/// by DeliverPendingNames.
		/// </summary>
		private void OnCollectionChanged(object sender, NotifyCollectionChangedEventArgs args)
		{
			// The sender is wrapped in a fresh holder for the lookup, which relies on holder
			// equality, as in the PropertyChanged handler.
			IEnumerable enumerable = (IEnumerable)sender;
			WeakItemReference<IEnumerable> key = new WeakItemReference<IEnumerable>(enumerable);
			EnumerablePropertyNode enumerablePropertyNode;
			if (this.EnumerablePropertyNodes.TryGetValue((IReferenceHolder<IEnumerable>)key, out enumerablePropertyNode))
			{
				// Move changes no membership, so for Move only the signal below runs.
				if (args.Action == NotifyCollectionChangedAction.Add)
				{
					this.HandleEnumerableAdd(enumerablePropertyNode, args.NewItems);
				}
				else if (args.Action == NotifyCollectionChangedAction.Remove)
				{
					this.HandleEnumerableRemove(enumerablePropertyNode, args.OldItems);
				}
				else if (args.Action == NotifyCollectionChangedAction.Replace)
				{
					this.HandleEnumerableRemove(enumerablePropertyNode, args.OldItems);
					this.HandleEnumerableAdd(enumerablePropertyNode, args.NewItems);
				}
				else if (args.Action == NotifyCollectionChangedAction.Reset)
				{
					// Reset arguments carry no items, so the whole collection is re-read from the
					// sender.
					this.HandleEnumerableReset(enumerablePropertyNode);
					this.HandleEnumerableAdd(enumerablePropertyNode, enumerable);
				}
				// Every link reading the collection is signalled after the structural change, so
				// callbacks on the collection path fire once the items are attached.
				foreach (EnumerablePropertyLink current in enumerablePropertyNode.GetLinks())
				{
					this.SignalChanged(current);
				}
			}
			this.DeliverPendingNames();
		}
		/// <summary>
		/// The expression is walked from the body down to the parameter. Only property accesses and
		/// the method call whose name comes from CollectionExtensions.GetCachedName are accepted,
		/// and fields, other calls, two calls in a row and any other node throw. A body that is the
		/// parameter itself returns null.
		/// </summary>
		private static PropertyPathStep ParsePath(Expression expr)
		{
			PropertyPathStep step = null;
			bool afterEnumerable = false;
			while (expr.NodeType != ExpressionType.Parameter)
			{
				if (expr is MemberExpression)
				{
					MemberExpression memberExpression = (MemberExpression)expr;
					PropertyInfo propertyInfo = memberExpression.Member as PropertyInfo;
					if (propertyInfo == null)
					{
						throw new Exception(StringResolver.GetString(-997607398));
					}
					PropertyPathStep current;
					// afterEnumerable is true only for the property passed as the first argument
					// of the collection method. That property becomes an enumerable step only if
					// its type implements IEnumerable.
					if (afterEnumerable && propertyInfo.PropertyType.GetInterfaces().Contains(typeof(IEnumerable)))
					{
						current = new PropertyPathStep(propertyInfo.DeclaringType, propertyInfo.Name, PathStepKind.EnumerableProperty);
					}
					else
					{
						current = new PropertyPathStep(propertyInfo.DeclaringType, propertyInfo.Name, PathStepKind.Property);
					}
					if (step != null)
					{
						// Prepending keeps the list in root-to-leaf order, although the walk runs
						// leaf to root.
						current.SetNext(step);
					}
					step = current;
					expr = memberExpression.Expression;
					afterEnumerable = false;
				}
				else if (!afterEnumerable && expr is MethodCallExpression)
				{
					MethodCallExpression methodCallExpression = (MethodCallExpression)expr;
					if (methodCallExpression.Method.Name != CollectionExtensions.GetCachedName())
					{
						throw new Exception(StringResolver.GetString(-997607176));
					}
					// The collection is the first argument, which is where an extension method
					// call receives its receiver.
					expr = methodCallExpression.Arguments[0];
					afterEnumerable = true;
				}
				else
				{
					throw new Exception(StringResolver.GetString(-997607218));
				}
			}
			return step;
		}
		/// <summary>
		/// Every call retains the source again, so two watches on one object give a count of 2, and
		/// the source is subscribed even when the path only uses named callbacks on it.
		/// </summary>
		private void Watch<T, SrcT>(T source, Expression<Func<T, SrcT>> expr, bool deep, IStringCallback callback)
		{
			ObjectNodeRef nodeRef = new ObjectNodeRef((object)source);
			this.RetainNode(nodeRef);
			PropertyPathStep step = PropertyChangedLinks.ParsePath(expr.Body);
			this.AddPath(nodeRef.GetReference(), step, deep, callback);
		}
		/// <summary>
		/// The callback is pushed down the path before the new link is attached, so that
		/// AttachProperty or AttachEnumerable installs it on the resolved targets in one pass. A
		/// reused link is already attached, and the recursion installs the callback on its targets
		/// directly.
		/// </summary>
		private void AddPath(IReferenceHolder<object> source, PropertyPathStep step, bool deep, IStringCallback callback)
		{
			ObjectNodeRef nodeRef = new ObjectNodeRef(source);
			if (step == null)
			{
				this.AddCallback(nodeRef, callback);
				return;
			}
			// A shallow watch on the last step needs no link. The callback waits for that property
			// name on the source, so changes inside the value are not seen. A deep watch creates a
			// link here, and its callback is placed on the whole value.
			if (!deep && step.Next() == null)
			{
				this.AddCallback(nodeRef, step.PropertyName(), callback);
				return;
			}
			if (step.Kind() == PathStepKind.Property)
			{
				PropertyLink child;
				bool existed = this.TryGetOrCreateNextNode(nodeRef, step.DeclaringType(), step.PropertyName(), out child);
				this.AddPath(child, step.Next(), deep, callback);
				if (!existed)
				{
					this.AttachProperty<object>(nodeRef.GetReference(), child);
				}
			}
			else if (step.Kind() == PathStepKind.EnumerableProperty)
			{
				EnumerablePropertyLink child2;
				bool existed2 = this.TryGetOrCreateNextNode(nodeRef, step.DeclaringType(), step.PropertyName(), out child2);
				this.AddPath(child2, step.Next(), deep, callback);
				if (!existed2)
				{
					this.AttachEnumerable(nodeRef.GetReference(), child2);
				}
			}
			else
			{
				throw new InvalidEnumException((Enum)step.Kind(), StringResolver.GetString(-997607261));
			}
		}
		/// <summary>
		/// A new child is attached only if the parent currently has a target. Otherwise
		/// AttachProperty attaches it when the parent is resolved.
		/// </summary>
		private void AddPath(PropertyLink parent, PropertyPathStep step, bool deep, IStringCallback callback)
		{
			if (step == null)
			{
				this.AddCallback(parent, callback);
				return;
			}
			if (!deep && step.Next() == null)
			{
				this.AddBinding(parent, step.PropertyName(), callback);
				return;
			}
			if (step.Kind() == PathStepKind.Property)
			{
				PropertyLink child;
				bool existed = this.TryGetOrCreateNextNode(parent, step.DeclaringType(), step.PropertyName(), out child);
				this.AddPath(child, step.Next(), deep, callback);
				if (existed || parent.GetTarget() == null)
				{
					return;
				}
				// The child is registered on the parent's target, so a change of the child's
				// property there re-attaches it.
				ObjectNodeRef nodeRef = new ObjectNodeRef(parent.GetTarget());
				this.AddLink(nodeRef, child);
				this.AttachProperty<object>(parent.GetTarget(), child);
			}
			else if (step.Kind() == PathStepKind.EnumerableProperty)
			{
				EnumerablePropertyLink child2;
				bool existed2 = this.TryGetOrCreateNextNode(parent, step.DeclaringType(), step.PropertyName(), out child2);
				this.AddPath(child2, step.Next(), deep, callback);
				if (!existed2 && parent.GetTarget() != null)
				{
					ObjectNodeRef nodeRef2 = new ObjectNodeRef(parent.GetTarget());
					this.AddLink(nodeRef2, child2);
					this.AttachEnumerable(parent.GetTarget(), child2);
				}
			}
			else
			{
				throw new InvalidEnumException((Enum)step.Kind(), StringResolver.GetString(-997607261));
			}
		}
		/// <summary>
		/// Here the new child acts as a template: existing items receive clones now, and
		/// AttachItems clones it again for items added later.
		/// </summary>
		private void AddPath(EnumerablePropertyLink parent, PropertyPathStep step, bool deep, IStringCallback callback)
		{
			if (step == null)
			{
				this.AddCallback(parent, callback);
				return;
			}
			if (!deep && step.Next() == null)
			{
				this.AddBinding(parent, step.PropertyName(), callback);
				return;
			}
			if (step.Kind() == PathStepKind.Property)
			{
				PropertyLink child;
				bool existed = this.TryGetOrCreateNextNode(parent, step.DeclaringType(), step.PropertyName(), out child);
				this.AddPath(child, step.Next(), deep, callback);
				if (!existed && parent.GetTarget() != null)
				{
					this.AttachPropertyToEntries(parent, child);
				}
			}
			else if (step.Kind() == PathStepKind.EnumerableProperty)
			{
				EnumerablePropertyLink child2;
				bool existed2 = this.TryGetOrCreateNextNode(parent, step.DeclaringType(), step.PropertyName(), out child2);
				this.AddPath(child2, step.Next(), deep, callback);
				if (!existed2 && parent.GetTarget() != null)
				{
					this.AttachEnumerableToEntries(parent, child2);
				}
			}
			else
			{
				throw new InvalidEnumException((Enum)step.Kind(), StringResolver.GetString(-997607261));
			}
		}
		/// <summary>
		/// Each public overload builds the callback object that matches its arguments and forwards
		/// to Watch with deep set to true.
		/// </summary>
		public void WatchDeep<T, SrcT>(T source, Expression<Func<T, SrcT>> expr, Action action)
		{
			CompletionNotifier callback = new CompletionNotifier(action);
			this.Watch<T, SrcT>(source, expr, true, callback);
		}
		public void WatchDeep<T, SrcT>(T source, Expression<Func<T, SrcT>> expr, Func<bool> condition, Action action)
		{
			ConditionalAction2 callback = new ConditionalAction2(condition, action);
			this.Watch<T, SrcT>(source, expr, true, callback);
		}
		public void WatchDeep<T, SrcT, DestT>(T source, Expression<Func<T, SrcT>> expr, Func<bool> condition, Action action, Expression<Func<DestT>> condDest)
		{
			// ReflectionHelper.GetMemberName reduces condDest to a member name string before that
			// name is given to the callback.
			string name = ReflectionHelper.GetMemberName<DestT>(condDest);
			ConditionalRunner callback = new ConditionalRunner(condition, action, name);
			this.Watch<T, SrcT>(source, expr, true, callback);
		}
		public void WatchDeep<T, SrcT, DestT>(T source, Expression<Func<T, SrcT>> expr, Action action, Expression<Func<DestT>> condDest)
		{
			string name = ReflectionHelper.GetMemberName<DestT>(condDest);
			DeferredCallback callback = new DeferredCallback(action, name);
			this.Watch<T, SrcT>(source, expr, true, callback);
		}
		public void WatchDeep<T, SrcT, DestT>(T source, Expression<Func<T, SrcT>> expr, Expression<Func<DestT>> condDest)
		{
			StringPublisher callback = new StringPublisher(ReflectionHelper.GetMemberName<DestT>(condDest));
			this.Watch<T, SrcT>(source, expr, true, callback);
		}
		public void WatchDeep<T, SrcT, DestT>(T source, Expression<Func<T, SrcT>> expr, Func<bool> condition, Expression<Func<DestT>> condDest)
		{
			string name = ReflectionHelper.GetMemberName<DestT>(condDest);
			ConditionalAction callback = new ConditionalAction(condition, name);
			this.Watch<T, SrcT>(source, expr, true, callback);
		}
		/// <summary>
		/// These overloads build the same callbacks as the WatchDeep ones but pass deep as false,
		/// so the last step in the path is watched only by name on its parent.
		/// </summary>
		public void WatchShallow<T, SrcT>(T source, Expression<Func<T, SrcT>> expr, Action action)
		{
			CompletionNotifier callback = new CompletionNotifier(action);
			this.Watch<T, SrcT>(source, expr, false, callback);
		}
		public void WatchShallow<T, SrcT>(T source, Expression<Func<T, SrcT>> expr, Func<bool> condition, Action action)
		{
			ConditionalAction2 callback = new ConditionalAction2(condition, action);
			this.Watch<T, SrcT>(source, expr, false, callback);
		}
		public void WatchShallow<T, SrcT, DestT>(T source, Expression<Func<T, SrcT>> expr, Func<bool> condition, Action action, Expression<Func<DestT>> condDest)
		{
			string name = ReflectionHelper.GetMemberName<DestT>(condDest);
			ConditionalRunner callback = new ConditionalRunner(condition, action, name);
			this.Watch<T, SrcT>(source, expr, false, callback);
		}
		public void WatchShallow<T, SrcT, DestT>(T source, Expression<Func<T, SrcT>> expr, Action action, Expression<Func<DestT>> condDest)
		{
			string name = ReflectionHelper.GetMemberName<DestT>(condDest);
			DeferredCallback callback = new DeferredCallback(action, name);
			this.Watch<T, SrcT>(source, expr, false, callback);
		}
		public void WatchShallow<T, SrcT, DestT>(T source, Expression<Func<T, SrcT>> expr, Expression<Func<DestT>> condDest)
		{
			StringPublisher callback = new StringPublisher(ReflectionHelper.GetMemberName<DestT>(condDest));
			this.Watch<T, SrcT>(source, expr, false, callback);
		}
		public void WatchShallow<T, SrcT, DestT>(T source, Expression<Func<T, SrcT>> expr, Func<bool> condition, Expression<Func<DestT>> condDest)
		{
			string name = ReflectionHelper.GetMemberName<DestT>(condDest);
			ConditionalAction callback = new ConditionalAction(condition, name);
			this.Watch<T, SrcT>(source, expr, false, callback);
		}
	}
}
