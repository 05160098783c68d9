using DevExpress.Xpo;
using System.Collections.Generic;
using Xpo = DevExpress.Xpo;

namespace PortfolioManager.DatabaseModel.Formula
{
   /// <summary>
   /// Represents a parameter that contains a ticker value.
   /// </summary>
   public sealed class TickerParameterObject : ParameterObject
   {
       public TickerParameterObject(UnitOfWork unitOfWork) : base(unitOfWork)
       {
       }

      /// <summary>
      /// Cached on first read of TypeSafeTickerParameterObjectID and kept for the life of the
      /// instance.
      /// </summary>
      private ModelKey<TickerParameterObject> _typeSafeTickerParameterObjectID;

      /// <summary>
      /// This method is automatically called after constructing a persistent object.
      /// </summary>
      public override void AfterConstruction()
      {
         base.AfterConstruction();
      }

      /// <summary>
      /// Gets self as typesafe ID.
      /// </summary>
      [Xpo.NonPersistent]
      public ModelKey<TickerParameterObject> TypeSafeTickerParameterObjectID
      {
         get
         {
            if ( _typeSafeTickerParameterObjectID == null )
            {
               _typeSafeTickerParameterObjectID = this;
            }

            return _typeSafeTickerParameterObjectID;
         }
      }

      /// <summary>
      /// Gets the list of parameter values for this parameter.
      /// </summary>
      [Xpo.Association( "TickerParameterObject-TickerSavedValueObjects" )]
      [Xpo.Aggregated]
      public IList<TickerSavedValueObject> TickerSavedValueObjects
      {
         // Aggregated, so the saved ticker values are owned by this parameter and are deleted
         // together with it.
         get { return GetList<TickerSavedValueObject>( StringResolver.GetString( -997504156 ) ); }
      }

      /// <summary>
      /// <see cref="ParameterObject.DefaultValueAsObject"/>
      /// </summary>
      public override object DefaultValueAsObject
      {
         // Returns the non-persistent DefaultValue, so the ticker default is never stored with the
         // parameter.
         get { return DefaultValue; }
      }

      /// <summary>
      /// Gets the default ticker value.
      /// </summary>
      [Xpo.NonPersistent]
      public ModelKey<TickerBaseObject> DefaultValue
      {
         get
         {
            // Every ticker parameter returns the instance held by SharedInstanceHolder, converted to
            // the "no object" ticker key (Oid -1).
            return (ModelKey<TickerBaseObject>)SharedInstanceHolder.GetInstance();
         }
      }
   }
}
