using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/**
* DraggableObject
*
* Every Game object that we try to Drag over this game
* will use this object as a component.
*/
[RequireComponent(typeof(BoxCollider2D))]
public class DraggableObject : MonoBehaviour
{
    /// <summary>
    /// When true, the drag handlers and ApplyDraggableObject also run while the level is not in
    /// STATE1_ACTIVE.
    /// </summary>
    public bool draggableInInactive;

    protected List<DraggableObjectItem> items;

    protected Vector3 startPosition;
    protected Vector3 offset;
    protected Vector3 screenPoint;
    protected bool fitsInHonecomb;

    public void Awake()
    {
        // Only direct children carrying a DraggableObjectItem count as cells of the piece; deeper
        // descendants are ignored.
        items = new List<DraggableObjectItem>();

        for (int i = 0; i < transform.childCount; i++)
        {
            if (transform.GetChild(i).GetComponent<DraggableObjectItem>() != null){
                items.Add(transform.GetChild(i).GetComponent<DraggableObjectItem>());
            }
        }
    }

    public void Start()
    {
        // The position at Start is the home that BackToPosition returns to after a drop that does
        // not fit.
        startPosition = gameObject.transform.position;

        //Register the DraggableObject in the Honeycomb
        Honeycomb.Instance.RegisterPiece(gameObject);
    }

    /**
     * When start the drag
     */
    void OnMouseDown()
    {
        // Outside the active state, unless draggableInInactive is set, the press is ignored and
        // the offset keeps its previous value.
        if (!draggableInInactive && Singleton<LevelManager>.Instance.LevelState.State != LevelStateType.STATE1_ACTIVE)
            return;

        //Calcule the space betwen the center of DraggableObject and the touched point
        offset = gameObject.transform.position - Camera.main.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y, screenPoint.z));
    }

    /**
    * When we are moving the object
    */
    void OnMouseDrag()
    {
        if (!draggableInInactive && Singleton<LevelManager>.Instance.LevelState.State != LevelStateType.STATE1_ACTIVE)
            return;

        Vector3 curScreenPoint = new Vector3(Input.mousePosition.x, Input.mousePosition.y, screenPoint.z);
        Vector3 newPosition = Camera.main.ScreenToWorldPoint(curScreenPoint) + offset;

        transform.position = newPosition;

        // The fit is recomputed on every drag frame so the preview painting follows the piece.
        fitsInHonecomb = FitsInHoneycomb();

        PaintPossibleCells();
    }

    /**
    * When the drag is finished
    */
    void OnMouseUp()
    {
        if (!draggableInInactive && Singleton<LevelManager>.Instance.LevelState.State != LevelStateType.STATE1_ACTIVE)
            return;

        // The fit is checked again on release because the last drag frame may not match the drop
        // position.
        fitsInHonecomb = FitsInHoneycomb();

        if (fitsInHonecomb) {

            // The board is changed before the piece is removed; the short destroy delay keeps the
            // object alive for the rest of this frame's work.
            ApplyDraggableObject();
            Destroy(gameObject, 0.1f);
        }
        else
            StartCoroutine(BackToPosition(0.3f));
    }

    /**
    * Return to the start point
    */
    IEnumerator BackToPosition(float time)
    {
        Vector3 oldValue = transform.position;
        Vector3 newValue = startPosition;

        // Waits one frame before the slide starts.
        yield return 0;

        float elapsedTime = 0.0f;

        while (elapsedTime < time)
        {
            transform.position = Vector3.Lerp(oldValue, newValue, (elapsedTime / time));
            elapsedTime += Time.deltaTime;
            yield return 0;
        }

        // Snaps to the exact start point, because the last lerp step stops short of t = 1.
        transform.position = newValue;
    }

    /**
    * Check if the DraggableObject fit in the Honeycomb
    */
    protected virtual bool FitsInHoneycomb()
    {
        // Every item has to find a free cell; a single miss rejects the whole piece, and an empty
        // item list counts as a fit.
        bool newReturn = true;

        foreach (DraggableObjectItem item in items){

            if (!item.IsOverCell())
                newReturn = false;
        }

        return newReturn;
    }

    /**
    * make the changes in the Honeycomb if the DraggableObject fits
    */
    protected virtual void ApplyDraggableObject()
    {
        // The state is checked again here because subclasses or other callers may reach this
        // without the mouse handlers.
        if (!draggableInInactive && Singleton<LevelManager>.Instance.LevelState.State != LevelStateType.STATE1_ACTIVE)
            return;

        //Put the nectar in every cell after DraggableObjectItem detection
        foreach (DraggableObjectItem item in items){
            
            item.ApplyDraggableObjectItem();
        }

        //One more move
        Singleton<LevelManager>.Instance.LevelState.Moves++;

        //Check the Honeycomb to see if we have lines
        Honeycomb.Instance.CheckPanel();

        //Update information in Top Info
        InformationDisplay.Instance.UpdateStats();

        // No new piece is spawned once the level has finished or is in automatic mode.
        if (Singleton<LevelManager>.Instance.LevelState.State != LevelStateType.STATE4_FINISH && 
            Singleton<LevelManager>.Instance.LevelState.State != LevelStateType.STATE3_AUTOMATIC)
            Flower.Instance.NewPiece();
    }

    private void PaintPossibleCells()
    {
        // Falls back to COMMON when the object has neither a Nectar nor a TutorialDraggableObject
        // component.
        NectarType nectarType = NectarType.COMMON;

        if (GetComponent<Nectar>() != null)
            nectarType = GetComponent<Nectar>().NectarType;
        else if (GetComponent<TutorialDraggableObject>() != null)
            nectarType = GetComponent<TutorialDraggableObject>().NectarType;
        
        Honeycomb.Instance.PaintPossibleCells(nectarType, items, fitsInHonecomb);
    }
}
