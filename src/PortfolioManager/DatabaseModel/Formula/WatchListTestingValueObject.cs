/*
 * Holds a single watch list as a testing value and reports it to base-class code as that list's
 * typed key.
 */
using DevExpress.Xpo;
using PortfolioManager.DatabaseModel.Formula;

namespace PortfolioManager.DatabaseModel.Formula
{
    public sealed class WatchListTestingValueObject : TestingValueObject
    {
        public WatchListTestingValueObject(UnitOfWork unitOfWork) : base(unitOfWork)
        {
        }

        /// <summary>
        /// Typed key cached after first computation.
        /// </summary>
        private ModelKey<WatchListTestingValueObject> _TypeSafeWatchListTestingValueObjectID;
        private WatchListObject _Value;

        [NonPersistent()]
        public ModelKey<WatchListTestingValueObject> TypeSafeWatchListTestingValueObjectID
        {
            get
            {
                if (this._TypeSafeWatchListTestingValueObjectID == null)
                {
                    this._TypeSafeWatchListTestingValueObjectID = (ModelKey<WatchListTestingValueObject>)this;
                }

                return this._TypeSafeWatchListTestingValueObjectID;
            }
        }

        public override void AfterConstruction()
        {
            base.AfterConstruction();
        }

        public override object ValueAsObject
        {
            // Reads through Value without a check, so Value must be set before ValueAsObject is
            // read.
            get { return this.Value.TypeSafeWatchListObjectID; }
        }

        /// <summary>
        /// Same association pattern as the saved value, under a separate association name.
        /// </summary>
        [ExplicitLoading()]
        [Association("WatchListObject-WatchListTestingValueObjects")]
        public WatchListObject Value
        {
            get { return this._Value; }
            set { base.SetPropertyValue("Value", ref this._Value, value); }
        }
    }
}
