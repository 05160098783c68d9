using DevExpress.Xpo;
using System;
using System.Collections.Generic;

namespace PortfolioManager.DatabaseModel.Formula
{
    /// <summary>
    /// Trade Group Parameter
    /// </summary>
    public sealed class TradeGroupParameterObject : ParameterObject
    {
        public TradeGroupParameterObject(UnitOfWork unitOfWork) : base(unitOfWork)
        {
        }

        public override void AfterConstruction()
        {
            base.AfterConstruction();
        }

        /// <summary>
        /// Type Safe TradeGroupParameterObject Object ID.
        /// </summary>
        [NonPersistent]
        public ModelKey<TradeGroupParameterObject> TypeSafeTradeGroupParameterObjectID
        {
            get
            {
                // Built from this object on first use and cached; the attribute keeps it out of
                // the database.
                if (m_TypeSafeTradeGroupParameterObjectID == null)
                    m_TypeSafeTradeGroupParameterObjectID = this;

                return m_TypeSafeTradeGroupParameterObjectID;
            }
        }

        /// <summary>
        /// Trade Group Saved Value Objects (Aggregated).
        /// </summary>
        [Aggregated]
        [Association("TradeGroupParameterObject-TradeGroupSavedValueObjects")]
        public IList<TradeGroupSavedValueObject> TradeGroupSavedValueObjects
        {
            // Aggregated, so deleting this parameter also deletes its saved values.
            get { return GetList<TradeGroupSavedValueObject>("TradeGroupSavedValueObjects"); }
        }

        /// <summary>
        /// Default Value as Object.
        /// </summary>
        public override object DefaultValueAsObject
        {
            // Boxes the shared default ID so callers can work without knowing the element type.
            get { return DefaultValue; }
        }

        /// <summary>
        /// Default ObjectID.
        /// </summary>
        [NonPersistent]
        public ModelKey<TradeGroupObject> DefaultValue
        {
            // The shared instance converts to the "no object" key (Oid -1) of TradeGroupObject.
            get { return (ModelKey<TradeGroupObject>)SharedInstanceHolder.GetInstance(); }
        }

        ModelKey<TradeGroupParameterObject> m_TypeSafeTradeGroupParameterObjectID;
    }
}
