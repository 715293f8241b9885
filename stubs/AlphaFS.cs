// Stand-in for the AlphaFS package off Windows, where its Directory.GetFiles throws (it calls
// Windows's kernel32): only the two members AddPopup calls, each handed on to System.IO.
namespace Alphaleonis.Win32.Filesystem
{
    public static class Path
    {
        public static string GetExtension(string path)
        {
            return System.IO.Path.GetExtension(path);
        }
    }

    public static class Directory
    {
        public static string[] GetFiles(string path, string searchPattern)
        {
            return System.IO.Directory.GetFiles(path, searchPattern);
        }
    }
}
