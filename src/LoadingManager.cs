/*
 * Loading scene. It creates or loads the user file, loads achievements, shows the background of
 * the player's current chapter and opens the menu after one second.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class LoadingManager : MonoBehaviour {
    public SpriteRenderer background;
	bool cheking;
	void Awake () {
		//Si no existe el archivo de usuario, lo crea
		if(!Storage.ExistUserFile()){
			Storage.CreateUser();
		}else{
			//Carga el usuario
			Storage.LoadUser();
		}

		Storage.LoadAchievement();

		cheking = false;

		Invoke("GoToMenu", 1f);

	}

	private void GoToMenu(){
		SceneManager.LoadScene("Menu");
	}

	void Start(){
        // The chapter is the completed-level count divided by 30, stepped back one when it passes
        // the last chapter. For example, 60 levels with 2 chapters gives 2, which becomes 1.
        int chapterTemp = User.Levels.Count / 30;
        if (chapterTemp >= Singleton<GameManager>.Instance.gameData.chapters.Count){
            chapterTemp--;
        }

        this.background.sprite = Singleton<GameManager>.Instance.gameData.chapters[chapterTemp].background;
	}
}
