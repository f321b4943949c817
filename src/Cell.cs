/*
 * Drives one honeycomb cell's visuals: a state sprite, an optional glass overlay object and an
 * optional painted overlay object. Setting CellState to EMPTY does not always empty the cell. If
 * glass is present it lowers the glass by one level; otherwise it spawns a honey object matching
 * the nectar state and clears the sprite. Every CellState assignment removes the painted overlay.
 * SetUpCell sets state before glass, so an EMPTY state passed in never chips glass that the same
 * call is about to place.
 */
using UnityEngine;

public class Cell : MonoBehaviour {
	
	public GameObject prefabHoney;
	public GameObject prefabPainted;
	public GameObject prefabHelp;
    public GameObject prefabGlassyCell;
    public GameObject prefabGlassyExplossion;

	private GameObject paintedCell;
	private GameObject glassyCell;

	private int index;

    private CellGlassType cellGlass;

	private CellStateType cellState;

	public int Index {
		get {
			return index;
		}

		set {
			index = value;
		}
	}

    public CellGlassType CellGlass {
        get {
            return cellGlass;
        }

        set {
            //Destroi o vidro anterior
            if (glassyCell != null) {
                Destroy(glassyCell);
                Instantiate(prefabGlassyExplossion, new Vector3(transform.position.x, transform.position.y, -1), Quaternion.identity);
                glassyCell = null;
            }
            // Only the three glass levels create a new overlay; any other value, such as FREE,
            // leaves the cell with no glass object.
            switch (value) {
                case CellGlassType.GLASS_LEVEL_1:
                    InstantiateGlassyCell(CellGlassType.GLASS_LEVEL_1);
                break;
                case CellGlassType.GLASS_LEVEL_2:
                    InstantiateGlassyCell(CellGlassType.GLASS_LEVEL_2);
                    break;
                case CellGlassType.GLASS_LEVEL_3:
                    InstantiateGlassyCell(CellGlassType.GLASS_LEVEL_3);
                    break;
                default:
                //Nao faz nada
                break;
            }

            cellGlass = value;
        }
    }

    public CellStateType CellState {
		get {
			return cellState;
		}

		set {
			switch(value){
				case CellStateType.EMPTY:
					// EMPTY does not assign cellState here; ConvertToEmpty decides whether the
					// state actually changes.
					ConvertToEmpty();
				break;
				case CellStateType.HELP:
					// HELP spawns a help object but leaves the current sprite as it is.
					InstantiateHelp();
					cellState = value;
				break;
				default:
					//Trocando celula
					GetComponent<SpriteRenderer>().sprite = Util.GetCellSprite(value);
					cellState = value;
				break;
			}
			//Destroi Pintura
			if (paintedCell != null) {
				Destroy(paintedCell);
				paintedCell = null;
			}
		}
	}

    private void ConvertToEmpty() { 
        // Each EMPTY removes one glass layer through the CellGlass setter, with its break effect.
        // With GLASS_LEVEL_2, the first EMPTY drops it to GLASS_LEVEL_1 and the second to FREE.
        // Only the third clears nectar and spawns honey.
        if(CellGlass == CellGlassType.GLASS_LEVEL_3) {
            CellGlass = CellGlassType.GLASS_LEVEL_2;
        }else if (CellGlass == CellGlassType.GLASS_LEVEL_2) {
            CellGlass = CellGlassType.GLASS_LEVEL_1;
        }else if (CellGlass == CellGlassType.GLASS_LEVEL_1) { 
            CellGlass = CellGlassType.FREE;
        }else { 
            // NECTAR_WHITE yields STRONG honey, and non-nectar states spawn no honey, but every
            // case still clears the sprite.
            switch(cellState){
			    case CellStateType.NECTAR:
				    InstantiateHoney(NectarType.COMMON);
			    break;
			    case CellStateType.NECTAR_RED:
				    InstantiateHoney(NectarType.RED);
			    break;
			    case CellStateType.NECTAR_DARK:
				    InstantiateHoney(NectarType.DARK);
			    break;
			    case CellStateType.NECTAR_WHITE:
				    InstantiateHoney(NectarType.STRONG);
			    break;
		    }
		    GetComponent<SpriteRenderer>().sprite = null;
		    cellState = CellStateType.EMPTY;
        }
	}

	void Awake() {
		paintedCell = null;
		CellState = CellStateType.EMPTY;
	}

    public void SetUpCell(int index, CellStateType cellState, CellGlassType cellGlass) {
        this.index = index;
        CellState = cellState;
        CellGlass = cellGlass;
    }
	
    public bool IsNearAndEmpty(Vector3 position, float nearestLimit) {
		// The distance test is strict, so a cell exactly at nearestLimit does not count; glass
		// does not affect the result, only the EMPTY state.
		if (Vector3.Distance(transform.position, position) < nearestLimit && cellState == CellStateType.EMPTY) {
			return true;
		}
		return false;
	}

	/// <summary>
	/// Creates the honey on the same position as the cell
	/// </summary>
	public void InstantiateHoney(NectarType nectarType) {
		GameObject go = Instantiate(prefabHoney, transform.position, transform.rotation);
		// Copying lossyScale makes the unparented honey match the cell's world size.
		go.transform.localScale = transform.lossyScale;
		go.GetComponent<Honey>().SetNectarType(nectarType);
	}

	public void InstantiateHelp() {
		GameObject go = Instantiate(prefabHelp, transform.position, transform.rotation);
		go.transform.localScale = transform.lossyScale;
	}

    public void InstantiatePainted(CellStateType cellType) {
		// While an overlay exists, further calls are ignored, so a new sprite appears only after
		// DestroyPainted or a CellState change.
		if (paintedCell == null) {
			paintedCell = Instantiate(prefabPainted, transform.position, transform.rotation);
			paintedCell.transform.localScale = transform.lossyScale;
			paintedCell.GetComponent<SpriteRenderer>().sprite = Util.GetCellSprite(cellType);
		}
	}

    public void InstantiateGlassyCell(CellGlassType cellGlassType) {
        // The CellGlass setter clears glassyCell before calling this, so the guard does not block
        // level changes made through it.
        if (glassyCell == null) {
            glassyCell = Instantiate(prefabGlassyCell, transform.position, transform.rotation);
            glassyCell.transform.localScale = transform.lossyScale;
            glassyCell.GetComponent<SpriteRenderer>().sprite = Util.GetGalssSprite(cellGlassType);
        }
    }

    public void DestroyPainted() {
		Destroy(paintedCell);
		paintedCell = null;
	}
}
