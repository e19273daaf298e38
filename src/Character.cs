/*
 * Asset holding a character's id, cost, and texture name lists.
 */
using UnityEngine;

public class Character : ScriptableObject
{
	public int id = 1000;
	public int cost = 1000;
	public string[] bodyTextures;
	public string[] bikeTextures;
}
