/*
 * Stores one saved value of a watch-list parameter as a direct reference to a single watch list.
 * The object takes part in two associations: it is a child of its WatchListParameterObject, and it
 * is one of the saved values recorded against a WatchListObject.
 */
using DevExpress.Xpo;
using PortfolioManager.DatabaseModel.Formula;

namespace PortfolioManager.DatabaseModel.Formula
{
    public sealed class WatchListSavedValueObject : SavedValueObject
    {
        public WatchListSavedValueObject(UnitOfWork unitOfWork) : base(unitOfWork)
        {
        }

        /// <summary>
        /// Typed key filled in on first read.
        /// </summary>
        private ModelKey<WatchListSavedValueObject> _TypeSafeWatchListSavedValueObjectID;
        private WatchListParameterObject _WatchListParameterObject;
        private WatchListObject _Value;

        [NonPersistent()]
        public ModelKey<WatchListSavedValueObject> TypeSafeWatchListSavedValueObjectID
        {
            get
            {
                if (this._TypeSafeWatchListSavedValueObjectID == null)
                {
                    this._TypeSafeWatchListSavedValueObjectID = (ModelKey<WatchListSavedValueObject>)this;
                }

                return this._TypeSafeWatchListSavedValueObjectID;
            }
        }

        public override void AfterConstruction()
        {
            base.AfterConstruction();
        }

        /// <summary>
        /// The association name must match WatchListParameterObject.WatchListSavedValueObjects for
        /// the two ends to pair.
        /// </summary>
        [Association("WatchListParameterObject-WatchListSavedValueObjects")]
        [ExplicitLoading()]
        public WatchListParameterObject WatchListParameterObject
        {
            get { return this._WatchListParameterObject; }
            set { base.SetPropertyValue("WatchListParameterObject", ref this._WatchListParameterObject, value); }
        }

        public override object ValueAsObject
        {
            // Returns the watch-list entity itself, or null when none is set.
            get { return this.Value; }
        }

        /// <summary>
        /// Many-to-one link to the chosen watch list. SetPropertyValue records the change so the
        /// association can be updated from both sides.
        /// </summary>
        [Association("WatchListObject-WatchListSavedValueObjects")]
        public WatchListObject Value
        {
            get { return this._Value; }
            set { base.SetPropertyValue("Value", ref this._Value, value); }
        }
    }
}
