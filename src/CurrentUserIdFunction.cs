/*
 * A DevExpress criteria function that yields the Oid of a user key fixed at construction. Evaluate
 * ignores its operands, ResultType reports long, and Format writes the same Oid as text.
 */
using System;
using DevExpress.Data.Filtering;
using PortfolioManager.DatabaseModel;

public sealed class CurrentUserIdFunction : ICustomFunctionOperatorFormattable, ICustomFunctionOperator
{
	private readonly ModelKey<UserObject> userObject;

	public CurrentUserIdFunction(ModelKey<UserObject> userObject)
	{
		this.userObject = userObject;
	}

	public ModelKey<UserObject> GetUser() => this.userObject;

	public object Evaluate(params object[] operands) => GetUser().Oid;

	public string Name => "CurrentUserObjectId";

	public Type ResultType(params Type[] operands) => typeof(long);

	string ICustomFunctionOperatorFormattable.Format(Type type, string[] operandsAsStringArray) => GetUser().Oid.ToString();
}
