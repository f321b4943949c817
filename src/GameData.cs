/*
 * Central game configuration asset. It holds the points awarded for nectar cells, lines and extra
 * moves, the ad and help frequencies, the chapter list, and the sprite, power-up and nectar-group
 * fit tables.
 */
using UnityEngine;
using System.Collections.Generic;

public class GameData : ScriptableObject {
	public int pointsForApplyNectarCells;
	public int pointsForApplyRedNectarCells;
	public int pointsForApplyDarkNectarCells;
	public int pointsForApplyStrongNectarCells;
	public int pointsForNectarCells;
	public int pointsForRedNectarCells;
	public int pointsForDarkNectarCells;
	public int pointsForStrongNectarCells;
	public int pointsForMixedLines;
	public int pointsForNectarLines;
	public int pointsForRedNectarLines;
	public int pointsForDarkNectarLines;
	public int pointsForStrongNectarLines;
	public int pointsForMoveExtra;
	public int AdsFrequency;
	public float HelpFrequency;

	public List<ChapterData> chapters;
	public Sprite honeycombSprite;
	public List<Sprite> cellSprites;
	public List<Sprite> cellGlassSprites;
	public List<PowerUpData> powerUps;
	public List<Sprite> levelTypeSprites;
	public List<NectarGroupPossibleFits> nectarGroupPossibleFits;

	/// <summary>
	/// Twenty entries, matching the twenty achievement slots that Cloud saves and loads.
	/// </summary>
	public Vector3[] AchievementValues = new Vector3[20];

}
