/*
 * Runs the hexagonal board of 61 cells: it sets the cells up from the level data, tests where a
 * dragged square can land, previews a placement, and after each placement clears full lines and
 * scores them. Pieces register themselves on Start, and a timer that each placement resets shows a
 * hint for the registered piece or a no-fit window. Scoring flows from CheckPanel through Result
 * counts into order progress, points, a multi-line bonus and the level's finish checks.
 */
using UnityEngine;
using System.Collections.Generic;

public class Honeycomb : MonoBehaviour {

    public Cell[] cells;
    /// <summary>
    /// Distance passed to Cell.IsNearAndEmpty when matching a dragged square to a cell.
    /// </summary>
    public float nearestLimit;
    /// <summary>
    /// Each Line lists the cells that must all be filled for it to clear.
    /// </summary>
    public List<Line> lines; 

    /// <summary>
    /// Time of the last placement or hint; Update compares it with HelpFrequency.
    /// </summary>
    private float lastIntervention;
    private GameObject registeredPiece;
    private static Honeycomb instance;

    public static Honeycomb Instance {
        get{ return instance; }
    }

    void Awake () {

        instance = this;
    }

    void Start () {

        LevelData levelData = Singleton<LevelManager>.Instance.LevelData;

        SetUpCells(levelData);

        lastIntervention = Time.time;
    }

    public void Update () {

        // Because CheckPanel resets lastIntervention, a hint shows only after HelpFrequency
        // seconds pass with no placement, then again every HelpFrequency seconds.
        if (Time.time - lastIntervention > Singleton<GameManager>.Instance.gameData.HelpFrequency) {
            Help();
            lastIntervention = Time.time;
        }
    }

    /**
    * Help
    */
    public void Help () {

        // Only a registered Nectar piece gets hints; other registered pieces, such as a bomb,
        // return early.
        if (registeredPiece == null)
            return;

        if (registeredPiece.GetComponent<Nectar>() == null)
            return;

        // The fit key is the character before the last one of the piece's name; for a name of
        // length 8 it is the character at index 6.
        List<PossibleFits> possibleFit = FindPossibleFits(registeredPiece.name.Substring(registeredPiece.name.Length - 2, 1));

        if (possibleFit.Count > 0) {

            // A fit that completes a line is preferred; a fit completing two lines appears twice
            // in the list and so is twice as likely to be picked.
            List<PossibleFits> possibleLines = Instance.FindPossibleLines(possibleFit);
            PossibleFits selected;

            if (possibleLines.Count > 0)
                selected = possibleLines[Random.Range(0, possibleLines.Count)];
            else
                selected = possibleFit[Random.Range(0, possibleFit.Count)];

            foreach (int cell in selected.cells)
                Instance.GetCell(cell).InstantiateHelp();
        }
        else {

            // With no empty spot for the piece the level pauses and the no-fit window opens.
            Singleton<LevelManager>.Instance.Pause();
            Singleton<WindowsManager>.Instance.Show(Singleton<WindowsManager>.Instance.GetWindow<WindowNoFit>());
        }
    }

    public List<PossibleFits> FindPossibleFits(string key)
    {
        List<PossibleFits> newReturn = new List<PossibleFits>();
        List<NectarGroupPossibleFits> nectarGroupPossibleFits = new List<NectarGroupPossibleFits>();

        foreach (NectarGroupPossibleFits possibleFits in Singleton<GameManager>.Instance.gameData.nectarGroupPossibleFits) {

            // Only the first character of each gameData key is compared with the fit key.
            if (possibleFits.key.Substring(0, 1) == key)
                nectarGroupPossibleFits.Add(possibleFits);
        }

        foreach (NectarGroupPossibleFits possibleFits in nectarGroupPossibleFits) {

            foreach (PossibleFits possibleFit in possibleFits.possibleFits) {

                bool goodGroup = true;

                // A fit is kept only when every one of its cells is EMPTY; a LOCKED or filled cell
                // rules it out.
                foreach (int cell in possibleFit.cells) {

                    if (Instance.GetCell(cell).CellState != CellStateType.EMPTY)
                        goodGroup = false;
                }

                if (goodGroup)
                    newReturn.Add (possibleFit);
            }
        }

        return newReturn;
    }

    /**
    * Register a DraggableObject in the honeycomb
    */
    public void RegisterPiece(GameObject piece){

        this.registeredPiece = piece;
    }

    /**
    * Nearest item
    */
    public Cell GetNearestItem(Vector3 position)
    {
        // Returns the first cell in array order that is near and empty, not the closest one, and
        // null when none is within nearestLimit.
        foreach (Cell cell in cells) {

            if (cell.IsNearAndEmpty(position, nearestLimit))
                return cell;
        }

        return null;
    }

    public List<PossibleFits> FindPossibleLines(List<PossibleFits> possibleFits)
    {
        List<PossibleFits> newReturn = new List<PossibleFits>();

        foreach (Line line in lines){

            foreach (PossibleFits possibleFit in possibleFits){

                if (IsPossibleLine(possibleFit, line))
                    newReturn.Add(possibleFit);
            }
        }

        return newReturn;
    }

