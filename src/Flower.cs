/*
 * Spawns the piece the player drags next, at this object's position, and keeps it as lastPiece so
 * Rotate, CreateIndividualNectar and CreateBomb can swap it for another and destroy the old one.
 * Without a given prefab, the first spawn uses LevelData.piece1, the second piece2, and later ones
 * a random entry of parts; the nectar type is drawn from the level's percentages unless passed in.
 * The single instance is reached through the static Instance set in Awake.
 */
using UnityEngine;

public class Flower : MonoBehaviour {

    public GameObject[] parts;
    public GameObject bombPrefab;

    private static Flower instance;
    private GameObject lastPiece;

    private int index;

    /**
    * Get this instance
    */
    public static Flower Instance {
        get{ return instance; }
    }

    /** 
    * Init
    */
    void Awake () {

        // Set in Awake so other scripts can reach it from their Start, as the first piece's
        // placement and refills do.
        instance = this;
    }

    /** 
    * Start
    */
    void Start () {

        NewPiece();
    }

    /** 
    * NewPiece
    */
    public void NewPiece(){

        NewPiece(null);
    }

    /** 
    * NewPiece
    */
    void NewPiece(GameObject piece){

        // Draws a fresh random nectar type; Rotate uses the other overload to keep the current
        // type.
        NewPiece(piece, GetNectarType());
    }

    /** 
    * NewPiece
    */
    void NewPiece(GameObject piece, NectarType nectarType){
        
        GameObject newPiece;

        if (piece == null) {

            // The level's fixed pieces are used only when they are set; a null piece1 or piece2
            // falls back to a random entry of parts.
            if (index == 0 && Singleton<LevelManager>.Instance.LevelData.piece1 != null)
                newPiece = Instantiate(Singleton<LevelManager>.Instance.LevelData.piece1, transform.position, Quaternion.identity);
            else if (index == 1 && Singleton<LevelManager>.Instance.LevelData.piece2 != null)
                newPiece = Instantiate(Singleton<LevelManager>.Instance.LevelData.piece2, transform.position, Quaternion.identity);
            else
                newPiece = Instantiate(parts[Random.Range(0, parts.Length)], transform.position, Quaternion.identity);
        }
        else
            newPiece = Instantiate(piece, transform.position, Quaternion.identity);

        // The type is written to whichever of the two components the prefab has; a bomb or other
        // prefab with neither keeps its own look.
        if (newPiece.GetComponent<Nectar>() != null)
            newPiece.GetComponent<Nectar>().NectarType = nectarType;

        if (newPiece.GetComponent<TutorialDraggableObject>() != null)
            newPiece.GetComponent<TutorialDraggableObject>().NectarType = nectarType;

        // Removing the clone suffix keeps the name readable by Honeycomb.Help and
        // Nectar.ValidateFit, which take the character before the last one of the name as the fit
        // key.
        newPiece.name = newPiece.name.Replace("(Clone)", "");
        lastPiece = newPiece;
        // index counts the spawns not given a piece (turns and swaps are not counted) and is only
        // used to pick piece1 and piece2.
        if (piece == null)
            index++;
    }

    /**
    * Get a Random NectarType
    */
    public NectarType GetNectarType()
    {
        // Percentages are cumulative thresholds over randomPercentages[0..2]; with 0.5, 0.3 and
        // 0.15, a draw of 0.6 falls under 0.8 and gives RED, and any draw of 0.95 or more gives
        // STRONG.
        float percentage = Random.Range(0f, 1f);

        if (percentage < Singleton<LevelManager>.Instance.LevelData.randomPercentages[0])
            return NectarType.COMMON;
        else if (percentage < Singleton<LevelManager>.Instance.LevelData.randomPercentages[0] + Singleton<LevelManager>.Instance.LevelData.randomPercentages[1])
            return NectarType.RED;
        else if (percentage < Singleton<LevelManager>.Instance.LevelData.randomPercentages[0] + Singleton<LevelManager>.Instance.LevelData.randomPercentages[1] + Singleton<LevelManager>.Instance.LevelData.randomPercentages[2])
            return NectarType.DARK;
        else
            return NectarType.STRONG;
    }

    /**
    * Rotate
    */
    public void Rotate()
    {
        // The replacement is the rightGroup prefab spawned with the current nectar type, so the
        // colour survives the turn; a piece with no rightGroup stays as it is.
        if (lastPiece.GetComponent<Nectar>().rightGroup != null){

            // The old piece is held before NewPiece overwrites lastPiece, then destroyed.
            GameObject prevLastPiece = lastPiece;

            NewPiece(lastPiece.GetComponent<Nectar>().rightGroup.gameObject, lastPiece.GetComponent<Nectar>().NectarType);
            Destroy(prevLastPiece);

            Singleton<AudioManager>.Instance.Click();
        }
    }
    
    /**
    * CreateIndividualNectar
    */
    public void CreateIndividualNectar()
    {
        GameObject prevLastPiece = lastPiece;

        // Uses the parts entry at index 18, so parts needs at least 19 entries.
        NewPiece(parts[18]);
        Destroy(prevLastPiece);

        Singleton<AudioManager>.Instance.Success2();
    }

    /**
    * CreateBomb
    */
    public void CreateBomb()
    {
        GameObject prevLastPiece = lastPiece;

        NewPiece(bombPrefab);
        Destroy(prevLastPiece);

        Singleton<AudioManager>.Instance.Success2();
    }

    /**
    * ConvertPartTo
    */
    public void ConvertPartTo(NectarType nectarType)
    {
        // Changing the type through the Nectar property also swaps each square's sprite.
        lastPiece.GetComponent<Nectar>().NectarType = nectarType;
    }
}
