/*
 * Unity component whose Awake hook is empty, so attaching it adds no behaviour.
 */
using UnityEngine;

public class ExitButton : MonoBehaviour {


    void Awake ( )
    {
        
    }
}
