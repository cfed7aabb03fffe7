// Stand-in for the Boo.Lang runtime library: the callable interface and the runtime operators
// that the compiled scripts call.
namespace Boo.Lang
{
    public interface ICallable
    {
        object Call(object[] args);
    }
}

namespace Boo.Lang.Runtime
{
    public static class RuntimeServices
    {
        /// <summary>Boo's + on a string and any value joins their texts.</summary>
        public static string op_Addition(object lhs, object rhs) => string.Concat(lhs, rhs);
        public static bool EqualityOperator(object lhs, object rhs) =>
            lhs is UnityEngine.Object || rhs is UnityEngine.Object ? (UnityEngine.Object)lhs == (UnityEngine.Object)rhs : Equals(lhs, rhs);
    }
}
