using DevExpress.Xpo;
using Xpo = DevExpress.Xpo;

namespace PortfolioManager.DatabaseModel.Formula
{
   /// <summary>
   /// Represents a formula string parameter value.
   /// </summary>
   public sealed class StringSavedValueObject : SavedValueObject
   {
       public StringSavedValueObject(UnitOfWork unitOfWork) : base(unitOfWork)
       {
       }

      /// <summary>
      /// Cached on first read of TypeSafeStringSavedValueObjectID and kept for the life of the
      /// instance.
      /// </summary>
      private ModelKey<StringSavedValueObject> _typeSafeStringSavedValueObjectID;
      private StringParameterObject _stringParameterObject;
      private string _value;

      /// <summary>
      /// This method is automatically called after constructing a persistent object.
      /// </summary>
      public override void AfterConstruction()
      {
         base.AfterConstruction();

         // A new saved value starts empty rather than null, so ValueAsObject returns a string
         // until Value is set.
         Value = string.Empty;
      }

      /// <summary>
      /// Gets self as typesafe ID.
      /// </summary>
      [Xpo.NonPersistent]
      public ModelKey<StringSavedValueObject> TypeSafeStringSavedValueObjectID
      {
         get
         {
            if ( _typeSafeStringSavedValueObjectID == null )
            {
               // Built through an implicit conversion from this object; the null check makes the
               // conversion run once per instance.
               _typeSafeStringSavedValueObjectID = this;
            }

            return _typeSafeStringSavedValueObjectID;
         }
      }

      /// <summary>
      /// Gets or sets the string parameter object associated with this instance.
      /// </summary>
      [Xpo.Association( "StringParameterObject-StringSavedValueObjects" )]
      public StringParameterObject StringParameterObject
      {
         get
         {
            return _stringParameterObject;
         }
         set
         {
            // This is the other end of the aggregated StringSavedValueObjects list; setting it
            // adds the value to that parameter's list, and deleting the parameter deletes the
            // value.
            SetPropertyValue( "StringParameterObject", ref _stringParameterObject, value );
         }
      }

      /// <summary>
      /// <see cref="SavedValueObject.ValueAsObject"/>
      /// </summary>
      public override object ValueAsObject
      {
         get { return Value; }
      }

      /// <summary>
      /// Gets or sets the string value.
      /// </summary>
      [Xpo.Size( 256 )]
      public string Value
      {
         get
         {
            return _value;
         }
         set
         {
            // Stored in 256 characters at most, the same limit as
            // StringParameterObject.DefaultValue.
            SetPropertyValue( "Value", ref _value, value );
         }
      }
   }
}
