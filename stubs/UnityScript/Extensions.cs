// Stand-in for UnityScript's runtime library (UnityScript.Lang): the one helper the game's scripts call.
namespace UnityScript.Lang
{
    public static class Extensions
    {
        public static int get_length(System.Array array) => array.Length;
    }
}
