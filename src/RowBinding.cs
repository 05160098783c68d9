/// <summary>
/// Wraps one item of type T as a table row, keeping the item unchanged alongside 25 untyped cells,
/// Column0 to Column24, which start out null. Callers construct a row with its item, then fill
/// cells either through the named properties or by passing a property name string to
/// SetColumnValue. Both routes go through the same setters, so every cell write reaches the base
/// class's SetProperty. The item exposed by Source cannot be replaced after construction, while the
/// cells can be overwritten any number of times.
/// </summary>
public sealed class RowBinding<T> : PortfolioManager.Util.Binding.SimpleBindableObject {
    /// <summary>
    /// Set once in the constructor and never reassigned; it is whatever the caller passed in,
    /// including null when T allows it.
    /// </summary>
    private readonly T source;
    /// <summary>
    /// Backing stores for the 25 cells, numbered to match Column0 to Column24. They hold object, so
    /// any value or boxed struct fits and no type is checked here.
    /// </summary>
    private object column0;
    private object column1;
    private object column2;
    private object column3;
    private object column4;
    private object column5;
    private object column6;
    private object column7;
    private object column8;
    private object column9;
    private object column10;
    private object column11;
    private object column12;
    private object column13;
    private object column14;
    private object column15;
    private object column16;
    private object column17;
    private object column18;
    private object column19;
    private object column20;
    private object column21;
    private object column22;
    private object column23;
    private object column24;

    /// <summary>
    /// Stores the item only; all cells remain null until a setter or SetColumnValue assigns them.
    /// </summary>
    public RowBinding(T src) {
        this.source = src;
    }

    /// <summary>
    /// Read-only view of the wrapped item, returning the same reference that was given to the
    /// constructor.
    /// </summary>
    public T Source {
        get { return source; }
    }

    /// <summary>
    /// Each cell property reads its field directly, but its setter hands the write to SetProperty
    /// rather than assigning the field itself.
    /// </summary>
    public object Column0 {
        get { return column0; }
        set {
            // SetProperty receives the field by ref, so it decides whether and when column0
            // changes. It also receives a lambda that resolves the property name through
            // GetPropertyName on demand, and an anonymous object that reads Column0 before
            // SetProperty runs and so captures the value held before this write.
            SetProperty(ref column0, value, () => GetPropertyName(() => Column0), new { Column0 });
        }
    }
    public object Column1 {
        get { return column1; }
        set {
            SetProperty(ref column1, value, () => GetPropertyName(() => Column1), new { Column1 });
        }
    }
    public object Column2 {
        get { return column2; }
        set {
            SetProperty(ref column2, value, () => GetPropertyName(() => Column2), new { Column2 });
        }
    }
    public object Column3 {
        get { return column3; }
        set {
            SetProperty(ref column3, value, () => GetPropertyName(() => Column3), new { Column3 });
        }
    }
    /// <summary>
    /// Column4 onward use the same setter pattern as Column0, written on one line; only the field
    /// and the property named in the lambda and the anonymous object differ.
    /// </summary>
    public object Column4 { get { return column4; } set { SetProperty(ref column4, value, () => GetPropertyName(() => Column4), new { Column4 }); } }
    public object Column5 { get { return column5; } set { SetProperty(ref column5, value, () => GetPropertyName(() => Column5), new { Column5 }); } }
    public object Column6 { get { return column6; } set { SetProperty(ref column6, value, () => GetPropertyName(() => Column6), new { Column6 }); } }
    public object Column7 { get { return column7; } set { SetProperty(ref column7, value, () => GetPropertyName(() => Column7), new { Column7 }); } }
    public object Column8 { get { return column8; } set { SetProperty(ref column8, value, () => GetPropertyName(() => Column8), new { Column8 }); } }
    public object Column9 { get { return column9; } set { SetProperty(ref column9, value, () => GetPropertyName(() => Column9), new { Column9 }); } }
    public object Column10 { get { return column10; } set { SetProperty(ref column10, value, () => GetPropertyName(() => Column10), new { Column10 }); } }
    public object Column11 { get { return column11; } set { SetProperty(ref column11, value, () => GetPropertyName(() => Column11), new { Column11 }); } }
    public object Column12 { get { return column12; } set { SetProperty(ref column12, value, () => GetPropertyName(() => Column12), new { Column12 }); } }
    public object Column13 { get { return column13; } set { SetProperty(ref column13, value, () => GetPropertyName(() => Column13), new { Column13 }); } }
    public object Column14 { get { return column14; } set { SetProperty(ref column14, value, () => GetPropertyName(() => Column14), new { Column14 }); } }
    public object Column15 { get { return column15; } set { SetProperty(ref column15, value, () => GetPropertyName(() => Column15), new { Column15 }); } }
    public object Column16 { get { return column16; } set { SetProperty(ref column16, value, () => GetPropertyName(() => Column16), new { Column16 }); } }
    public object Column17 { get { return column17; } set { SetProperty(ref column17, value, () => GetPropertyName(() => Column17), new { Column17 }); } }
    public object Column18 { get { return column18; } set { SetProperty(ref column18, value, () => GetPropertyName(() => Column18), new { Column18 }); } }
    public object Column19 { get { return column19; } set { SetProperty(ref column19, value, () => GetPropertyName(() => Column19), new { Column19 }); } }
    public object Column20 { get { return column20; } set { SetProperty(ref column20, value, () => GetPropertyName(() => Column20), new { Column20 }); } }
    public object Column21 { get { return column21; } set { SetProperty(ref column21, value, () => GetPropertyName(() => Column21), new { Column21 }); } }
    public object Column22 { get { return column22; } set { SetProperty(ref column22, value, () => GetPropertyName(() => Column22), new { Column22 }); } }
    public object Column23 { get { return column23; } set { SetProperty(ref column23, value, () => GetPropertyName(() => Column23), new { Column23 }); } }
    /// <summary>
    /// Last cell; a name such as "Column25" has no property and no matching case in SetColumnValue.
    /// </summary>
    public object Column24 { get { return column24; } set { SetProperty(ref column24, value, () => GetPropertyName(() => Column24), new { Column24 }); } }

