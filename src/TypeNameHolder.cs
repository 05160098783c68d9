/*
 * Pairs a type with its TypeNameMap name. The lookup is wrapped in a lambda given to
 * DeferredValue, so the constructor never calls TypeNameMap itself.
 */
using System;

public sealed class TypeNameHolder {
	private readonly Type m_TargetType;
	private readonly DeferredValue<string> m_PrettyName;

	public TypeNameHolder( Type targetType ) {
		m_TargetType = targetType;
		m_PrettyName = new DeferredValue<string>( () => TypeNameMap.GetTypeName( targetType ) );
	}

	public Type GetTargetType() {
		return m_TargetType;
	}

	public string TypePrettyPrinted {
		get {
			return m_PrettyName.Value;
		}
	}
}
