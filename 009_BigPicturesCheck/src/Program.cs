/*
 * Checks a data directory, given as the first argument, to decide whether a stored picture is the
 * big or the small version, and returns the answer as the process exit code. The database path
 * comes from a settings XML file, or else from database.sdf (treated as an archive) or
 * content.sdf. It then reads one image blob and classifies it by its byte length. Any exception,
 * including a missing argument, returns Dontknow (0).
 */
using System;
using System.IO;
using System.Data.SqlServerCe;
using System.Xml;

namespace BigPicturesCheck
{
    /// <summary>
    /// These values double as exit codes: zero means unknown, and the two negative values mean
    /// small or big.
    /// </summary>
    enum Image
    {
        Dontknow = 0,
        Small = -1,
        Big = -2
    }

    class Program
    {
        static int Main(string[] args)
        {
            try
            {
                string filename = null;

                // Ищем настройки
                if (File.Exists(args[0] + "\\NetExamSettings.stts"))
                {
                    // Считаем файл настроек
                    XmlDocument root = new XmlDocument();
                    root.Load(args[0] + "\\NetExamSettings.stts");
                    if (root.DocumentElement != null)
                    {
                        // Считаем путь к БД
                        XmlNodeList filenames = root.DocumentElement.GetElementsByTagName("DBPath");
                        // Only the first DBPath element is used. If there is none, filename stays
                        // null and the fallbacks below apply.
                        if (filenames[0] != null)
                        {
                            filename = filenames[0].InnerText;
                        }
                    }
                }

                // This is set only when database.sdf is chosen, and then the query also filters on
                // isArchive = 0.
                bool isArchive = false;
                // не нашли настроек
                if ((filename == null) && (File.Exists(args[0] + "\\database.sdf")))
                {
                    filename = args[0] + "\\database.sdf";
                    isArchive = true;
                }
                if ((filename == null) && (File.Exists(args[0] + "\\content.sdf")))
                {
                    filename = args[0] + "\\content.sdf";
                }
                // File.Exists returns false for null, so finding no database gives Small, not
                // Dontknow.
                if (File.Exists(filename))
                {
                    using (SqlCeConnection conn = new SqlCeConnection("Data Source=" + filename + ";Persist Security Info=True; Max Buffer Size=1024; Temp File Max Size=1024; Max Database Size=2048;Password=DATABASE_PASSWORD_PLACEHOLDER"))
                    {
                        conn.Open();
                        using (SqlCeCommand cmd = conn.CreateCommand())
                        {
                            cmd.CommandText = "SELECT bigImage FROM Images WHERE name LIKE N'Img\\Off\\01\\01_02.jpg'";
                            if (isArchive)
                                cmd.CommandText += " and isArchive = 0";
                            using (SqlCeDataReader reader = cmd.ExecuteReader())
                            {
                                // Only the first row is examined: a blob of exactly 380901 bytes
                                // gives Big, and any other length gives Small.
                                while (reader.Read())
                                {
                                    byte[] img = (byte[])reader.GetValue(0);
                                    if (img.Length == 380901)
                                        return (int)Image.Big;
                                    else
                                        return (int)Image.Small;
                                }
                            }
                        }
                    }
                    // This is reached only when the query returns no rows.
                    return (int)Image.Dontknow;
                }
                return (int)Image.Small;
            }
            catch (Exception)
            {
                return (int)Image.Dontknow;
            }
        }
    }
}
