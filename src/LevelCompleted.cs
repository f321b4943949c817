/*
 * Serializable record of one finished level, holding the player's Facebook id, chapter, level,
 * stars and score. It has a parameterless constructor and setters on every property. The full
 * constructor takes chapterId before levelId.
 */
using System;

[Serializable]
public class LevelCompleted{
    private string facebookId;
    private int levelId;
    private int chapterId;
    private int stars;
    private int score;

    public LevelCompleted(){
	}

	public LevelCompleted(string facebookId, int chapterId, int levelId, int stars, int score){
		this.facebookId = facebookId;
		this.levelId = levelId;
		this.chapterId = chapterId;
		this.stars = stars;
		this.score = score;
	}

	public string FacebookId{
        get{return this.facebookId;}
        set{this.facebookId = value;}
    }

    public int LevelId{
        get{return this.levelId;}
        set{this.levelId = value;}
    }

    public int ChapterId{
        get{return this.chapterId;}
        set{this.chapterId = value;}
    }

    public int Stars{
        get{return this.stars;}
        set{this.stars = value;}
    }

    public int Score{
        get{return this.score;}
        set{this.score = value;}
    }
}
