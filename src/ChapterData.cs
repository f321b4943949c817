/*
 * Asset holding one chapter's id, background sprite and ordered levels.
 */
using UnityEngine;
using System.Collections.Generic;

public class ChapterData : ScriptableObject {
	public int chapterId;
	public Sprite background;
	public List<LevelData> levels;
}
