// Stand-in for the TinyXmlReader plug-in: a small XML pull reader that steps from tag to tag.
using System.Collections.Generic;
using System.Text;

public class TinyXmlReader
{
	private readonly string xml;
	private int position;
	private int contentStart;

	public string tagName = string.Empty;
	public bool isOpeningTag;
	public bool isSelfClosingTag;
	public Dictionary<string, string> attributeDictionary = new Dictionary<string, string>();
	public string[] attributes = new string[0];
	public string[] attributeValues = new string[0];

	public TinyXmlReader(string xml)
	{
		this.xml = xml ?? string.Empty;
	}

	/// <summary>Moves to the next opening, closing or self-closing tag; text, comments and declarations are skipped.</summary>
	public bool Read()
	{
		while (true)
		{
			int start = xml.IndexOf('<', position);
			if (start < 0)
			{
				position = xml.Length;
				return false;
			}
			if (string.CompareOrdinal(xml, start, "<!--", 0, 4) == 0)
			{
				position = SkipPast(start, "-->");
				continue;
			}
			if (string.CompareOrdinal(xml, start, "<![CDATA[", 0, 9) == 0)
			{
				position = SkipPast(start, "]]>");
				continue;
			}
			if (start + 1 < xml.Length && (xml[start + 1] == '?' || xml[start + 1] == '!'))
			{
				position = SkipPast(start, ">");
				continue;
			}
			int end = FindTagEnd(start);
			if (end < 0)
			{
				position = xml.Length;
				return false;
			}
			ParseTag(xml.Substring(start + 1, end - start - 1));
			position = end + 1;
			contentStart = position;
			return true;
		}
	}

	/// <summary>Like Read, but false once the closing tag endTag is reached.</summary>
	public bool Read(string endTag)
	{
		if (!Read())
		{
			return false;
		}
		return !(tagName == endTag && !isOpeningTag);
	}

	/// <summary>The raw text between the current opening tag and its matching closing tag; the reader stays where it is.</summary>
	public string GetContents()
	{
		if (!isOpeningTag || isSelfClosingTag)
		{
			return string.Empty;
		}
		int depth = 1;
		int scan = contentStart;
		while (scan < xml.Length)
		{
			int lt = xml.IndexOf('<', scan);
			if (lt < 0)
			{
				break;
			}
			if (string.CompareOrdinal(xml, lt, "<!--", 0, 4) == 0)
			{
				scan = SkipPast(lt, "-->");
				continue;
			}
			int gt = FindTagEnd(lt);
			if (gt < 0)
			{
				break;
			}
			string inner = xml.Substring(lt + 1, gt - lt - 1);
			string name = ReadName(inner.TrimStart('/'), 0);
			if (name == tagName && inner.Length > 0 && inner[0] != '?' && inner[0] != '!')
			{
				if (inner[0] == '/')
				{
					depth--;
					if (depth == 0)
					{
						return xml.Substring(contentStart, lt - contentStart);
					}
				}
				else if (!inner.EndsWith("/"))
				{
					depth++;
				}
			}
			scan = gt + 1;
		}
		return xml.Substring(contentStart);
	}

	private int SkipPast(int from, string marker)
	{
		int index = xml.IndexOf(marker, from, System.StringComparison.Ordinal);
		return index < 0 ? xml.Length : index + marker.Length;
	}

	private int FindTagEnd(int start)
	{
		char quote = '\0';
		for (int i = start + 1; i < xml.Length; i++)
		{
			char c = xml[i];
			if (quote != '\0')
			{
				if (c == quote)
				{
					quote = '\0';
				}
			}
			else if (c == '"' || c == '\'')
			{
				quote = c;
			}
			else if (c == '>')
			{
				return i;
			}
		}
		return -1;
	}

	private void ParseTag(string inner)
	{
		isOpeningTag = !inner.StartsWith("/");
		isSelfClosingTag = isOpeningTag && inner.EndsWith("/");
		string body = inner.Trim('/');
		tagName = ReadName(body, 0);
		attributeDictionary = new Dictionary<string, string>();
		List<string> names = new List<string>();
		List<string> values = new List<string>();
		int i = tagName.Length;
		while (isOpeningTag && i < body.Length)
		{
			while (i < body.Length && char.IsWhiteSpace(body[i]))
			{
				i++;
			}
			string name = ReadName(body, i);
			if (name.Length == 0)
			{
				break;
			}
			i += name.Length;
			while (i < body.Length && (char.IsWhiteSpace(body[i]) || body[i] == '='))
			{
				i++;
			}
			StringBuilder value = new StringBuilder();
			if (i < body.Length && (body[i] == '"' || body[i] == '\''))
			{
				char quote = body[i++];
				while (i < body.Length && body[i] != quote)
				{
					value.Append(body[i++]);
				}
				i++;
			}
			names.Add(name);
			values.Add(value.ToString());
			attributeDictionary[name] = value.ToString();
		}
		attributes = names.ToArray();
		attributeValues = values.ToArray();
	}

	private static string ReadName(string text, int from)
	{
		int i = from;
		while (i < text.Length && !char.IsWhiteSpace(text[i]) && text[i] != '=' && text[i] != '/' && text[i] != '>')
		{
			i++;
		}
		return text.Substring(from, i - from);
	}
}
