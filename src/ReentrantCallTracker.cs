/*
 * Tracks nested calls: a stack records entry order while a dictionary counts how deeply each
 * signature is currently re-entered, so Enter and Leave must be paired in last-in-first-out order.
 */
using System.Linq;

internal sealed class ReentrantCallTracker : IIndexedSource
{
    private readonly System.Collections.Generic.Stack<FunctionSignature> callStack;

    private readonly System.Collections.Generic.Dictionary<FunctionSignature, int> depths;

    public ReentrantCallTracker()
    {
        callStack = new System.Collections.Generic.Stack<FunctionSignature>();
        ItemKeyComparer comparer = new ItemKeyComparer();
        // Which signatures count as the same for depth counting is decided by ItemKeyComparer.
        depths = new System.Collections.Generic.Dictionary<FunctionSignature, int>(comparer);
    }

    /// <summary>
    /// Returns the re-entry depth: 0 for the first active call of a signature, 1 for a second
    /// nested call, and so on.
    /// </summary>
    public int Enter(FunctionSignature signature)
    {
        callStack.Push(signature);
        if (depths.ContainsKey(signature))
        {
            int depth = depths[signature] + 1;
            depths[signature] = depth;
            return depth;
        }

        depths.Add(signature, 0);
        return 0;
    }

    public FunctionSignature Leave()
    {
        FunctionSignature signature = callStack.Pop();
        // Depth 0 means the outermost active call, so the entry is removed, and depths keeps only
        // signatures still on the stack.
        if (depths[signature] == 0)
        {
            depths.Remove(signature);
        }
        else
        {
            depths[signature] = depths[signature] - 1;
        }

        return signature;
    }

    public FunctionSignature GetItemAt()
    {
        return callStack.Peek();
    }

    public int Count
    {
        get
        {
            return callStack.Count;
        }
    }

    public void Reset()
    {
        callStack.Clear();
        depths.Clear();
    }

    public override string ToString()
    {
        string separator = StringResolver.GetString(-997460532);
        // Stack enumeration runs from top to bottom, so Reverse puts the outermost call first.
        return string.Join(separator, callStack.Select(signature => signature.ToString()).Reverse());
    }
}
