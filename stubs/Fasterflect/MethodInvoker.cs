// Stand-in for the Fasterflect library: a working replacement over System.Reflection for the
// MethodInvoker delegate and the MethodInfo.DelegateForCallMethod() extension the program calls.
using System.Reflection;

namespace Fasterflect
{
    /// <summary>Calls a method on a target (null for a static method) with the given arguments.</summary>
    public delegate object MethodInvoker(object target, params object[] parameters);

    public static class MethodInfoExtensions
    {
        /// <summary>A delegate that calls <paramref name="method"/> by reflection.</summary>
        public static MethodInvoker DelegateForCallMethod(this MethodInfo method)
        {
            return new MethodInvoker(method.Invoke);
        }
    }
}
