/*
 * Serializable power-up entry: name key, sprite and three buy values.
 */
using UnityEngine;


[System.Serializable]
public class PowerUpData {
	public string nameKey;
	public Sprite sprite;
	public int buyX1;
	public int buyX3;
	public int buyX5;
}
