/*
 * Rewraps a TextMesh's text greedily into lines of at most lineLength characters, turning every
 * run of spaces and line breaks into one separator.
 */
using UnityEngine;

public class TextMeshWrapper : MonoBehaviour
{
	public int lineLength = 28;
	
	public void WrapText()
	{
		TextMesh textMesh = GetComponent<TextMesh>();
		string wrapped = string.Empty;
		int lineCount = 0;
		
		foreach (string word in textMesh.text.Split(new char[] { ' ', '\n' }, System.StringSplitOptions.RemoveEmptyEntries))
		{
			// With lineLength 28, a line of 25 characters and a 3-letter word give 25 + 1 + 3 =
			// 29, so the word starts a new line; a word longer than 28 still goes on a line of its
			// own, unbroken.
			if (lineCount > 0 && lineCount + 1 + word.Length > lineLength)
			{
				wrapped += "\n";
				lineCount = 0;
			}
			else if (lineCount > 0)
			{
				wrapped += " ";
				lineCount++;
			}
			wrapped += word;
			lineCount += word.Length;
		}
		
		textMesh.text = wrapped;
	}
}
