/*
 * Level-scene window stack in which Escape opens the pause window and that window pauses and
 * resumes the level.
 */
using UnityEngine;
using System.Collections;

public class WindowsManagerLevel : WindowsManager
{
    private void Awake ( )
    {
        // Replaces the stack created by the field initializer with an empty one.
        this.StackPopUps = new System.Collections.Generic.Stack<Window> ( );
    }

    private void Update ( )
    {
        // Escape acts only while no window is open, and then Back opens the pause window.
        if ( Input.GetKeyDown ( KeyCode.Escape ) && this.StackPopUps.Count == 0 )
            this.Back ( );

        // Unity calls this class's Update rather than the base one, so the base logic runs only
        // through this call.
        base.Update ( );
    }

    public override void Show ( Window window )
    {
        if ( this.StackPopUps.Count > 0 )
        {
            // Windows are compared by name here, unlike the base class, which compares references.
            if ( this.StackPopUps.Peek ( ).name == window.name )
                return;
            else
                this.StackPopUps.Peek ( ).Hide ( );
        }

        window.Show ( );
        this.StackPopUps.Push ( window );

        if ( window == this.GetWindow<WindowPause> ( ) )
            Singleton<LevelManager>.Instance.Pause ( );
    }
    
    public override void Back ( )
    {
        if ( this.StackPopUps.Count == 0 )
        {
            // An empty stack makes Back open the pause window and pause the level instead of
            // closing anything.
            this.StackPopUps.Push ( this.GetWindow<WindowPause> ( ) );
            this.GetWindow<WindowPause>().Show ( );
            Singleton<LevelManager>.Instance.Pause ( );
        }
        else
        {
            Window window = this.StackPopUps.Pop ( );
            window.Hide ( );

            // Closing the last window resumes the level; closing the pause window resumes it as
            // well.
            if ( this.StackPopUps.Count != 0 )
                this.StackPopUps.Peek ( ).Show ( );
            else
                Singleton<LevelManager>.Instance.UnPause ( );

            if ( window == this.GetWindow<WindowPause> ( ) )
                Singleton<LevelManager>.Instance.UnPause ( );
        }
    }
}
