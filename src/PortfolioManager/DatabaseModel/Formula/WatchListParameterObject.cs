/*
 * Defines a formula parameter whose value is a single watch list. It aggregates its saved values
 * the same way the trade-groups parameter does. Its default is a typed watch-list key obtained
 * from SharedInstanceHolder instead of being stored per parameter.
 */
using DevExpress.Xpo;
using PortfolioManager.DatabaseModel.Formula;
using System.Collections.Generic;

namespace PortfolioManager.DatabaseModel.Formula
{
    public sealed class WatchListParameterObject : ParameterObject
    {
        public WatchListParameterObject(UnitOfWork unitOfWork) : base(unitOfWork)
        {
        }

        /// <summary>
        /// Typed key cached after the first read.
        /// </summary>
        private ModelKey<WatchListParameterObject> _TypeSafeWatchListParameterObjectID;

        [NonPersistent()]
        public ModelKey<WatchListParameterObject> TypeSafeWatchListParameterObjectID
        {
            get
            {
                if (this._TypeSafeWatchListParameterObjectID == null)
                {
                    this._TypeSafeWatchListParameterObjectID = (ModelKey<WatchListParameterObject>)this;
                }

                return this._TypeSafeWatchListParameterObjectID;
            }
        }

        public override void AfterConstruction()
        {
            base.AfterConstruction();
        }

        /// <summary>
        /// Saved values are aggregated, so they are removed when this parameter is deleted.
        /// </summary>
        [Association("WatchListParameterObject-WatchListSavedValueObjects"), Aggregated]
        public IList<WatchListSavedValueObject> WatchListSavedValueObjects
        {
            get
            {
                return GetList<WatchListSavedValueObject>("WatchListSavedValueObjects");
            }
        }

        public override object DefaultValueAsObject
        {
            // Gives base-class code the default without it knowing the key type.
            get { return this.DefaultValue; }
        }

        [NonPersistent()]
        public ModelKey<WatchListObject> DefaultValue
        {
            get
            {
                // The default comes from a shared holder and is cast to ModelKey<WatchListObject>
                // on every read, so no value is persisted or cached on this object.
                return (ModelKey<WatchListObject>)SharedInstanceHolder.GetInstance();
            }
        }
    }
}
