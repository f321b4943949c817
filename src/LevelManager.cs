/*
 * Runs one level scene. Awake reads the chosen chapter and level from PlayerPrefs and wraps that
 * level's data in a LevelDataState. The ending path runs FinishLevel, then
 * RemoveRemainingMovements, then EndLevel, then RealEndLevel after 1.2 seconds. RealEndLevel picks
 * the victory or failure window by level type, counts toward an interstitial and saves the user.
 * Next, Exit and Retry restore the time scale and load a scene after one second. Exit and Retry
 * also save achievements and the user.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class LevelManager:Singleton<LevelManager>{
	public GameObject prefabAudioManager;
	public SpriteRenderer background;

    private int levelId;
    private int chapterId;

    private LevelData levelData;
    public LevelData LevelData{
        get{return this.levelData;}
    }

    private LevelDataState levelState;
    public LevelDataState LevelState{
        get{return this.levelState;}
    }

	private EndLevelCauseType endLevelCause;

	public int LevelId{
		get{return this.levelId;}
	}

	public int ChapterId{
		get{return this.chapterId;}
	}

    public EndLevelCauseType EndLevelCause{
        get{return this.endLevelCause;}
    }

    void Awake(){
        // PlayerPrefs.GetInt returns 0 for a missing key, so a first run opens chapter 0, level 0.
        this.levelId = PlayerPrefs.GetInt("levelId");
		this.chapterId = PlayerPrefs.GetInt("chapterId");

		this.background.sprite = Singleton<GameManager>.Instance.gameData.chapters[this.chapterId].background;

		// levelId is a global index across chapters of 30 levels each. For example, levelId 35 in
		// chapter 1 picks levels[35 - 30] = levels[5].
		this.levelData = Singleton<GameManager>.Instance.gameData.chapters[this.chapterId].levels[levelId - chapterId * 30];
        this.levelState = new LevelDataState(levelData);
    }

	void Start(){
		// AudioManager persists across scenes with DontDestroyOnLoad, so a new one is created only
		// when none survives from an earlier scene.
		if(GameObject.FindObjectOfType<AudioManager>() == null){
			Instantiate(this.prefabAudioManager);
		}
	}

	public void Pause(){
        // Pausing works only from the active state, so a finishing level cannot be frozen.
        if(this.LevelState.State == LevelStateType.STATE1_ACTIVE){
            Time.timeScale = 0.0f;
            this.LevelState.State = LevelStateType.STATE2_PAUSE;
        }
    }

    public void UnPause(){
        if(this.LevelState.State == LevelStateType.STATE2_PAUSE){
            Time.timeScale = 1;
            this.LevelState.State = LevelStateType.STATE1_ACTIVE;
        }
    }

	/// <summary>
	/// Prepara el siguiente nivel
	/// </summary>
	public void PrepareNext(){
        // The last level of a chapter returns to the menu instead. For example, levelId 29 gives
        // 30 % 30 == 0.
        if((this.levelId + 1) % 30 == 0){
            this.Exit();
        }else{
            //Subo de level
			PlayerPrefs.SetInt("levelId", this.levelId + 1);

            Singleton<WindowsManager>.Instance.Show(WindowLevel.Instance);
        }
	}

	public void Next(){
		// Invoke runs on scaled time, so with the time scale left at 0 after a pause the scene
		// load would never happen.
		Time.timeScale = 1f;
		Invoke("GoToLevel", 1);
    }

    /// <summary>
    /// Termina el nivel
    /// </summary>
    public void EndLevel(){
        this.LevelState.State = LevelStateType.STATE4_FINISH;
		// State 4 is set at once, while the result window waits 1.2 seconds.
		Invoke("RealEndLevel", 1.2f);
	}

	public void RealEndLevel(){
        if(TappxManagerUnity.instance != null){
			TappxManagerUnity.instance.hide();
        }

		// endLevelCause is set only on failure. Each level type checks its own goal before the
		// score threshold.
		if(this.levelData.levelType == LevelType.MOVES){
            if(this.LevelState.Score < this.levelData.pointsToStar1){
				this.endLevelCause = EndLevelCauseType.NO_MORE_MOVES_AND_NO_STARS;
                Singleton<WindowsManager>.Instance.Show(Singleton<WindowsManager>.Instance.GetWindow<WindowFailure>());
            }else{
                Singleton<WindowsManager>.Instance.Show(Singleton<WindowsManager>.Instance.GetWindow<WindowVictory>());
            }
        }else if(this.levelData.levelType == LevelType.REMOVE){
			// A REMOVE level fails with glassy cells left, even if the score reaches star 1.
			if(Honeycomb.Instance.CountGlassyCells() > 0){
				this.endLevelCause = EndLevelCauseType.NO_MORE_MOVES_AND_HONECOMB_DIRTY;
				Singleton<WindowsManager>.Instance.Show(Singleton<WindowsManager>.Instance.GetWindow<WindowFailure>());
            }else if(this.LevelState.Score < this.levelData.pointsToStar1){
				this.endLevelCause = EndLevelCauseType.NO_MORE_MOVES_AND_NO_STARS;
                Singleton<WindowsManager>.Instance.Show(Singleton<WindowsManager>.Instance.GetWindow<WindowFailure>());
            }else{
                Singleton<WindowsManager>.Instance.Show(Singleton<WindowsManager>.Instance.GetWindow<WindowVictory>());
            }
        }else if(this.levelData.levelType == LevelType.TIMED){
            if(this.LevelState.Score < this.levelData.pointsToStar1){
				this.endLevelCause = EndLevelCauseType.NO_MORE_TIME_AND_NO_STARS;
                Singleton<WindowsManager>.Instance.Show(Singleton<WindowsManager>.Instance.GetWindow<WindowFailure>());
            }else{
                Singleton<WindowsManager>.Instance.Show(Singleton<WindowsManager>.Instance.GetWindow<WindowVictory>());
            }
        }else if(this.levelData.levelType == LevelType.ORDERS){
            if(!InformationDisplay.Instance.AllOrdersCheck()){
				this.endLevelCause = EndLevelCauseType.NO_MORE_MOVES_AND_NO_ORDERS_CHECK;
                Singleton<WindowsManager>.Instance.Show(Singleton<WindowsManager>.Instance.GetWindow<WindowFailure>());
            }else if(this.LevelState.Score < this.levelData.pointsToStar1){
				this.endLevelCause = EndLevelCauseType.NO_MORE_MOVES_AND_NO_STARS;
                Singleton<WindowsManager>.Instance.Show(Singleton<WindowsManager>.Instance.GetWindow<WindowFailure>());
            }else{
                Singleton<WindowsManager>.Instance.Show(Singleton<WindowsManager>.Instance.GetWindow<WindowVictory>());
            }
        }

		// Every AdsFrequency levels an interstitial, unless ads were removed. Saved so the count
		// survives the menu's LoadUser.
		User.AdsCounter++;
		// With AdsFrequency 3, the third finished level calls Show and resets the counter. The
		// counter resets even if Show finds no ad ready.
		if(User.AdsCounter >= Singleton<GameManager>.Instance.gameData.AdsFrequency && !User.RemoveAds){
			Singleton<AdsManager>.Instance.Show();
			User.AdsCounter = 0;
		}
		Storage.SaveUser();
	}

	private IEnumerator ActivateInTime(GameObject value, float time){
		yield return new WaitForSeconds(time);
		value.SetActive(true);
	}

	public void Exit(){
        if(TappxManagerUnity.instance != null){
			TappxManagerUnity.instance.hide();
        }

		Time.timeScale = 1f;

		//Guardo los logros
		Storage.SaveAchievement();

        //Guardo el usuario
        Cloud.SaveUser();

		Invoke("GoToMenu", 1);
    }

    private void GoToMenu(){
        SceneManager.LoadScene("Menu");
    }

    private void GoToLevel(){
		SceneManager.LoadScene(SceneManager.GetActiveScene().name);
    }

	public void Retry(){
        if(TappxManagerUnity.instance != null){
            TappxManagerUnity.instance.hide();
        }

		Time.timeScale = 1f;

		//Guardo los logros
		Storage.SaveAchievement();

		//Guardo el usuario
		Cloud.SaveUser();

		Invoke("GoToLevel", 1);
	}

    /// <summary>
    /// Concluye con el nivel pasando todos los movimientos restantes a puntos
    /// </summary>
    public void FinishLevel(){
        this.levelState.State = LevelStateType.STATE3_AUTOMATIC;
        StartCoroutine(RemoveRemainingMovements());
    }

    private IEnumerator RemoveRemainingMovements(){
        int remainingMovements = InformationDisplay.Instance.GetRemainingMovements();
        // All bonus points for the leftover moves are added at once. The loop below only advances
        // the move counter for display.
        this.levelState.Score += Singleton<GameManager>.Instance.gameData.pointsForMoveExtra * remainingMovements;

        for (int i = 0; i < remainingMovements; i++){
            this.levelState.Moves++;

            // The ticks are spread over about two seconds; 4 moves wait 0.5 s each. With 0 moves
            // the loop body never runs, so there is no division by zero.
            yield return new WaitForSeconds(2f / remainingMovements);
        }

        EndLevel();
    }
}
