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
			bool flag = false;
			while (!flag)
			{
				int num = input.IndexOf("<link");
				if (num == -1)
				{
					break;
				}
				int num2 = input.IndexOf(">", num);
				string text = input.Substring(num, num2 - num + 1);
				if (this.GetAttributeValOfTag(text, "rel") == "STYLESHEET")
				{
					return text;
				}
				input = input.Remove(0, num2 + 1);
			}
			return null;
		}

		private string ParseHtml(string html, string path = null)
		{
			DeleteTempFiles();

			string linkTag = FindTag(html);
			if (!string.IsNullOrEmpty(linkTag))
			{
				string newLinkTag = string.Concat(new string[]
				{
					"<style type=\"text/css\">",
					Shared.EncryptAndCompressUtility.ReadAndDecryptFile(((path != null) ? Path.GetDirectoryName(path) : string.Empty) + "\\" + this.GetAttributeValOfTag(linkTag, "href")),
					"</style> ",
					NetExamClient.Properties.Resources.STR_JS_FIND
				});
				html = html.Replace(linkTag, newLinkTag);
			}
			Dictionary<string, string> dictionary = new Dictionary<string, string>();
			string t = html;
			while (true)
			{
				int num = t.IndexOf("<img");
				if (num == -1)
				{
					break;
				}
				int num2 = t.IndexOf(">", num);
				string text2 = t.Substring(num, num2 - num + 1);
				t = t.Remove(0, num2 + 1);
				dictionary[text2] = "";
			}
			if (dictionary.Any<KeyValuePair<string, string>>())
			{
				for (int i = 0; i < dictionary.Count; i++)
				{
					string text3 = dictionary.Keys.ElementAt(i);
					string text4 = GetAttributeValOfTag(text3, "src");
					var filepath = HtmlUtility.GetPath(text4);
					var tempFilePath = System.IO.Path.GetTempFileName();
					var content = Shared.EncryptAndCompressUtility.DecryptAndDecompress(File.ReadAllBytes(filepath));
					File.WriteAllBytes(tempFilePath, content);
					lastPaths.Add(tempFilePath);
					dictionary[text3] = text3.Replace(text4, tempFilePath);
				}
				for (int j = 0; j < dictionary.Count; j++)
				{
					html = html.Replace(dictionary.Keys.ElementAt(j), dictionary.Values.ElementAt(j));
				}
			}
			return html;
		}

        private string GetAttributeValOfTag(string tag, string attr)
        {
            if (!tag.EndsWith("/>"))
            {
                tag = tag.Insert(tag.Length - 1, "/");
            }
            var xelemnt = System.Xml.Linq.XElement.Parse(tag);
            var vals = xelemnt.Attributes().Where((System.Xml.Linq.XAttribute a) => a.Name == attr);
            return vals.FirstOrDefault().Value;
        }

        private void DeleteTempFiles()
        {
            try
            {
				lastPaths.ToList().ForEach(delegate (string i)
				{
					File.Delete(i);
				});
			}
			catch
            {

            }

            while (lastPaths.Any((string i) => !File.Exists(i)))
            {
                lastPaths.Remove(lastPaths.First((string i) => !File.Exists(i)));
            }
        }
    }
}
