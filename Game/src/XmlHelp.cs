/*
 * Help entry whose text property turns the markers in its stored content into line breaks.
 */
using System;

[TConfigPath("XMLThelp")]
public class XmlHelp
{
	public int id;

	public int option_id;

	public string option_explain;

	public string subkey_explain;

	public string content;

	public string text
	{
		get
		{
			// '#' becomes one newline and '|' a blank line, so "a#b|c" gives "a\nb\n\nc".
			return content.Replace("#", "\n").Replace("|", "\n\n");
		}
	}
}
