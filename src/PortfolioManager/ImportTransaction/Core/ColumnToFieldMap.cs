/*
 * Pairs one source column name, fixed at construction, with the field type it is assigned and an
 * optional parameter text.
 */
namespace PortfolioManager.ImportTransaction.Core
{
   using PortfolioManager.DatabaseModel.ImportTransaction;
   using Util.Binding;

   public class ColumnToFieldMap : SimpleBindableObject
   {
      private readonly string columnName;
      private FieldType? fieldType;
      private string parameterValue;

      public ColumnToFieldMap(string columnName)
      {
         this.columnName = columnName;
      }

      public string ColumnName => columnName;

      /// <summary>
      /// Null means no field has been chosen for the column; setting it goes through SetProperty so
      /// bindings are notified.
      /// </summary>
      public FieldType? FieldType
      {
         get => fieldType;
         set => SetProperty(ref fieldType, value, () => GetPropertyName(() => FieldType), new { FieldType });
      }

      /// <summary>
      /// Assigned directly, bypassing SetProperty, unlike FieldType.
      /// </summary>
      public string ParameterValue
      {
         get => parameterValue;
         set => parameterValue = value;
      }
   }
}
