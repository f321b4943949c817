/*
 * Marks one cell-sized square of a dragged piece: it finds the empty board cell under itself and
 * later fills that cell with nectar and adds points. IsOverCell caches the found cell, and
 * ApplyDraggableObjectItem writes to that cached cell, so a fit check must come right before
 * applying.
 */
using UnityEngine;

public class DraggableObjectItem : MonoBehaviour
{
    private Cell panelItem;

	void Start ()
    {
	
	}

    void Update ()
    {

    }

    /**
    * Check if the DraggableObjectItem is over the Honeycomb
    */
    public bool IsOverCell()
    {
        // Stores the result in panelItem even when it is null, so a failed check clears any cell
        // cached by an earlier check.
        panelItem = Honeycomb.Instance.GetNearestItem(transform.position);

        if (panelItem != null)
            return true;

        return false;
    }
    
    /**
    * Apply the DraggableObjectItem on the Honeycomb
    */
    public void ApplyDraggableObjectItem()
    {
        // The nectar type is read from the parent piece; a parent with neither Nectar nor
        // TutorialDraggableObject leaves the cell untouched.
        NectarType nectarType = NectarType.COMMON;

        if (transform.parent.GetComponent<Nectar>() != null)
            nectarType = transform.parent.GetComponent<Nectar>().NectarType;
        else if (transform.parent.GetComponent<TutorialDraggableObject>() != null)
            nectarType = transform.parent.GetComponent<TutorialDraggableObject>().NectarType;
        else
            return;

        // Each nectar type adds its own points value from gameData and sets the matching cell
        // state; STRONG nectar becomes the NECTAR_WHITE state.
        if (panelItem != null) {

            if (nectarType == NectarType.COMMON) {

                Singleton<LevelManager>.Instance.LevelState.Score += Singleton<GameManager>.Instance.gameData.pointsForApplyNectarCells;
                panelItem.CellState = CellStateType.NECTAR;
            }
            else if (nectarType == NectarType.RED) {

                Singleton<LevelManager>.Instance.LevelState.Score += Singleton<GameManager>.Instance.gameData.pointsForApplyRedNectarCells;
                panelItem.CellState = CellStateType.NECTAR_RED;
            }
            else if (nectarType == NectarType.DARK) {

                Singleton<LevelManager>.Instance.LevelState.Score += Singleton<GameManager>.Instance.gameData.pointsForApplyDarkNectarCells;
                panelItem.CellState = CellStateType.NECTAR_DARK;
            }
            else if (nectarType == NectarType.STRONG) {

                Singleton<LevelManager>.Instance.LevelState.Score += Singleton<GameManager>.Instance.gameData.pointsForApplyStrongNectarCells;
                panelItem.CellState = CellStateType.NECTAR_WHITE;
            }
        }
    }

    public Cell GetPanelItem()
    {
        return panelItem;
    }
}
