/*
 * Parses a JSON string once at construction and keeps its top-level child tokens as a list,
 * together with the view host passed to the base.
 */
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

public sealed class JsonTokenCommand : ModelHolderBase<IViewHost>
{
	private readonly IReadOnlyList<JToken> mJsonTokens;

	public JsonTokenCommand(IViewHost viewHost, string json)
		: base(viewHost)
	{
		// Invalid JSON makes JToken.Parse throw here. For an object the list holds its properties;
		// for an array, its elements.
		this.mJsonTokens = JToken.Parse(json).ToList();
	}

	public IReadOnlyList<JToken> JsonTokens
	{
		get { return this.mJsonTokens; }
	}
}
