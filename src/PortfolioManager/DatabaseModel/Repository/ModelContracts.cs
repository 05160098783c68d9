using FluentValidation.Results;

/// <summary>
/// A model object with an Order that lists sort by and that can be moved up and down.
/// </summary>
public interface IOrderable
{
    int Order { get; set; }
}

/// <summary>
/// What was last done to an object being edited.
/// </summary>
public enum SaveState
{
    None,
    Saved,
    Updated,
    Deleted,
}

/// <summary>
/// An object that checks its own rules.
/// </summary>
public interface IValidatingObject
{
    ValidationResult SelfValidate();
}

/// <summary>
/// A stored parameter of a formula.
/// </summary>
public interface IParameterDefinition
{
}
