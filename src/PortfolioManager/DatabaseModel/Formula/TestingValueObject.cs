using DevExpress.Xpo;
using Xpo = DevExpress.Xpo;

namespace PortfolioManager.DatabaseModel.Formula
{
   /// <summary>
   /// Represents a formula parameter value used in testing. It is an abstract class, and inheriting types are
   /// responsible for declaring a specific type of the parameter.
   /// </summary>
   public abstract class TestingValueObject : ModelObjectBase, ITestingValueSource
   {
       protected TestingValueObject(UnitOfWork unitOfWork) : base(unitOfWork)
       {
       }

      /// <summary>
      /// Cached on first read of TypeSafeTestingValueObjectID and kept for the life of the
      /// instance.
      /// </summary>
      private ModelKey<TestingValueObject> _typeSafeTestingValueObjectID;
      private TestingDataObject _testingDataObject;
      private string _name;

      /// <summary>
      /// Gets the testing value as an object.
      /// </summary>
      [Xpo.NonPersistent]
      public abstract object ValueAsObject { get; }

      /// <summary>
      /// This method is automatically called after constructing a persistent object.
      /// </summary>
      public override void AfterConstruction()
      {
         // Name is not initialized here and stays null until it is set.
         base.AfterConstruction();
      }

      /// <summary>
      /// Gets self as typesafe ID.
      /// </summary>
      [Xpo.NonPersistent]
      public ModelKey<TestingValueObject> TypeSafeTestingValueObjectID
      {
         get
         {
            if ( _typeSafeTestingValueObjectID == null )
            {
               // Built through an implicit conversion from this object; the null check makes the
               // conversion run once per instance.
               _typeSafeTestingValueObjectID = this;
            }

            return _typeSafeTestingValueObjectID;
         }
      }

      /// <summary>
      /// Gets or sets the testing data object associated with this instance.
      /// </summary>
      [Xpo.Association( "TestingDataObject-TestingValueObjects" )]
      public TestingDataObject TestingDataObject
      {
         get
         {
            return _testingDataObject;
         }
         set
         {
            // This is the other end of the aggregated TestingValueObjects list, so deleting the
            // testing data object deletes this value.
            SetPropertyValue( "TestingDataObject", ref _testingDataObject, value );
         }
      }

      /// <summary>
      /// Gets or sets the name of the corresponding parameter.
      /// </summary>
      [Xpo.Size( 64 )]
      public string Name
      {
         // Not indexed, so nothing at the database level stops two values in the same set from
         // sharing a parameter name.
         get
         {
            return _name;
         }
         set
         {
            SetPropertyValue( "Name", ref _name, value );
         }
      }
   }
}
