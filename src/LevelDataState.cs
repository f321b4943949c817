/*
 * Holds the running state of one level: play state, score, stars, move count and per-order
 * progress. Stars are only recomputed through the Score setter, from the three thresholds of the
 * LevelData given to the constructor.
 */
using UnityEngine;

public class LevelDataState
{
    private LevelStateType state;
    private int stars;
    private int score;
    private int moves;
    private int[] orders;

    private LevelData levelData;

    public LevelDataState(LevelData levelData){

        this.levelData = levelData;
        score = 0;
        moves = 0;
        stars = 0;
        // Progress slots are indexed by the numeric OrderType value, so the order types must map
        // to indices below 14.
        orders = new int[14];

        // A level starts inactive, which blocks dragging of pieces that are not draggable while
        // inactive.
        state = LevelStateType.STATE0_INACTIVE;
    }

    public LevelStateType State {
        get{ return state; }
        set{ state = value; }
    }

    public int Stars {
        get{ return stars; }
    }

    /// <summary>
    /// Stars are recomputed on each assignment, so lowering the score can also lower them.
    /// </summary>
    public int Score {
        get{ return score; }
        set{ 
            score = value; 

            // A threshold reached gives its star. Example: if pointsToStar1 is 100, a score of
            // exactly 100 gives 1 star.
            if (score >= levelData.pointsToStar3) {
                stars = 3;
            } else if (score >= levelData.pointsToStar2) {
                stars = 2;
            } else if (score >= levelData.pointsToStar1) {
                stars = 1;
            } else {
                stars = 0;
            }
        }
    }
        
    /// <summary>
    /// Each successful placement adds one move.
    /// </summary>
    public int Moves {
        get{ return moves; }
        set{ moves = value; }
    }

    public int[] Orders {
        get{ return orders; }
        set{ orders = value; }
    }
}
