/// <summary>
/// Callback signature taking a sender and calculation context arguments, returning a ValueResult.
/// </summary>
internal delegate ValueResult CreateHandler(object sender, CalculationContextArgs args);
