using System.Linq;
using System.ComponentModel;
using DevExpress.Xpo;
using System.Reflection;
using System.Windows;
using DevExpress.Data.Filtering;

public static class PersistenceHelper
{
    /// <summary>
    /// Helper method for bindings to ensure one-to-many onsistency. Ensures removal from old collection as well as
    /// adding to new collection.
    /// </summary>
    public static void SetReference<PX, PY>(PY obj, ref PX p, string otherPersistentPropertyName, PX value)
        where PX : PersistentBase where PY : PersistentBase
    {
        // Returning early on an unchanged value keeps the old owner's back-reference from being
        // cleared and set again.
        if (Equals(p, value)) { return; }
        PX oldp = p;
        p = value;
        // The field is assigned first so loading still stores it, but while XPO is loading the
        // inverse property is left untouched.
        if (obj.IsLoading) { return; }
        // The inverse property is looked up by name on PX, so a wrong name yields a null
        // descriptor here.
        PropertyDescriptor descr = TypeDescriptor.GetProperties(typeof(PX))[otherPersistentPropertyName];
        // remove from old collection
        if (obj == (PY)descr.GetValue(oldp)) { descr.SetValue(oldp, null); }
        // add to new collection
        if (p != null) { descr.SetValue(p, obj); }
    }
}
