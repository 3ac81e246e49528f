// Stand-in for the UnityScript.Lang runtime: the pieces that the converted UnityScript code calls.
namespace UnityScript.Lang
{
    public static class Extensions
    {
        public static int get_length(System.Array array) { return array.Length; }
    }

    public static class UnityBuiltins
    {
        public static int parseInt(float value) { return (int)value; }
        public static int parseInt(int value) { return value; }
    }
}
