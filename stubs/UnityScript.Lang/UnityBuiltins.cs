// Stand-in for the UnityScript.Lang runtime library: the number parsing built-ins.
using System.Globalization;

namespace UnityScript.Lang
{
    public static class UnityBuiltins
    {
        public static int parseInt(string value) => int.Parse(value, CultureInfo.InvariantCulture);
        public static int parseInt(float value) => (int)value;
        public static float parseFloat(string value) => float.Parse(value, CultureInfo.InvariantCulture);
        public static float parseFloat(int value) => value;
        public static float parseFloat(float value) => value;
    }
}
