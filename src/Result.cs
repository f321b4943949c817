/// <summary>
/// What one board check cleared: nectar cells by colour, and lines by kind. A line whose nectar is
/// all one colour counts for that colour; more than one colour makes it a mixed line. The same
/// counts are added to the player's achievements.
/// </summary>
public class Result {
    public int NectarCells { get; private set; }
    public int RedNectarCells { get; private set; }
    public int DarkNectarCells { get; private set; }
    public int WhiteNectarCells { get; private set; }

    public int MixedLines { get; private set; }
    public int NectarLines { get; private set; }
    public int RedNectarLines { get; private set; }
    public int DarkNectarLines { get; private set; }
    public int WhiteNectarLines { get; private set; }

    public void CountLine(Line line){
        int nectar = 0, red = 0, dark = 0, white = 0;

        // Cells of other states (pipelines) are not counted.
        foreach (Cell cell in line.cells) {
            switch (cell.CellState) {
            case CellStateType.NECTAR: nectar++; break;
            case CellStateType.NECTAR_RED: red++; break;
            case CellStateType.NECTAR_DARK: dark++; break;
            case CellStateType.NECTAR_WHITE: white++; break;
            }
        }

        NectarCells += nectar;
        RedNectarCells += red;
        DarkNectarCells += dark;
        WhiteNectarCells += white;

        int colours = (nectar > 0 ? 1 : 0) + (red > 0 ? 1 : 0) + (dark > 0 ? 1 : 0) + (white > 0 ? 1 : 0);
        User.Achievement[(int)AchievementType.ACHIEVEMENT0_COLLECTOR] += nectar;
        User.Achievement[(int)AchievementType.ACHIEVEMENT4_RED_COLLECTOR] += red;
        User.Achievement[(int)AchievementType.ACHIEVEMENT12_DARK_COLLECTOR] += dark;
        User.Achievement[(int)AchievementType.ACHIEVEMENT17_WHITE_COLLECTOR] += white;

        if (colours > 1) {
            MixedLines++;
            User.Achievement[(int)AchievementType.ACHIEVEMENT5_MIXED_LINES]++;
        } else if (nectar > 0) {
            NectarLines++;
            User.Achievement[(int)AchievementType.ACHIEVEMENT1_LINES]++;
        } else if (red > 0) {
            RedNectarLines++;
            User.Achievement[(int)AchievementType.ACHIEVEMENT6_RED_LINES]++;
        } else if (dark > 0) {
            DarkNectarLines++;
            User.Achievement[(int)AchievementType.ACHIEVEMENT14_DARK_LINES]++;
        } else if (white > 0) {
            WhiteNectarLines++;
            User.Achievement[(int)AchievementType.ACHIEVEMENT19_WHITE_LINES]++;
        }
    }
}
