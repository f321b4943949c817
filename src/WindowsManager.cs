using UnityEngine;
using System.Collections.Generic;

public class WindowsManager :Singleton< WindowsManager>
{
    protected Stack<Window> StackPopUps;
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

    public Window GetWindow<T> ( )
    {
        return FindObjectOfType ( typeof ( T ) ) as Window;
    }

    public virtual void Show ( Window window )
    {
    }

    public virtual void Back ( )
    {
    }

    public void UpdateWindows ( )
    {
        this.needUpdate = true;
    }
}
