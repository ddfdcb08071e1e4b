using System;
using System.Text;
using UnityEngine;

// Breaks the text of the label beside it into lines of at most lineLength characters (at spaces when it can).
[Serializable]
public class WrapText : MonoBehaviour
{
	public int lineLength = 24;

	public virtual void Wrap()
	{
		exSpriteFont label = GetComponent(typeof(exSpriteFont)) as exSpriteFont;
		// Existing breaks become spaces and are redone. Repeated spaces give empty words, which
		// are skipped.
		string[] words = label.text.Replace("\n", " ").Split(' ');
		StringBuilder wrapped = new StringBuilder();
		int lineLen = 0;
		foreach (string w in words)
		{
			string word = w;
			if (word.Length == 0)
				continue;
			// The +1 counts the joining space. With lineLength 24, a 4-letter word after 20
			// characters (25 > 24) starts a new line.
			if (lineLen > 0 && lineLen + 1 + word.Length > lineLength)
			{
				wrapped.Append('\n');
				lineLen = 0;
			}
			else if (lineLen > 0)
			{
				wrapped.Append(' ');
				lineLen++;
			}
			// a word (or a text without spaces) longer than a line is cut
			while (word.Length > lineLength - lineLen)
			{
				int cut = lineLength - lineLen;
				wrapped.Append(word.Substring(0, cut)).Append('\n');
				word = word.Substring(cut);
				lineLen = 0;
			}
			wrapped.Append(word);
			lineLen += word.Length;
		}
		label.text = wrapped.ToString();
	}
}
