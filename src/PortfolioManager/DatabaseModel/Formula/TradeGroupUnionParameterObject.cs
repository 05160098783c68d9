using DevExpress.Xpo;
using System;
using System.Collections.Generic;

namespace PortfolioManager.DatabaseModel.Formula
{
    /// <summary>
    /// Trade Group Union Parameter
    /// </summary>
    public sealed class TradeGroupUnionParameterObject : ParameterObject
    {
        public TradeGroupUnionParameterObject(UnitOfWork unitOfWork) : base(unitOfWork)
        {
        }

        public override void AfterConstruction()
        {
            base.AfterConstruction();
        }

        /// <summary>
        /// Type Safe TradeGroupUnionParameterObject Object ID.
        /// </summary>
        [NonPersistent]
        public ModelKey<TradeGroupUnionParameterObject> TypeSafeTradeGroupParameterObjectID
        {
            get
            {
                // The ID wrapper is built lazily and cached; the property name does not follow the
                // class name.
                if (m_TypeSafeTradeGroupParameterObjectID == null)
                    m_TypeSafeTradeGroupParameterObjectID = this;

                return m_TypeSafeTradeGroupParameterObjectID;
            }
        }

        /// <summary>
        /// Trade Group Union Saved Value Objects (Aggregated).
        /// </summary>
        [Aggregated]
        [Association("TradeGroupUnionParameterObject-TradeGroupUnionSavedValueObjects")]
        public IList<TradeGroupUnionSavedValueObject> TradeGroupUnionSavedValueObjects
        {
            // Aggregated, so the saved values are deleted together with this parameter.
            get { return GetList<TradeGroupUnionSavedValueObject>("TradeGroupUnionSavedValueObjects"); }
        }

        /// <summary>
        /// Default Value as Object.
        /// </summary>
        public override object DefaultValueAsObject
        {
            // Exposes the typed default as an object for generic callers.
            get { return DefaultValue; }
        }

        /// <summary>
        /// Default ObjectID.
        /// </summary>
        [NonPersistent]
        public ModelKey<TradeGroupUnionObject> DefaultValue
        {
            // The shared instance converts to the "no object" key (Oid -1) of TradeGroupUnionObject.
            get { return (ModelKey<TradeGroupUnionObject>)SharedInstanceHolder.GetInstance(); }
        }

        ModelKey<TradeGroupUnionParameterObject> m_TypeSafeTradeGroupParameterObjectID;
    }
}
