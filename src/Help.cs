/*
 * Fades a hint marker in and removes its object time plus 0.1 seconds after Start, using a timer
 * started by Invoke.
 */
using UnityEngine;
using System.Collections;

public class Help : MonoBehaviour {

    public float time;

    private _2dxFX_Additive additive;

    void Start () {

        additive = GetComponent<_2dxFX_Additive>();
        // Invoke targets the parameterless Destroy method below by name, which calls
        // Object.Destroy on this object.
        Invoke("Destroy", time + 0.1f);
    }

    /**
    * Loop
    */
    IEnumerator Loop(float time){

        yield return 0;

        float elapsedTime = 0.0f;

        while (elapsedTime < time) {

            additive._Alpha = Mathf.Lerp(0, 1.0f, (elapsedTime / time));
            elapsedTime += Time.deltaTime;
            yield return 0;
        }

        additive._Alpha = 1.0f;
    }

    /** 
    * Destroy
    */
    void Destroy () {

        Destroy(gameObject);
    }
}
