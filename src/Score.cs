/*
 * Serializable holder for score and name text, an icon and editable text.
 */
using UnityEngine;

[System.Serializable]
public class Score
{
	public TextMesh score;
	public TextMesh playerName;
	public Renderer icon;
	public UIEditableText editableText;
}
