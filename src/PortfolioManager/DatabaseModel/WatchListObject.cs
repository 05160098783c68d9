/*
 * Persistent XPO model of a named watch list that groups symbols along with saved and testing
 * values tied to it. Its child collections are aggregated, so deleting a watch list deletes its
 * symbols and values. A newly created list starts with an empty name set in AfterConstruction.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using DevExpress.Xpo;
using PortfolioManager.DatabaseModel.Formula;

namespace PortfolioManager.DatabaseModel
{
    //
    // The purpose of a WatchList object is to provide a way to take bunches of Instrument objects and group them together
    //
    public class WatchListObject : ModelObjectBase
    {
        public WatchListObject(UnitOfWork unitOfWork) : base(unitOfWork)
        {
        }

        private ModelKey<WatchListObject> typeSafeWatchListObjectId;
        private string name;
        private string description;

        /// <summary>
        /// XPO runs this only for newly created watch lists, so loaded ones keep their stored name.
        /// </summary>
        public override void AfterConstruction()
        {
            base.AfterConstruction();

            Name = string.Empty;
        }

        [NonPersistent]
        public ModelKey<WatchListObject> TypeSafeWatchListObjectID
        {
            get
            {
                // The key is built once from this object through ModelKey's implicit conversion
                // and then cached; NonPersistent keeps it out of the database.
                if (typeSafeWatchListObjectId == null)
                    typeSafeWatchListObjectId = this;

                return typeSafeWatchListObjectId;
            }
        }

        [Association("WatchListObject-WatchListTestingValueObjects"), Aggregated]
        public IList<WatchListTestingValueObject> WatchListTestingValueObjects { get { return GetList<WatchListTestingValueObject>("WatchListTestingValueObjects"); } }

        [Association("WatchListObject-WatchListSavedValueObjects"), Aggregated]
        public IList<WatchListSavedValueObject> WatchListSavedValueObjects { get { return GetList<WatchListSavedValueObject>("WatchListSavedValueObjects"); } }

        [Association("WatchListObject-SymbolObjects"), Aggregated]
        public IList<SymbolObject> SymbolObjects { get { return GetList<SymbolObject>("SymbolObjects"); } }

        /// <summary>
        /// Names must be unique across all watch lists and fit in 64 characters.
        /// </summary>
        [Size(64), Indexed(Unique = true)]
        public string Name { get { return name; } set { SetPropertyValue("Name", ref name, value); } }

        [Size(2048)]
        public String Description { get { return description; } set { SetPropertyValue("Description", ref description, value); } }
    }
}
