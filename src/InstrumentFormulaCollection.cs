using System.Collections;
using System.Collections.Generic;

/// <summary>
/// The program's list type: a List&lt;T&gt; whose enumerator is a named struct, so callers can
/// hold it in a using block.
/// </summary>
public class InstrumentFormulaCollection<T> : List<T>
{
    public InstrumentFormulaCollection()
    {
    }

    public InstrumentFormulaCollection(IEnumerable<T> collection)
        : base(collection)
    {
    }

    public InstrumentFormulaCollection(int capacity)
        : base(capacity)
    {
    }

    public new HandlerSetEnumerator GetEnumerator()
    {
        return new HandlerSetEnumerator(base.GetEnumerator());
    }

    public struct HandlerSetEnumerator : IEnumerator<T>
    {
        private List<T>.Enumerator inner;

        internal HandlerSetEnumerator(List<T>.Enumerator inner)
        {
            this.inner = inner;
        }

        public T Current => inner.Current;

        object IEnumerator.Current => inner.Current;

        public bool MoveNext()
        {
            return inner.MoveNext();
        }

        public void Reset()
        {
            ((IEnumerator)inner).Reset();
        }

        public void Dispose()
        {
            inner.Dispose();
        }
    }
}
