using DevExpress.Xpo;
using PortfolioManager.Formula.Parameter;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Xpo = DevExpress.Xpo;

namespace PortfolioManager.DatabaseModel.Formula
{
   /// <summary>
   /// Represents a set of formula parameter values used in testing.
   /// </summary>
   public class TestingDataObject : ModelObjectBase
   {
       public TestingDataObject(UnitOfWork unitOfWork) : base(unitOfWork)
       {
       }

      /// <summary>
      /// Cached on first read of TypeSafeTestingDataObjectID and kept for the life of the instance.
      /// </summary>
      private ModelKey<TestingDataObject> _typeSafeTestingDataObjectID;
      private string _name;
      private int _domainKey;
      private string _description;

      /// <summary>
      /// This method is automatically called after constructing a persistent object.
      /// </summary>
      public override void AfterConstruction()
      {
         base.AfterConstruction();

         // Name carries a unique index across all testing data objects, so only one of them can be
         // saved with the empty name left here.
         Name = string.Empty;
      }

      /// <summary>
      /// Gets self as typesafe ID.
      /// </summary>
      [Xpo.NonPersistent]
      public ModelKey<TestingDataObject> TypeSafeTestingDataObjectID
      {
         get
         {
            if ( _typeSafeTestingDataObjectID == null )
            {
               _typeSafeTestingDataObjectID = this;
            }

            return _typeSafeTestingDataObjectID;
         }
      }

      /// <summary>
      /// Gets a list containing testing values for all parameters of this data object.
      /// </summary>
      [Xpo.Aggregated]
      [Xpo.Association( "TestingDataObject-TestingValueObjects" )]
      public IList<TestingValueObject> TestingValueObjects
      {
         // Aggregated, so the testing values are owned by this set and are deleted together with
         // it.
         get { return GetList<TestingValueObject>( StringResolver.GetString( -997504320 ) ); }
      }

      /// <summary>
      /// Gets or sets a name of the testing data object.
      /// </summary>
      [Xpo.Size( 64 )]
      [Xpo.Indexed( Unique = true )]
      public string Name
      {
         get
         {
            return _name;
         }
         set
         {
            SetPropertyValue( "Name", ref _name, value );
         }
      }

      /// <summary>
      /// Gets the domain entry of specified type. If domain does not exist, <see cref="InvalidOperationException"/> is thrown.
      /// </summary>
      [Xpo.NonPersistent]
      [Label( "DomainKey" )]
      public BaseDomainEntry BaseDomainEntry
      {
         get
         {
            BaseDomainEntry baseDomainEntry;

            // The lookup happens on every read and nothing is cached, so a DomainKey missing from
            // the catalog throws each time the property is read.
            if ( DomainCatalog.GetInstance().TryGetEntryById( DomainKey, out baseDomainEntry ) )
            {
               return baseDomainEntry;
            }

            throw new InvalidOperationException( "Wrong domain ID" );
         }
      }

      /// <summary>
      /// Gets the domain entry. If domain does not exist, <see cref="InvalidOperationException"/> is thrown.
      /// </summary>
      [Xpo.NonPersistent]
      [Label( "DomainKey" )]
      public DomainEntryBase DomainEntry
      {
         get
         {
            // Uses the domains-by-id dictionary rather than TryGetEntryById, so the two properties
            // can return different entry types for the same key.
            ReadOnlyDictionary<int, DomainEntryBase> domains = DomainCatalog.GetInstance().GetDomainsById();
            DomainEntryBase domainEntry;

            if ( domains.TryGetValue( DomainKey, out domainEntry ) )
            {
               return domainEntry;
            }

            // DomainKey is an int, so a new object keeps 0 until it is set; this throws whenever
            // that key is absent from the catalog.
            throw new InvalidOperationException( "Wrong domain ID" );
         }
      }

      /// <summary>
      /// Gets or sets the key of the associated domain.
      /// </summary>
      public int DomainKey
      {
         get
         {
            return _domainKey;
         }
         set
         {
            // Neither domain property validates the key when it is set; an unknown key only fails
            // later, when one of them is read.
            SetPropertyValue( "DomainKey", ref _domainKey, value );
         }
      }

      /// <summary>
      /// A text description.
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
