/*
 * Copies a persistent object, and everything it reaches through references and aggregated
 * collections, into a target session. AdaptObjectOrCreateNew walks the graph recursively. It
 * records each source object with its copy in a map kept across all Copy calls, so a shared or
 * cyclic reference produces one copy. With the query flag set, an object that already has the same
 * key in the target session is reused and its properties overwritten.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DevExpress.Xpo;
using DevExpress.Xpo.Helpers;
using DevExpress.Xpo.Metadata;
using DevExpress.Xpo.Metadata.Helpers;

public sealed class ObjectGraphCopier {
	private readonly Dictionary<Object, Object> _sessionObjectMap;
	private readonly Session _sessionOld;
	private readonly Session _sessionNew;

	public ObjectGraphCopier(Session sessionOld, Session sessionNew) {
		_sessionObjectMap = new Dictionary<Object, Object>();
		_sessionOld = sessionOld;
		_sessionNew = sessionNew;
	}

	public T Copy<T>(T xpSimpleObject) where T : class, IXPSimpleObject {
		return Copy( xpSimpleObject, _sessionNew, false );
	}

	public T Copy<T>(T xpSimpleObject, Boolean tryQueryDatabaseBeforeObjectCreation) where T : class, IXPSimpleObject {
		return (T) AdaptObjectOrCreateNew( xpSimpleObject, _sessionNew, tryQueryDatabaseBeforeObjectCreation );
	}

	public Object Copy(IXPSimpleObject xpSimpleObject) {
		return AdaptObjectOrCreateNew( xpSimpleObject, _sessionNew, false );
	}

	public Object Copy(IXPSimpleObject xpSimpleObject, Boolean tryQueryDatabaseBeforeObjectCreation) {
		return AdaptObjectOrCreateNew( xpSimpleObject, _sessionNew, tryQueryDatabaseBeforeObjectCreation );
	}

	public T Copy<T>(T xpSimpleObject, Session sessionNew, Boolean tryQueryDatabaseBeforeObjectCreation) where T : class, IXPSimpleObject {
		return (T) AdaptObjectOrCreateNew( xpSimpleObject, sessionNew, tryQueryDatabaseBeforeObjectCreation );
	}

	private Object AdaptObjectOrCreateNew(IXPSimpleObject xpSimpleObject, Session sessionNew, Boolean tryQueryDatabaseBeforeObjectCreation) {
		if (xpSimpleObject == null)
			return null;
		// Returns the copy already made for a visited object, which also ends recursion on cycles.
		if (_sessionObjectMap.ContainsKey( xpSimpleObject ))
			return _sessionObjectMap[xpSimpleObject];

		XPClassInfo xpClass = sessionNew.GetClassInfo( xpSimpleObject.GetType() );
		Object pendingClonedObject = null;
		if( tryQueryDatabaseBeforeObjectCreation ) {
			var objectKey = ((ISessionProvider) xpSimpleObject).Session.GetKeyValue( xpSimpleObject );
			pendingClonedObject = sessionNew.GetObjectByKey( xpClass, objectKey );
		}
		if (pendingClonedObject == null)
			pendingClonedObject = xpClass.CreateNewObject( sessionNew );
		// The object is mapped before its properties are copied, so a reference back to it during
		// the recursion below finds this copy instead of creating a second one.
		_sessionObjectMap.Add( xpSimpleObject, pendingClonedObject );
		foreach (XPMemberInfo info in xpClass.PersistentProperties) {
			// Service fields and the key are skipped, so the copy keeps its own key value.
			if(info is ServiceField)
				continue;
			if (info.IsKey)
				continue;
			Object newValue;
			if (info.ReferenceType != null) {
				var currentValue = info.GetValue( pendingClonedObject );
				// Without the query flag, a reference already set on the new copy is kept.
				// Otherwise the source's referenced object is copied recursively.
				if( currentValue != null && !tryQueryDatabaseBeforeObjectCreation ) {
					newValue = currentValue;
				} else {
					newValue = AdaptObjectOrCreateNew( (IXPSimpleObject) info.GetValue( xpSimpleObject ), sessionNew, tryQueryDatabaseBeforeObjectCreation );
				}
			}
			else {
				newValue = info.GetValue( xpSimpleObject );
			}
			info.SetValue( pendingClonedObject, newValue );
		}
		//set aggregated properties values
		foreach( XPMemberInfo memberInfo in xpClass.CollectionProperties ) {
			if (!memberInfo.HasAttribute( typeof( AggregatedAttribute ) ))
				continue;
			var target = (XPBaseCollection) memberInfo.GetValue( pendingClonedObject );
			// Iterates over an ArrayList snapshot of the source collection rather than the
			// collection itself.
			foreach( IXPSimpleObject value in new ArrayList( (XPBaseCollection) memberInfo.GetValue( xpSimpleObject ) ) ) {
				target.BaseAdd( AdaptObjectOrCreateNew( value, sessionNew, tryQueryDatabaseBeforeObjectCreation ) );
			}
		}
		return pendingClonedObject;
	}
}
