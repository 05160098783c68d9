/*
 * Describes, through XPO, a formula parameter whose value is a set of trade group unions. It owns
 * its saved values through an aggregated association, so they are deleted with it. Its default is
 * an empty array of union keys, exposed untyped through DefaultValueAsObject for generic code.
 */
using DevExpress.Xpo;
using System;
using System.Collections.Generic;

namespace PortfolioManager.DatabaseModel.Formula
{
    /// <summary>
    /// Trade Group Unions Parameter
    /// </summary>
    public sealed class TradeGroupUnionsParameterObject : ParameterObject
    {
        public TradeGroupUnionsParameterObject(UnitOfWork unitOfWork) : base(unitOfWork)
        {
        }

        public override void AfterConstruction()
        {
            base.AfterConstruction();
        }

        /// <summary>
        /// Type Safe TradeGroupUnionsParameterObject Object ID.
        /// </summary>
        [NonPersistent]
        public ModelKey<TradeGroupUnionsParameterObject> TypeSafeTradeGroupUnionsParameterObjectID
        {
            get
            {
                // Converted lazily from this object to its typed key and cached after the first
                // read.
                if (m_TypeSafeTradeGroupUnionsParameterObjectID == null)
                    m_TypeSafeTradeGroupUnionsParameterObjectID = this;

                return m_TypeSafeTradeGroupUnionsParameterObjectID;
            }
        }
        /// <summary>
        /// Static and shared by every instance; a zero-length array has no elements to change, so
        /// sharing it cannot carry data between parameters.
        /// </summary>
        private static readonly ModelKey<TradeGroupUnionObject>[] m_DefaultValue = new ModelKey<TradeGroupUnionObject>[0];

        /// <summary>
        /// TradeGroupUnionsSavedValueObjects property.
        /// </summary>
        [Association("TradeGroupUnionsParameterObject-TradeGroupUnionsSavedValueObjects")]
        [Aggregated]
        public IList<TradeGroupUnionsSavedValueObject> TradeGroupUnionsSavedValueObjects
        {
            // XPO builds and caches this collection from the association on first access.
            get { return GetList<TradeGroupUnionsSavedValueObject>("TradeGroupUnionsSavedValueObjects"); }
        }

        /// <summary>
        /// Default Value as Object.
        /// </summary>
        public override object DefaultValueAsObject
        {
            get { return DefaultValue; }
        }

        /// <summary>
        /// Default ObjectID.
        /// </summary>
        [NonPersistent]
        public ModelKey<TradeGroupUnionObject>[] DefaultValue
        {
            get { return m_DefaultValue; }
        }

        ModelKey<TradeGroupUnionsParameterObject> m_TypeSafeTradeGroupUnionsParameterObjectID;
    }
}
