/*
 * Serializable pair of score and label text meshes, editable in the Inspector.
 */
using UnityEngine;

[System.Serializable]
public class Stat
{
	public TextMesh score;
	public TextMesh label;
}
