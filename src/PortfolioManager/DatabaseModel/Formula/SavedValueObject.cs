using DevExpress.Xpo;
using Xpo = DevExpress.Xpo;

namespace PortfolioManager.DatabaseModel.Formula
{
   /// <summary>
   /// Represents a value that can be assigned to a formula parameter or a custom grid column
   /// to obtain the value of the corresponding formula parameter or grid column in a testing setting.
   /// It is an abstract class, and inheriting types are responsible for declaring a specific
   /// type of the value.
   /// </summary>
   public abstract class SavedValueObject : ModelObjectBase, ISavedValueSource
   {
       protected SavedValueObject(UnitOfWork unitOfWork) : base(unitOfWork)
       {
       }

      /// <summary>
      /// Cached on first read of TypeSafeSavedValueObjectID and kept for the life of the instance.
      /// </summary>
      private ModelKey<SavedValueObject> _typeSafeSavedValueObjectID;
      private UserObject _userObject;
      private OutputFieldFormulaObject _outputFieldFormulaObject;
      private CustomGridColumnObject _customGridColumnObject;
      private TradeExpenseFormulaObject _tradeExpenseFormulaObject;
      private CurrencyConversionMapObject _currencyConversionMapObject;
      private AlertObject _conditionFormulaAlertObject;
      private AlertObject _messageFormulaAlertObject;
      /// <summary>
      /// Persisted next to the owner references; nothing here checks that it agrees with whichever
      /// owner reference is set.
      /// </summary>
      private SavedValueOwnerType _savedValueOwnerType;

      /// <summary>
      /// Gets the saved value as an object.
      /// </summary>
      [Xpo.NonPersistent]
      public abstract object ValueAsObject { get; }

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
      public ModelKey<SavedValueObject> TypeSafeSavedValueObjectID
      {
         get
         {
            if ( _typeSafeSavedValueObjectID == null )
            {
               // Built through an implicit conversion from this object; the null check makes the
               // conversion run once per instance.
               _typeSafeSavedValueObjectID = this;
            }

            return _typeSafeSavedValueObjectID;
         }
      }

      /// <summary>
      /// Gets or sets the associated user.
      /// </summary>
      [Xpo.Association( "UserObject-SavedValueObjects" )]
      public UserObject UserObject
      {
         get
         {
            return _userObject;
         }
         set
         {
            // Each setter passes its own property name as a string, which must match the property
            // for XPO change tracking and associations.
            SetPropertyValue( "UserObject", ref _userObject, value );
         }
      }

      /// <summary>
      /// Gets or sets the associated output field formula object. It must be assigned if the
      /// saved value object will be a value of output field formula parameter.
      /// </summary>
      [Xpo.Association( "OutputFieldFormulaObject-SavedValueObjects" )]
      public OutputFieldFormulaObject OutputFieldFormulaObject
      {
         get
         {
            return _outputFieldFormulaObject;
         }
         set
         {
            SetPropertyValue( "OutputFieldFormulaObject", ref _outputFieldFormulaObject, value );
         }
      }

      /// <summary>
      /// Gets or sets the associated custom grid column object. It must be assigned if the
      /// saved value object will be a value of a custom grid column formula parameter.
      /// </summary>
      [Xpo.Association( "CustomGridColumnObject-SavedValueObjects" )]
      public CustomGridColumnObject CustomGridColumnObject
      {
         get
         {
            return _customGridColumnObject;
         }
         set
         {
            SetPropertyValue( "CustomGridColumnObject", ref _customGridColumnObject, value );
         }
      }

      /// <summary>
      /// Gets or sets the associated trade expense formula object. It must be assigned
      /// if the saved value object will be a value of a trade expense formula parameter.
      /// </summary>
      [Xpo.Association( "TradeExpenseFormulaObject-SavedValueObjects" )]
      public TradeExpenseFormulaObject TradeExpenseFormulaObject
      {
         get
         {
            return _tradeExpenseFormulaObject;
         }
         set
         {
            SetPropertyValue( "TradeExpenseFormulaObject", ref _tradeExpenseFormulaObject, value );
         }
      }

      /// <summary>
      /// Gets or sets the associated currency conversion map object.
      /// </summary>
      [Xpo.Association( "CurrencyConversionMapObject-SavedValueObjects" )]
      public CurrencyConversionMapObject CurrencyConversionMapObject
      {
         get
         {
            return _currencyConversionMapObject;
         }
         set
         {
            // Unlike the other owner references, the summary states no condition for when this one
            // must be assigned.
            SetPropertyValue( "CurrencyConversionMapObject", ref _currencyConversionMapObject, value );
         }
      }

      /// <summary>
      /// Gets or sets the associated alert object. It must be assigned if the
      /// saved value object will be a value of a condition formula parameter of the
      /// alert object.
      /// </summary>
      [Xpo.Association( "ConditionFormulaAlertObject-ConditionFormulaSavedValueObjects" )]
      public AlertObject ConditionFormulaAlertObject
      {
         get
         {
            return _conditionFormulaAlertObject;
         }
         set
         {
            // Condition and message formula values point to AlertObject through two separate
            // associations, so one alert keeps two distinct collections of saved values.
            SetPropertyValue( "ConditionFormulaAlertObject", ref _conditionFormulaAlertObject, value );
         }
      }

      /// <summary>
      /// Gets or sets the associated alert object. It must be assigned if the
      /// saved value object will be a value of a message formula parameter of the
      /// alert object.
      /// </summary>
      [Xpo.Association( "MessageFormulaAlertObject-MessageFormulaSavedValueObjects" )]
      public AlertObject MessageFormulaAlertObject
      {
         get
         {
            return _messageFormulaAlertObject;
         }
         set
         {
            SetPropertyValue( "MessageFormulaAlertObject", ref _messageFormulaAlertObject, value );
         }
      }

      /// <summary>
      /// Gets or sets the saved value owner type.
      /// </summary>
      public SavedValueOwnerType SavedValueOwnerType
      {
         get
         {
            return _savedValueOwnerType;
         }
         set
         {
            SetPropertyValue( "SavedValueOwnerType", ref _savedValueOwnerType, value );
         }
      }
   }
}
