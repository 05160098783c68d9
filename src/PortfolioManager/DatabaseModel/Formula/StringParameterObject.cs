using DevExpress.Xpo;
using System.Collections.Generic;
using Xpo = DevExpress.Xpo;

namespace PortfolioManager.DatabaseModel.Formula
{
   /// <summary>
   /// Represents a parameter that contains a string value.
   /// </summary>
   public sealed class StringParameterObject : ParameterObject
   {
       public StringParameterObject(UnitOfWork unitOfWork) : base(unitOfWork)
       {
       }

      /// <summary>
      /// Cached on first read of TypeSafeStringParameterObjectID and kept for the life of the
      /// instance.
      /// </summary>
      private ModelKey<StringParameterObject> _typeSafeStringParameterObjectID;
      private string _defaultValue;

      /// <summary>
      /// This method is automatically called after constructing a persistent object.
      /// </summary>
      public override void AfterConstruction()
      {
         base.AfterConstruction();

         // Runs after the base sets Name, so a new parameter starts with empty strings for both
         // its name and its default value.
         DefaultValue = string.Empty;
      }

      /// <summary>
      /// Gets self as typesafe ID.
      /// </summary>
      [Xpo.NonPersistent]
      public ModelKey<StringParameterObject> TypeSafeStringParameterObjectID
      {
         get
         {
            if ( _typeSafeStringParameterObjectID == null )
            {
               // Built through an implicit conversion from this object; the null check makes the
               // conversion run once per instance.
               _typeSafeStringParameterObjectID = this;
            }

            return _typeSafeStringParameterObjectID;
         }
      }

      /// <summary>
      /// Gets the list of string parameter values for this parameter.
      /// </summary>
      [Xpo.Association( "StringParameterObject-StringSavedValueObjects" )]
      [Xpo.Aggregated]
      public IList<StringSavedValueObject> StringSavedValueObjects
      {
         // Aggregated, so the saved values are owned by this parameter and are deleted together
         // with it.
         get { return GetList<StringSavedValueObject>( StringResolver.GetString( -997504506 ) ); }
      }

      /// <summary>
      /// <see cref="ParameterObject.DefaultValueAsObject"/>
      /// </summary>
      public override object DefaultValueAsObject
      {
         get { return DefaultValue; }
      }

      /// <summary>
      /// Gets or sets the default value of the parameter.
      /// </summary>
      [Xpo.Size( 256 )]
      public string DefaultValue
      {
         get
         {
            return _defaultValue;
         }
         set
         {
            // Stored in 256 characters at most, the same limit as StringSavedValueObject.Value and
            // StringTestingValueObject.Value.
            SetPropertyValue( "DefaultValue", ref _defaultValue, value );
         }
      }
   }
}
