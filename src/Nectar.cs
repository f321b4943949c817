/*
 * A draggable nectar piece whose type sets every square's sprite. leftGroup and rightGroup link to
 * the same shape turned, and a tap that ends near the start spot asks Flower to swap in the
 * rightGroup version. On Start it checks that the piece can fit somewhere on the board before
 * registering.
 */
using UnityEngine;
using System.Collections.Generic;

public class Nectar : DraggableObject {

    public Nectar leftGroup;
    public Nectar rightGroup;

    private NectarType nectarType;

    public NectarType NectarType {

        get {
            return nectarType;
        }

        set {

            nectarType = value;

            // Relies on items, which DraggableObject.Awake fills, so the type should be set after
            // Awake runs.
            foreach (DraggableObjectItem item in items) {
                item.GetComponent<SpriteRenderer>().sprite = Util.GetNectarSprite(nectarType);
            }
        }
    }

    public new void Start () {

        // The fit check runs before base.Start registers the piece in the board.
        ValidateFit();
        base.Start();
    }

    public void ValidateFit(){

        // Uses the same key as Honeycomb.Help: the character before the last one of the name.
        List<PossibleFits> possibleFit = Honeycomb.Instance.FindPossibleFits(this.name.Substring(this.name.Length - 2, 1));

        if (possibleFit.Count == 0) {
            // With no place to fit, the no-fit window appears three seconds later.
            Invoke("BadValidateFit", 3f);
        }
    }

    public void BadValidateFit(){

        Singleton<LevelManager>.Instance.Pause();
        Singleton<WindowsManager>.Instance.Show(Singleton<WindowsManager>.Instance.GetWindow<WindowNoFit>());
    }

    private void OnMouseUpAsButton(){

        Vector3 curScreenPoint = new Vector3(Input.mousePosition.x, Input.mousePosition.y, screenPoint.z);
        Vector3 position = Camera.main.ScreenToWorldPoint(curScreenPoint) + offset;

        // A release within 0.5 world units of the start spot counts as a tap and turns the piece;
        // offset comes from the last OnMouseDown.
        if (Vector3.Distance(startPosition, position) < 0.5f){
            Flower.Instance.Rotate();
        }
    }
}
