using System;
using System.Collections.Generic;
using System.ComponentModel;
using PortfolioManager.DatabaseModel;

namespace PortfolioManager.Collection
{
    /// <summary>
    /// This class groups and synchronizes a given <see cref="SortableBindingList{ObjectT}"/> with a given <see cref="Func{ObjectT, GroupT}"/>.
    /// </summary>
    public sealed class SynchronizedGroupedObjectsView<GroupT, ObjectT> where GroupT : IEqualityComparer<GroupT> where ObjectT : ModelObjectBase
    {
        /// <summary>
        /// Computes an object's group. It is called again on change, add and delete, so it must
        /// give the same group for an unchanged object.
        /// </summary>
        private readonly Func<ObjectT, GroupT> m_groupDelegate;
        private readonly SortableBindingList<ObjectT> m_objects;
        /// <summary>
        /// Last known group per object, keyed by TemporaryKey. The ItemChanged and ItemDeleted
        /// branches read it, to find the group an object is leaving.
        /// </summary>
        private readonly Dictionary<TemporaryKey, GroupT> m_groupByObject;
        private readonly ObservableMultiValueDictionary<GroupT, ObjectT> m_objectsByGroup;
        /// <summary>
        /// Kept in a field so the weak handler stays alive as long as this view. The list holds it
        /// only weakly.
        /// </summary>
        private readonly WeakEventHandler<ObjectListChangedEventArgs> m_weakEventHandler;

        /// <summary>
        /// Gets bound <see cref="SortableBindingList{ObjectT}"/> grouped by <typeparamref name="GroupT"/>.
        /// </summary>
        public ObservableMultiValueDictionary<GroupT, ObjectT> ObjectsByGroup
        {
            get
            {
                return m_objectsByGroup;
            }
        }

        /// <summary>
        /// Creates a new instance of the <see cref="SynchronizedGroupedObjectsView{GroupT, ObjectT}"/> class.
        /// </summary>
        /// <param name="groupDelegate">Groups the <see cref="SortableBindingList{ObjectT}"/>.</param>
        /// <param name="objects">The <see cref="SortableBindingList{ObjectT}"/> to group.</param>
        public SynchronizedGroupedObjectsView(Func<ObjectT, GroupT> groupDelegate, SortableBindingList<ObjectT> objects)
        {
            // init
            m_groupDelegate = groupDelegate;
            m_objects = objects;
            
            m_objectsByGroup = new ObservableMultiValueDictionary<GroupT, ObjectT>();
            // Both indexes are filled from the same list with the same delegate, so they start
            // consistent.
            AddObjects(m_objectsByGroup, objects);
            m_groupByObject = new Dictionary<TemporaryKey, GroupT>();
            // Dictionary.Add throws on a duplicate key, so two objects in the list with the same
            // TemporaryKey make the constructor throw.
            AddGroups(m_groupByObject, objects);

            // register changed event based on model object list changed
            m_weakEventHandler = new WeakEventHandler<ObjectListChangedEventArgs>(
                (o, ea) =>
                {
                    // handle resetted list and set the variables
                    if (ea.ListChangedType == ListChangedType.Reset)
                    {
                        // On Reset both indexes are rebuilt from scratch from the current list
                        // contents.
                        m_groupByObject.Clear();
                        AddGroups(m_groupByObject, m_objects);
                        m_objectsByGroup.Clear();
                        AddObjects(m_objectsByGroup, m_objects);
                    }
                    else if (ea.ListChangedType == ListChangedType.ItemChanged)
                    {
                        var changedObject = (ObjectT)ea.GetItem();
                        // Objects missing from the map are ignored here rather than added.
                        if (m_groupByObject.TryGetValue(changedObject.TemporaryKey, out GroupT oldGroup))
                        {
                            var newGroup = m_groupDelegate(changedObject);
                            // Objects move only when the group actually changes. For example, A to
                            // B removes from A and adds to B, while A to A does nothing.
                            if (!EqualityComparer<GroupT>.Default.Equals(oldGroup, newGroup))
                            {
                                RemoveObject(oldGroup, changedObject);
                                AddObject(newGroup, changedObject);
                                m_groupByObject[changedObject.TemporaryKey] = newGroup;
                            }
                        }
                    }
                    else if (ea.ListChangedType == ListChangedType.ItemAdded)
                    {
                        var addedObject = (ObjectT)ea.GetItem();
                        // The new object's group is written to m_groupByObject, so later
                        // ItemChanged events for it find its entry.
                        var addedGroup = m_groupDelegate(addedObject);
                        m_groupByObject[addedObject.TemporaryKey] = addedGroup;
                        AddObject(addedGroup, addedObject);
                    }
                    else if (ea.ListChangedType == ListChangedType.ItemDeleted)
                    {
                        var deletedObject = (ObjectT)ea.GetItem();
                        // The group is read from m_groupByObject, so it is the group that holds
                        // the object; it is recomputed only when no entry exists.
                        if (m_groupByObject.TryGetValue(deletedObject.TemporaryKey, out GroupT deletedGroup))
                        {
                            m_groupByObject.Remove(deletedObject.TemporaryKey);
                            RemoveObject(deletedGroup, deletedObject);
                        }
                        else
                        {
                            RemoveObject(deletedObject);
                        }
                    }
                }
            );

            TypedWeakEventManager<EventSubscriberBinding, ISettingChangeNotifier>.RegisterListener(objects, m_weakEventHandler);
        }

        private void AddObjects(ObservableMultiValueDictionary<GroupT, ObjectT> objectsByGroup, IEnumerable<ObjectT> modelObjects)
        {
            // Objects are gathered by group first, then handed over in one AddItems call.
            var groupedModelObjects = new PropertyDependencyTree<GroupT, ObjectT>();
            foreach (var modelObject in modelObjects)
            {
                var group = m_groupDelegate(modelObject);
                groupedModelObjects.Add(group, modelObject);
            }
            objectsByGroup.AddRange(groupedModelObjects);
        }

        private void AddGroups(Dictionary<TemporaryKey, GroupT> groupByObject, IEnumerable<ObjectT> modelObjects)
        {
            foreach (var modelObject in modelObjects)
            {
                var group = m_groupDelegate(modelObject);
                // A duplicate TemporaryKey throws here, including during a Reset rebuild.
                groupByObject.Add(modelObject.TemporaryKey, group);
            }
        }
        
        private void RemoveObject(ObjectT modelObject)
        {
            var group = m_groupDelegate(modelObject);
            RemoveObject(group, modelObject);
        }

        private void RemoveObject(GroupT group, ObjectT modelObject)
        {
            m_objectsByGroup.Remove(group, modelObject);
        }

        private void AddObject(ObjectT modelObject)
        {
            var group = m_groupDelegate(modelObject);
            AddObject(group, modelObject);
        }

        private void AddObject(GroupT group, ObjectT modelObject)
        {
            m_objectsByGroup.Add(group, modelObject);
        }
    }
}
