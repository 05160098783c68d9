using DevExpress.Xpo;
using Xpo = DevExpress.Xpo;

namespace PortfolioManager.DatabaseModel.Formula
{
   /// <summary>
   /// Represents a formula string value used in testing.
   /// </summary>
   public sealed class StringTestingValueObject : TestingValueObject
   {
       public StringTestingValueObject(UnitOfWork unitOfWork) : base(unitOfWork)
       {
       }

      /// <summary>
      /// Cached on first read of TypeSafeStringTestingValueObjectID and kept for the life of the
      /// instance.
      /// </summary>
      private ModelKey<StringTestingValueObject> _typeSafeStringTestingValueObjectID;
      private string _value;

      /// <summary>
      /// This method is automatically called after constructing a persistent object.
      /// </summary>
      public override void AfterConstruction()
      {
         base.AfterConstruction();

         // A new testing value starts empty rather than null, so ValueAsObject returns a string
         // until Value is set.
         Value = string.Empty;
      }

      /// <summary>
      /// Gets self as typesafe ID.
      /// </summary>
      [Xpo.NonPersistent]
      public ModelKey<StringTestingValueObject> TypeSafeStringTestingValueObjectID
      {
         get
         {
            if ( _typeSafeStringTestingValueObjectID == null )
            {
               // Built through an implicit conversion from this object; the null check makes the
               // conversion run once per instance.
               _typeSafeStringTestingValueObjectID = this;
            }

            return _typeSafeStringTestingValueObjectID;
         }
      }

      /// <summary>
      /// <see cref="TestingValueObject.ValueAsObject"/>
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
            // Stored in 256 characters at most, the same limit as the string default and saved
            // values.
            SetPropertyValue( "Value", ref _value, value );
         }
      }
   }
}