    private bool IsPossibleLine(PossibleFits possibleFits, Line line)
    {
        // A fit completes a line when it covers exactly the line's empty cells and none of its
        // filled ones; cells of the fit outside the line do not matter. Example: a line with cells
        // 4, 5 and 6 where only 5 is filled matches a fit of 4, 6 and 12.
        foreach (Cell lineCell in line.cells) {

            if (lineCell.CellState == CellStateType.EMPTY) {

                if (!possibleFits.cells.Contains(lineCell.Index)) {

                    return false;
                }
            }
            else {

                if (possibleFits.cells.Contains(lineCell.Index)) {

                    return false;
                }
            }
        }

        return true;
    }

    /**
    * Check if there are complete lines
    */
    public void CheckPanel()
    {
        // Resetting the hint timer here delays the next hint after each placement.
        lastIntervention = Time.time;

        Result result = new Result();

        //Busqueda de elementos completos
        List<Line> linesToClear = new List<Line>();

        foreach (Line line in lines) {

            bool clean = true;

            foreach (Cell lineCell in line.cells) {

                // A line with any EMPTY or LOCKED cell is never cleared.
                if (lineCell.CellState == CellStateType.EMPTY || lineCell.CellState == CellStateType.LOCKED)
                    clean = false;
            }

            if (clean) {

                bool newLine = true;

                foreach (Cell lineCell in line.cells) {

                    // A full line also needs at least one nectar cell; a line made only of other
                    // non-empty states is skipped.
                    if (lineCell.CellState == CellStateType.NECTAR || lineCell.CellState == CellStateType.NECTAR_DARK || 
                        lineCell.CellState == CellStateType.NECTAR_RED || lineCell.CellState == CellStateType.NECTAR_WHITE)
                        newLine = false;
                }

                if (newLine)
                    clean = false;
            }

            if (clean)
                linesToClear.Add(line);
        }
    
        //Busqueda de extras
        foreach (Line line in linesToClear)
            result.CountLine(line);

        //Clear
        foreach (Line line in linesToClear)
            ClearLine(line);

        //Calculamos puntos
        CompleteOrders(result);
        // Order progress is added before scoring, so the ORDERS finish check below sees this
        // placement's lines.
        int newScore = CalculatePoints(result);
        newScore = CalculateBonus(result, newScore);

        Singleton<LevelManager>.Instance.LevelState.Score += newScore;

        // A REMOVE level ends once no cell has glass; an ORDERS level ends once every order is
        // met.
        if (Singleton<LevelManager>.Instance.LevelData.levelType == LevelType.REMOVE && CountGlassyCells() == 0) {
            Singleton<LevelManager>.Instance.FinishLevel();
        }

        if (Singleton<LevelManager>.Instance.LevelData.levelType == LevelType.ORDERS && InformationDisplay.Instance.AllOrdersCheck()) {
            Singleton<LevelManager>.Instance.FinishLevel();
        }
    }

    public void CompleteOrders(Result result){

        // Each Result count is added to the order slot whose index is the OrderType value.
        Singleton<LevelManager>.Instance.LevelState.Orders[(int)OrderType.NECTAR_CELL] += result.NectarCells;
        Singleton<LevelManager>.Instance.LevelState.Orders[(int)OrderType.RED_NECTAR_CELL] += result.RedNectarCells;
        Singleton<LevelManager>.Instance.LevelState.Orders[(int)OrderType.DARK_NECTAR_CELL] += result.DarkNectarCells;
        Singleton<LevelManager>.Instance.LevelState.Orders[(int)OrderType.STRONG_NECTAR_CELL] += result.WhiteNectarCells;
        Singleton<LevelManager>.Instance.LevelState.Orders[(int)OrderType.MIXED_LINE] += result.MixedLines;
        Singleton<LevelManager>.Instance.LevelState.Orders[(int)OrderType.NECTAR_LINE] += result.NectarLines;
        Singleton<LevelManager>.Instance.LevelState.Orders[(int)OrderType.RED_NECTAR_LINE] += result.RedNectarLines;
        Singleton<LevelManager>.Instance.LevelState.Orders[(int)OrderType.DARK_NECTAR_LINE] += result.DarkNectarLines;
        Singleton<LevelManager>.Instance.LevelState.Orders[(int)OrderType.STRONG_NECTAR_LINE] += result.WhiteNectarLines;
    }

    public int CalculatePoints(Result result){

        int newScore = 0;

        // Points are the sum of each count times its per-item value from gameData; an empty Result
        // gives 0.
        newScore += Singleton<GameManager>.Instance.gameData.pointsForNectarCells * result.NectarCells;
        newScore += Singleton<GameManager>.Instance.gameData.pointsForRedNectarCells * result.RedNectarCells;
        newScore += Singleton<GameManager>.Instance.gameData.pointsForDarkNectarCells * result.DarkNectarCells;
        newScore += Singleton<GameManager>.Instance.gameData.pointsForStrongNectarCells * result.WhiteNectarCells;

        newScore += Singleton<GameManager>.Instance.gameData.pointsForMixedLines * result.MixedLines;
        newScore += Singleton<GameManager>.Instance.gameData.pointsForNectarLines * result.NectarLines;
        newScore += Singleton<GameManager>.Instance.gameData.pointsForRedNectarLines * result.RedNectarLines;
        newScore += Singleton<GameManager>.Instance.gameData.pointsForDarkNectarLines * result.DarkNectarLines;
        newScore += Singleton<GameManager>.Instance.gameData.pointsForStrongNectarLines * result.WhiteNectarLines;

        return newScore;
    }

