/// <summary>
/// Same signature as CreateHandler: sender and calculation context in, ValueResult out.
/// </summary>
internal delegate ValueResult ValueFactory(object sender, CalculationContextArgs args);
