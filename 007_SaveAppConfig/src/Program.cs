/*
 * Sets one key's value in the appSettings section of an XML config file named on the command line,
 * adding the entry if the key is not there. The parsed options drive a lambda that loads the file,
 * edits the document in memory and writes it back over the same path. A shared success flag
 * carries the result out of that lambda, so Main can choose the exit code after parsing and any
 * exception.
 */
using System;
using System.IO;
using System.Xml;
using CommandLine;
using NLog;

namespace SaveAppConfig
{
    internal class Program
    {
        // ReSharper disable once InconsistentNaming
        static NLog.ILogger Logger = LogManager.GetCurrentClassLogger();

        public class Options
        {
            [Option('p', "path", Required = true, HelpText = "Путь до файла app.config")]
            public string Path { get; set; }

            [Option('k', "key", Required = true, HelpText = "key в appSettings которое необходимо добавить/изменить")]
            public string Key { get; set; }

            [Option('v', "value", Required = true, HelpText = "value в appSettings которое необходимо добавить/изменить")]
            public string Value { get; set; }
        }

        static void Main(string[] args)
        {
            // Arguments are logged comma-joined, so "-p app.config -k Mode -v Test" logs as
            // "-p,app.config,-k,Mode,-v,Test".
            Logger.Debug(string.Join(",", args));

            var success = false;

            try
            {
                // WithParsed runs only when all three required options parse; otherwise the lambda
                // is skipped and success stays false.
                Parser.Default.ParseArguments<Options>(args)
                    .WithParsed(options =>
                    {
                        var xDoc = new XmlDocument();

                        // The read stream is disposed before File.Create reopens the same path,
                        // because File.Create opens without sharing and would fail while this
                        // reader is still open.
                        using (var fileStream = File.OpenRead(options.Path))
                        {
                            xDoc.Load(fileStream);
                        }

                        if (xDoc.DocumentElement?.ChildNodes != null)
                            foreach (XmlNode node in xDoc.DocumentElement.ChildNodes)
                            {
                                // Only direct children of the root are searched, and the first
                                // appSettings section ends the lambda by updating or appending, so
                                // later sections are never touched.
                                if (node.Name == "appSettings")
                                {
                                    foreach (XmlNode xChild in node.ChildNodes)
                                    {
                                        if (xChild.Name == "add")
                                        {
                                            // An add without a key attribute compares null and
                                            // never matches; only the first matching add is
                                            // changed, and later duplicates keep their old values.
                                            if (xChild.Attributes?.GetNamedItem("key")?.Value == options.Key)
                                            {
                                                // Append returns the attribute it added, so an entry
                                                // with a key but no value attribute gains one here.
                                                var xKeyValue =
                                                    xChild.Attributes?.GetNamedItem("value") ??
                                                    xChild.Attributes?.Append(xDoc.CreateAttribute("value"));

                                                if (xKeyValue != null)
                                                {
                                                    xKeyValue.Value = options.Value;

                                                    // File.Create truncates the file before the whole
                                                    // document is saved; return leaves only the lambda,
                                                    // not Main.
                                                    using (var fileStream = File.Create(options.Path))
                                                    {
                                                        xDoc.Save(fileStream);
                                                        Logger.Info("Success");
                                                        success = true;
                                                        return;
                                                    }
                                                }
                                            }
                                        }
                                    }

                                    // A key that the section does not hold yet is added to it.
                                    var xAdd = xDoc.CreateElement("add");
                                    xAdd.SetAttribute("key", options.Key);
                                    xAdd.SetAttribute("value", options.Value);
                                    node.AppendChild(xAdd);
                                    using (var fileStream = File.Create(options.Path))
                                    {
                                        xDoc.Save(fileStream);
                                        Logger.Info("Success");
                                        success = true;
                                        return;
                                    }
                                }
                            }
                    });
            }
            catch (Exception e)
            {
                Logger.Error(e);
            }

            // Reaching here without success covers a missing file, bad XML, failed parsing, and an
            // absent appSettings section; none of these add a key.
            if (success)
                return;

            Logger.Info("Failed");
            // A non-zero exit code reports failure, while the success path returns normally with
            // zero.
            Environment.Exit(1);
        }
    }
}