    /// <summary>
    /// Lets callers that only know a column's name as a string, such as "Column7", write that cell.
    /// Matching is exact and case-sensitive, so "column7" or " Column7" match nothing. A null or
    /// unknown name falls through every case and returns without any change or error.
    /// </summary>
    public void SetColumnValue(string property, object value) {
        switch (property) {
            case "Column0":
                // Assigning through the property rather than the field makes a by-name write reach
                // SetProperty, just as a direct property assignment does.
                Column0 = value;
                break;
            case "Column1":
                Column1 = value;
                break;
            case "Column2":
                Column2 = value;
                break;
            case "Column3":
                Column3 = value;
                break;
            case "Column4":
                Column4 = value;
                break;
            case "Column5":
                Column5 = value;
                break;
            case "Column6":
                Column6 = value;
                break;
            case "Column7":
                Column7 = value;
                break;
            case "Column8":
                Column8 = value;
                break;
            case "Column9":
                Column9 = value;
                break;
            case "Column10":
                Column10 = value;
                break;
            case "Column11":
                Column11 = value;
                break;
            case "Column12":
                Column12 = value;
                break;
            case "Column13":
                Column13 = value;
                break;
            case "Column14":
                Column14 = value;
                break;
            case "Column15":
                Column15 = value;
                break;
            case "Column16":
                Column16 = value;
                break;
            case "Column17":
                Column17 = value;
                break;
            case "Column18":
                Column18 = value;
                break;
            case "Column19":
                Column19 = value;
                break;
            case "Column20":
                Column20 = value;
                break;
            case "Column21":
                Column21 = value;
                break;
            case "Column22":
                Column22 = value;
                break;
            case "Column23":
                Column23 = value;
                break;
            // Cases cover exactly Column0 to Column24, one per property; a new column needs a
            // field, a property and a case here, or name-based writes to it will be silently
            // dropped.
            case "Column24":
                Column24 = value;
                break;
        }
    }
}