    public int CalculateBonus(Result result, int newScore){

        // Clearing several lines at once multiplies the score by the line count: 300 points from 2
        // lines becomes 600. One line keeps the score and plays a smaller sound; zero lines plays
        // nothing.
        int lines = result.MixedLines + result.NectarLines + result.RedNectarLines + result.DarkNectarLines + result.WhiteNectarLines;

        if (lines > 1) {

            newScore *= lines;

            InformationDisplay.Instance.Bonus(lines);
            Singleton<AudioManager>.Instance.Success2();
        }
        else if (lines == 1) {
            Singleton<AudioManager>.Instance.Success1();
        }

        return newScore;
    }
    
    /**
    * Difuminate a Line
    */
    void ClearLine(Line line){
        
        foreach (Cell lineCell in line.cells) {

            // A glassed cell loses one glass level and keeps its nectar; only a cell without glass
            // is emptied. Example: level 3 glass needs three clears before the cell itself
            // empties.
            if (lineCell.CellGlass == CellGlassType.GLASS_LEVEL_3)
                lineCell.CellGlass = CellGlassType.GLASS_LEVEL_2;
            else if (lineCell.CellGlass == CellGlassType.GLASS_LEVEL_2)
                lineCell.CellGlass = CellGlassType.GLASS_LEVEL_1;
            else if (lineCell.CellGlass == CellGlassType.GLASS_LEVEL_1)
                lineCell.CellGlass = CellGlassType.FREE;
            else
                lineCell.CellState = CellStateType.EMPTY;
        }
    }

    private void SetUpCells(LevelData levelData){

        //Colocamos los objetos de los cells
        if (levelData.levelType == LevelType.REMOVE) {

            // The board has a fixed 61 cells, so cells and the level's cells and glases arrays
            // need at least 61 entries.
            for (int i = 0; i < 61; i++) {

                cells[i].SetUpCell(i, 
                                    (CellStateType)levelData.cells[i],
                                    (CellGlassType)levelData.glases[i]);
            }
        }
        else {

            // Levels other than REMOVE ignore glases and start every cell without glass.
            for (int i = 0; i < 61; i++) {

                cells[i].SetUpCell(i, 
                                    (CellStateType)levelData.cells[i], 
                                    CellGlassType.FREE);                                    
            }
        }
    }

    public int CountGlassyCells(){

        int newReturn = 0;

        foreach (Cell cell in cells) {

            // Counts every cell not FREE of glass, whatever its level.
            if (cell.CellGlass != CellGlassType.FREE) {

                newReturn++;
            }
        }

        return newReturn;
    }

    public Cell GetCell(int index)
    {
        return cells[index];
    }

    /**
    * Empty the cells around the explosion cell
    */
    public void Bomb(Cell explosionCell){

        foreach (Cell cell in cells){

            // Every cell whose centre is less than one world unit from the explosion is emptied,
            // the explosion cell included since its distance is 0; glass is left as it is.
            if (Vector3.Distance(cell.transform.position, explosionCell.transform.position) < 1) {

                cell.CellState = CellStateType.EMPTY;
            }
        }
    }

    public void PaintPossibleCells(NectarType nectarType, List<DraggableObjectItem> items, bool fit){

        // The caller passes fit true only when each item found a cell, so GetPanelItem is never
        // null inside this branch.
        if (fit) {

            // Each nectar type maps to the cell state whose sprite previews it; STRONG previews as
            // NECTAR_WHITE.
            CellStateType spriteType = CellStateType.EMPTY;

            switch (nectarType) {

                case NectarType.COMMON: 

                    spriteType = CellStateType.NECTAR;
                    break;

                case NectarType.RED:

                    spriteType = CellStateType.NECTAR_RED;
                    break;

                case NectarType.DARK:

                    spriteType = CellStateType.NECTAR_DARK;
                    break;

                case NectarType.STRONG:

                    spriteType = CellStateType.NECTAR_WHITE;
                    break;
            } 

            foreach (Cell cell in cells) {

                bool foundCell = false;

                foreach (DraggableObjectItem item in items) {
                        
                    if (item.GetPanelItem().Index == cell.Index)
                        foundCell = true;
                }

                // Cells under the piece get the preview and all other cells lose any earlier one,
                // so the preview follows the drag.
                if (foundCell)
                    cell.InstantiatePainted(spriteType);
                else
                    cell.DestroyPainted();
            }
        }
        else {

            // When the piece does not fit, every preview is removed.
            foreach (Cell cell in cells) {
                cell.DestroyPainted();
            }
        }
    }
}
