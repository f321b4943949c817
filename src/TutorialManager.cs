/*
 * Runs the tutorial messages for particular levels and unlocks play once the player dismisses
 * them. On Start it checks LevelManager's LevelId and shows one message for ids 0, 2, 8 or 28; any
 * other level instead shows the level detail panel for 2.5 seconds. UI events call the TutorialN
 * methods, which hide the current message and set the level state to STATE1_ACTIVE. The level 0
 * tutorial has two steps: the first starts repeating radar rings on the flower and points a finger
 * at it, and the second stops them and rotates the flower.
 */
using UnityEngine;

public class TutorialManager : MonoBehaviour
{
    public Window message1Level1;
    public Window message2Level1;
    public Window message1Level3;
    public Window message1Level9;
    public Window message1Level29;
    public WindowLevelDetail panelLevelDetail;

    public GameObject flower;
    public GameObject radarRings;
    public RectTransform fingerLevel1;

    /// <summary>
    /// Set in Awake to the most recently awoken instance, so Instance is null before then.
    /// </summary>
    private static TutorialManager instance;

    public static TutorialManager Instance
    {
        get
        {
            return instance;
        }
    }

    private void Awake ( )
    {
        instance = this;
    }

    // Use this for initialization
    private void Start ( ) {

        if( Singleton<LevelManager>.Instance.LevelId == 0 )
        {
            this.message1Level1.Show();
        }
        else if ( Singleton<LevelManager>.Instance.LevelId == 2 )
        {
            this.message1Level3.Show();
        }
        else if ( Singleton<LevelManager>.Instance.LevelId == 8 )
        {
            this.message1Level9.Show();
        }
        else if ( Singleton<LevelManager>.Instance.LevelId == 28 )
        {
            this.message1Level29.Show();
        }
        else
        {
            panelLevelDetail.Show();
            // Invoke looks the method up by name, so renaming HideLevelDetail silently stops the
            // panel from closing and the level from starting.
            Invoke("HideLevelDetail", 2.5f);
        }
    }

    public void ShowLevelDetail()
    {
        panelLevelDetail.Show();
        Invoke("HideLevelDetail", 2.5f);
    }
    public void HideLevelDetail()
    {
        panelLevelDetail.Hide();
        // Hiding the panel is also what activates the level when no tutorial message is shown.
        Singleton<LevelManager>.Instance.LevelState.State = LevelStateType.STATE1_ACTIVE;
    }

    public void CreateRadarRings ( )
    {
        Instantiate( this.radarRings, this.flower.transform.position, this.flower.transform.rotation );
    }

    public void Tutorial1Event1 ( )
    {
        // Spawns rings at the flower after 0.5 seconds and then every 3.5 seconds until
        // Tutorial1Event2 cancels them.
        InvokeRepeating ( "CreateRadarRings", 0.5f, 3.5f );
        // Converts the flower's world position to screen coordinates so the UI finger overlays it
        // on screen.
        this.fingerLevel1.position = Camera.main.WorldToScreenPoint( this.flower.transform.position );

        this.message1Level1.Hide ( );
        this.message2Level1.Show ( );
        // Turns off the Nectar collider while the tutorial step runs; it takes the first Nectar
        // found in the scene.
        FindObjectOfType<Nectar> ( ).GetComponent<BoxCollider2D>().enabled = false;
    }
    public void Tutorial1Event2 ( )
    {
        this.message2Level1.Hide ( );
        // Must match the name used in InvokeRepeating, or the rings keep spawning.
        CancelInvoke ( "CreateRadarRings" );
        this.flower.GetComponent<Flower>().Rotate();
        Singleton<LevelManager> .Instance.LevelState.State = LevelStateType.STATE1_ACTIVE;
    }

    public void Tutorial5Event1 ( )
    {
        this.message1Level3.Hide ( );
        Singleton<LevelManager> .Instance.LevelState.State = LevelStateType.STATE1_ACTIVE;
    }

    public void Tutorial9Event1 ( )
    {
        this.message1Level9.Hide ( );
        Singleton<LevelManager> .Instance.LevelState.State = LevelStateType.STATE1_ACTIVE;
    }

    public void Tutorial29Event1()
    {
        this.message1Level29.Hide();
        Singleton<LevelManager>.Instance.LevelState.State = LevelStateType.STATE1_ACTIVE;
    }
}
