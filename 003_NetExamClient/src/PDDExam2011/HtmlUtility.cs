/*
 * Maps a path taken from an article's img src to a file path. Paths with ".." or a Docs folder,
 * and bare HTML file names, are rebased onto the folder of the calling assembly's location;
 * anything else passes through unchanged.
 */
using System.IO;
using System.Reflection;

namespace PDDExam2011
{
    public static class HtmlUtility
    {
        public static string GetPath(string str)
        {
            if (str.Contains(".."))
            {
                // Every ".." is replaced, so ..\img\a.png becomes <assembly dir>\Docs\img\a.png.
                return str.Replace("..", Path.GetDirectoryName(Assembly.GetCallingAssembly().Location) + "\\Docs");
            }
            var inputDirectory = Path.GetDirectoryName(str);
            if (inputDirectory != null && inputDirectory.ToUpperInvariant().Contains("DOCS"))
            {
                // A path such as Docs\img\a.png is joined to the assembly directory as it stands.
                str = Path.Combine(Path.GetDirectoryName(Assembly.GetCallingAssembly().Location), str);
                return str;
            }
            else
            {
                // A bare name such as page.html becomes <assembly dir>\Docs\page.html. Other
                // extensions come back unchanged and so resolve against the current directory.
                var extGuess = Path.GetExtension(Path.GetFileName(str));
                if (extGuess == ".htm" || extGuess == ".html" || extGuess == ".xhtml")
                {
                    str = Path.GetDirectoryName(Assembly.GetCallingAssembly().Location) + "\\" + "Docs" + "\\" + str;
                    return str;
                }

                return str;
            }


        }
    }
}
