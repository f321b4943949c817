/*
 * Keeps a stack of open windows so that only the top one is shown, and Back returns to the one
 * beneath it. Calls to UpdateWindows only set a flag; the next Update saves the user once and
 * refreshes every showing Window, so several requests in one frame cost a single save.
 */
using UnityEngine;
using System.Collections.Generic;

public class WindowsManager :Singleton< WindowsManager>
{
    protected Stack<Window> StackPopUps = new Stack<Window> ( );
    private bool needUpdate;

    private void Start ( )
    {
        this.needUpdate = false;
        WindowsManager.Instance.Register ( );

    }

    protected void Update ( )
    {
        if ( this.needUpdate )
        {
            Storage.SaveUser ( );

            Window[] windows = FindObjectsOfType<Window> ( );
            foreach ( Window w in windows )
                if ( w.IsShowing ( ) )
                    w.UpdateWindow ( );

            this.needUpdate = false;
        }
    }

    /// <summary>
    /// Returns the first scene object of type T cast to Window, or null if none exists or T is not
    /// a Window.
    /// </summary>
    public Window GetWindow<T> ( )
    {
        return FindObjectOfType ( typeof ( T ) ) as Window;
    }

    public virtual void Show ( Window window )
    {
        // Showing the window already on top is ignored, so it is not pushed twice.
        if ( this.StackPopUps.Count > 0 && this.StackPopUps.Peek ( ) == window )
            return;
        if ( this.StackPopUps.Count > 0 )
            this.StackPopUps.Peek ( ).Hide ( );
        window.Show ( );
        this.StackPopUps.Push ( window );
    }

    public virtual void Back ( )
    {
        if ( this.StackPopUps.Count == 0 )
            return;
        // Hides the popped window and re-shows the one now on top; with an empty stack nothing
        // happens.
        this.StackPopUps.Pop ( ).Hide ( );
        if ( this.StackPopUps.Count != 0 )
            this.StackPopUps.Peek ( ).Show ( );
    }

    public void UpdateWindows ( )
    {
        this.needUpdate = true;
    }
}
