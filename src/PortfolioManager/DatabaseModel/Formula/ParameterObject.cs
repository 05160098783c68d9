using DevExpress.Xpo;
using Xpo = DevExpress.Xpo;

namespace PortfolioManager.DatabaseModel.Formula
{
   /// <summary>
   /// Represents a parameter that can be assigned to a formula to obtain one or more
   /// parameter values that will eventually be used to calculate the formula value. It
   /// is an abstract class, and inheriting types are responsible for declaring a specific
   /// type of the parameter and holding the default value.
   /// </summary>
   public abstract class ParameterObject : ModelObjectBase, IParameterDefinition
   {
       protected ParameterObject(UnitOfWork unitOfWork) : base(unitOfWork)
       {
       }

      /// <summary>
      /// Cached on first read of TypeSafeParameterObjectID and never reset, so every later read
      /// returns the same wrapper instance.
      /// </summary>
      private ModelKey<ParameterObject> _typeSafeParameterObjectID;
      private FormulaObject _formulaObject;
      private string _name;
      private string _description;

      /// <summary>
      /// Gets the default parameter value as an object.
      /// </summary>
      [Xpo.NonPersistent]
      public abstract object DefaultValueAsObject { get; }

      /// <summary>
      /// This method is automatically called after constructing a persistent object.
      /// </summary>
      public override void AfterConstruction()
      {
         base.AfterConstruction();

         // Name is part of a unique index with FormulaObject, so two new parameters left with the
         // empty name on the same formula would collide on save.
         Name = string.Empty;
      }

      /// <summary>
      /// Gets self as typesafe ID.
      /// </summary>
      [Xpo.NonPersistent]
      public ModelKey<ParameterObject> TypeSafeParameterObjectID
      {
         get
         {
            if ( _typeSafeParameterObjectID == null )
            {
               // Built through an implicit conversion from this object; the null check makes the
               // conversion run once per instance.
               _typeSafeParameterObjectID = this;
            }

            return _typeSafeParameterObjectID;
         }
      }

      /// <summary>
      /// Gets or sets reference to the formula object to which this parameter is assigned.
      /// </summary>
      [Xpo.Association( "FormulaObject-ParameterObjects" )]
      public FormulaObject FormulaObject
      {
         get
         {
            return _formulaObject;
         }
         set
         {
            // The property name string must match the property exactly for XPO change tracking and
            // the association to update.
            SetPropertyValue( "FormulaObject", ref _formulaObject, value );
         }
      }

      /// <summary>
      /// Gets or sets a name of the parameter. This name is used in formulas to refer to
      /// the parameter.
      /// </summary>
      [Xpo.Indexed( nameof(FormulaObject), Unique = true )]
      [Xpo.Size( 64 )]
      public string Name
      {
         get
         {
            return _name;
         }
         set
         {
            // Name must stay unique per formula because the index covers FormulaObject and Name
            // together; it is stored in 64 characters at most.
            SetPropertyValue( "Name", ref _name, value );
         }
      }

      /// <summary>
      /// Gets or sets a description of the parameter.
      /// </summary>
      [Xpo.Size( 2048 )]
      public string Description
      {
         get
         {
            return _description;
         }
         set
         {
            SetPropertyValue( "Description", ref _description, value );
         }
      }
   }
}
