/*
 * Shows one level order in the orders panel: an icon for a single cell or a line of three cells of
 * the needed nectar, and a progress label. UpdateData must run first to set which order it shows;
 * Update then compares the level's target with the progress counted in LevelState and latches to a
 * check mark once met. Check lets other code ask whether the order is done.
 */
using UnityEngine;
using UnityEngine.UI;

public class PanelOrdersItem : MonoBehaviour
{
    public Text textValue;
    public GameObject imageLine;
    public GameObject imageCell;
    public GameObject imageCheck;

    private int index;
    private OrderType orderType;
    /// <summary>
    /// Once true it stays true, so the item stops updating and keeps the check mark.
    /// </summary>
    private bool check;

    public void UpdateData(int index){

        this.index = index;
        orderType = Singleton<LevelManager>.Instance.LevelData.orders[index].orderType;
        check = false;

        // Starts at 0 before any progress; Update replaces it with the counted progress.
        textValue.text = "0/" + Singleton<LevelManager>.Instance.LevelData.orders[index].value.ToString();

        switch (orderType) {

            // Cell orders hide the line icon and show one cell of the matching nectar.
            case OrderType.NECTAR_CELL:

                imageLine.SetActive(false);
                imageCell.GetComponent<Image>().sprite = Util.GetNectarSprite(NectarType.COMMON);
                break;

            case OrderType.RED_NECTAR_CELL:

                imageLine.SetActive(false);
                imageCell.GetComponent<Image>().sprite = Util.GetNectarSprite(NectarType.RED);
                break;

            case OrderType.DARK_NECTAR_CELL:

                imageLine.SetActive(false);
                imageCell.GetComponent<Image>().sprite = Util.GetNectarSprite(NectarType.DARK);
                break;

            case OrderType.STRONG_NECTAR_CELL:

                imageLine.SetActive(false);
                imageCell.GetComponent<Image>().sprite = Util.GetNectarSprite(NectarType.STRONG);
                break;

            // A mixed line is pictured as common, red and common nectar.
            case OrderType.MIXED_LINE:

                imageCell.SetActive(false);
                imageLine.transform.GetChild(0).GetComponent<Image>().sprite = Util.GetNectarSprite(NectarType.COMMON);
                imageLine.transform.GetChild(1).GetComponent<Image>().sprite = Util.GetNectarSprite(NectarType.RED);
                imageLine.transform.GetChild(2).GetComponent<Image>().sprite = Util.GetNectarSprite(NectarType.COMMON);
                break;

            // Line orders hide the single cell and colour all three cells of the line icon.
            case OrderType.NECTAR_LINE:

                imageCell.SetActive(false);
                imageLine.transform.GetChild(0).GetComponent<Image>().sprite = Util.GetNectarSprite(NectarType.COMMON);
                imageLine.transform.GetChild(1).GetComponent<Image>().sprite = Util.GetNectarSprite(NectarType.COMMON);
                imageLine.transform.GetChild(2).GetComponent<Image>().sprite = Util.GetNectarSprite(NectarType.COMMON);
                break;

            case OrderType.RED_NECTAR_LINE:

                imageCell.SetActive(false);
                imageLine.transform.GetChild(0).GetComponent<Image>().sprite = Util.GetNectarSprite(NectarType.RED);
                imageLine.transform.GetChild(1).GetComponent<Image>().sprite = Util.GetNectarSprite(NectarType.RED);
                imageLine.transform.GetChild(2).GetComponent<Image>().sprite = Util.GetNectarSprite(NectarType.RED);
                break;

            case OrderType.DARK_NECTAR_LINE:

                imageCell.SetActive(false);
                imageLine.transform.GetChild(0).GetComponent<Image>().sprite = Util.GetNectarSprite(NectarType.DARK);
                imageLine.transform.GetChild(1).GetComponent<Image>().sprite = Util.GetNectarSprite(NectarType.DARK);
                imageLine.transform.GetChild(2).GetComponent<Image>().sprite = Util.GetNectarSprite(NectarType.DARK);
                break;

            case OrderType.STRONG_NECTAR_LINE:

                imageCell.SetActive(false);
                imageLine.transform.GetChild(0).GetComponent<Image>().sprite = Util.GetNectarSprite(NectarType.STRONG);
                imageLine.transform.GetChild(1).GetComponent<Image>().sprite = Util.GetNectarSprite(NectarType.STRONG);
                imageLine.transform.GetChild(2).GetComponent<Image>().sprite = Util.GetNectarSprite(NectarType.STRONG);
                break;
        }
    }

    public void Update(){

        if (check)
            return;

        // Remaining count: target minus progress, such as 10 minus 3 giving 7; reaching zero or
        // below marks the order done.
        int value = Singleton<LevelManager>.Instance.LevelData.orders[index].value - Singleton<LevelManager>.Instance.LevelState.Orders[(int)orderType];

        if (value <= 0) {
            check = true;
            textValue.gameObject.SetActive(false);
            imageCheck.SetActive(true);
        }

        if (textValue.text != value.ToString()){
            // The label shows progress over target, so 3 counted of 10 reads 3/10.
            textValue.text = Singleton<LevelManager>.Instance.LevelState.Orders[(int)orderType].ToString() + "/" + Singleton<LevelManager>.Instance.LevelData.orders[index].value.ToString();
        }
    }

    public bool Check(){

        // Runs Update first so the answer reflects the current counts even before this frame's
        // Update.
        Update();

        return check;
    }
}
