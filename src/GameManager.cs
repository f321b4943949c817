/*
 * Scene singleton holding the shared game data and a transition duration.
 */
using UnityEngine;

public class GameManager:Singleton<GameManager>{
	public GameData gameData;
	public float transitionTime = 1.0f;
}
