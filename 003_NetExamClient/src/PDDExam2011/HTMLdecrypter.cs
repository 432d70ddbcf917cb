/*
 * Loads an encrypted HTML article and rewrites it so a browser can show it from plain files.
 * LoadHtml decrypts the page, and ParseHtml then inlines the first STYLESHEET link as a style
 * block followed by a script resource, and points each img src at a freshly decrypted temp file.
 * Temp files listed in lastPaths are deleted at the start of each parse, before new ones are
 * added. Any failure shows a message and returns null.
 */
using NetExamClient.Properties;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace PDDExam2011
{
	/// <summary>
	/// Парсинг html файла формы. В html файле формы указывается путь на файл картинки. 
	/// При парсинге строка в файле формы с картинкой будет заменяться на строку с путем к расшифрованной временной копии этой картинки
	/// </summary>
	public class HTMLdecrypter
    {
	    public List<string> lastPaths = new List<string>();

		public string LoadHtml(string path)
		{
			try
			{
				// A failure in decryption or parsing, including a missing image or stylesheet
				// file, lands in the catch below.
				string sourceHtml = Shared.EncryptAndCompressUtility.ReadAndDecryptFile(path);
                return ParseHtml(sourceHtml, path);				
			}
			catch (Exception)
			{
				NetExamClient.MsgWindow.Show(NetExamClient.Language.Instance.Get("LessonPage.HtmlError", "Возникла проблема при загрузке теоретической статьи."), "", NetExamClient.MsgWindowType.Informaton);
				return null;
			}
		}
		
		private string FindTag(string html)
		{
			string input = string.Copy(html);
			while (true)
			{
				// Each pass checks the first remaining <link tag and cuts it off if its rel is not
				// STYLESHEET, so the search moves forward through the text.
				int start = input.IndexOf("<link");
				if (start == -1)
				{
					break;
				}
				int end = input.IndexOf(">", start);
				string tag = input.Substring(start, end - start + 1);
				// The match is case-sensitive: rel="stylesheet" is not picked up.
				if (this.GetAttributeValOfTag(tag, "rel") == "STYLESHEET")
				{
					return tag;
				}
				input = input.Remove(0, end + 1);
			}
			return null;
		}

		private string ParseHtml(string html, string path = null)
		{
			DeleteTempFiles();

			string linkTag = FindTag(html);
			if (!string.IsNullOrEmpty(linkTag))
			{
				// The href is resolved against the page's folder: a page Docs\a.html with href
				// s.css reads Docs\s.css, decrypted the same way as the page.
				string newLinkTag = string.Concat(new string[]
				{
					"<style type=\"text/css\">",
					Shared.EncryptAndCompressUtility.ReadAndDecryptFile(((path != null) ? Path.GetDirectoryName(path) : string.Empty) + "\\" + this.GetAttributeValOfTag(linkTag, "href")),
					"</style> ",
					NetExamClient.Properties.Resources.STR_JS_FIND
				});
				html = html.Replace(linkTag, newLinkTag);
			}
			// Keys are whole img tags, so a tag that repeats on the page is decrypted once and all
			// its copies are replaced by the later Replace.
			Dictionary<string, string> imgTags = new Dictionary<string, string>();
			string rest = html;
			while (true)
			{
				int start = rest.IndexOf("<img");
				if (start == -1)
				{
					break;
				}
				int end = rest.IndexOf(">", start);
				string imgTag = rest.Substring(start, end - start + 1);
				rest = rest.Remove(0, end + 1);
				imgTags[imgTag] = "";
			}
			if (imgTags.Any())
			{
				for (int i = 0; i < imgTags.Count; i++)
				{
					string imgTag = imgTags.Keys.ElementAt(i);
					string src = GetAttributeValOfTag(imgTag, "src");
					var filepath = HtmlUtility.GetPath(src);
					// Each image gets a new temp file, and its path goes into lastPaths so the
					// next parse can delete it.
					var tempFilePath = System.IO.Path.GetTempFileName();
					var content = Shared.EncryptAndCompressUtility.DecryptAndDecompress(File.ReadAllBytes(filepath));
					File.WriteAllBytes(tempFilePath, content);
					lastPaths.Add(tempFilePath);
					// Only the src text inside the tag changes, so other attributes such as width
					// and alt are kept.
					imgTags[imgTag] = imgTag.Replace(src, tempFilePath);
				}
				for (int j = 0; j < imgTags.Count; j++)
				{
					html = html.Replace(imgTags.Keys.ElementAt(j), imgTags.Values.ElementAt(j));
				}
			}
			return html;
		}

        private string GetAttributeValOfTag(string tag, string attr)
        {
            // XElement.Parse needs well-formed XML, so an unclosed tag such as <img src="x"> is
            // turned into <img src="x"/> first.
            if (!tag.EndsWith("/>"))
            {
                tag = tag.Insert(tag.Length - 1, "/");
            }
            var element = System.Xml.Linq.XElement.Parse(tag);
            // Attribute names are compared by exact, case-sensitive XName.
            var vals = element.Attributes().Where(a => a.Name == attr);
            return vals.FirstOrDefault().Value;
        }

        private void DeleteTempFiles()
        {
            try
            {
				// ToList copies the list. The first failing delete stops the remaining deletes,
				// and its exception is swallowed.
				lastPaths.ToList().ForEach(i => File.Delete(i));
			}
			catch
            {

            }

            // Only paths whose files are gone are dropped, so a file that could not be deleted
            // stays listed and is tried again on the next parse.
            while (lastPaths.Any(i => !File.Exists(i)))
            {
                lastPaths.Remove(lastPaths.First(i => !File.Exists(i)));
            }
        }
    }
}
