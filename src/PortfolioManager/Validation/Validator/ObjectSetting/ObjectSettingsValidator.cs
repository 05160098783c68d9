/*
 * Checks editable settings against each other. Every setting's name and current value go into one
 * dictionary, and each setting validates itself against it, so a rule can read sibling values.
 * Each result that has text becomes an error under the given heading.
 */
using PortfolioManager.ObjectSetting;
using PortfolioManager.Resources;
using FluentValidation;
using System.Collections.Generic;
using System.Linq;

namespace PortfolioManager.Validation.Validator.ObjectSetting
{
    public sealed class ObjectSettingsValidator
    : ValidatorBase
    {
        public ObjectSettingsValidator(string errorMessage, IReadOnlyCollection<ISettingEditable2> objectSettingsValidations)
        {
            // ToDictionary throws ArgumentException if two settings share a SettingPropertyName.
            var dictionary = objectSettingsValidations.ToDictionary(objectSettingsValidation => objectSettingsValidation.SettingPropertyName, objectSettingsValidation => objectSettingsValidation.SettingPropertyValueAsObject);
            foreach (var objectSettingsValidation in objectSettingsValidations)
            {
                var validatePropertyExecution = objectSettingsValidation.Validate(dictionary);
                if (validatePropertyExecution.HasText)
                {
                    this.AddError(errorMessage, validatePropertyExecution.Text);
                }
            }
        }
    }
}
