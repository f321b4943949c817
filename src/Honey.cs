/*
 * Plays a honey effect: a liquify shader is driven from solid to liquid over about time seconds,
 * particles matching the nectar type are spawned once, and the object destroys itself after time
 * plus 0.1 seconds. SetNectarType must be called before Start, which reads the type.
 */
using UnityEngine;
using System.Collections;

public class Honey : MonoBehaviour {

    public float time;
    public GameObject[] honeyParticles;

    private _2dxFX_Liquify liquify;
    private NectarType nectarType;

    void Start () {

        liquify = GetComponent<_2dxFX_Liquify>();

        // A random heat per instance makes simultaneous blobs look different.
        liquify.Heat = Random.Range(0f, 32f);

        // The duration varies from time minus 1 to time plus 0.5 seconds; when it is zero or less
        // the loop is skipped and the effect jumps straight to liquid.
        StartCoroutine(Convert(time + Random.Range(-1f, 0.5f)));

        // The particle prefab is chosen by the enum's numeric value, so honeyParticles must follow
        // NectarType's order.
        Instantiate(honeyParticles[(int)nectarType], transform.position, transform.rotation);

        Invoke("Destroy", time + 0.1f);
    }

    public void SetNectarType(NectarType value){
        nectarType = value;
    }

    /**
    * Convert to liquid
    */
    IEnumerator Convert(float time){

        yield return 0;

        float elapsedTime = 0.0f;

        while (elapsedTime < time) {

            // Example: with a duration of 2 seconds, after 1 second TurnToLiquid is 0.5.
            liquify.TurnToLiquid = Mathf.Lerp(0, 1.0f, (elapsedTime / time));
            elapsedTime += Time.deltaTime;
            yield return 0;
        }

        liquify.TurnToLiquid = 1.0f;
    }

    /** 
    * Destroy
    */
    void Destroy () {

        Destroy(gameObject);
    }
}
