/*
 * Plays levels through a scripted host and checks the board rules: placing and rejecting pieces,
 * clearing lines through glass, hints and the no-fit window, ending by moves, time, glass or
 * orders, power-ups and buying them, line scoring, flower colour odds and order items. Each test
 * first calls Open, which saves a player record with gold and power-ups before the game and the
 * level start, so the game reads that record. It then drives play with text commands through Do
 * ("drag", "tap", "wait", "click", "show") and checks the cells, the level state and the user data
 * reloaded from storage. The board has 61 cells, indexed 0 to 60. Scenes.Cover gives the cells a
 * named piece would occupy when dropped on a cell, or null, which the tests treat as off the
 * board. Several tests fill a line except where the piece will go, so the placement completes
 * exactly the lines they intend.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

public class BoardTests : GameTest {
	/// <summary>
	/// Read anew on every use, so it always follows the level currently in play.
	/// </summary>
	static LevelDataState State { get { return LevelManager.Instance.LevelState; } }
	/// <summary>
	/// Only EMPTY counts, so locked or filled cells are never chosen by Spot and count as filled in
	/// FullAfter.
	/// </summary>
	static bool Empty(int i) { return Cell(i).CellState == CellStateType.EMPTY; }
	static bool Showing<T>() where T : Window { return Object.FindObjectOfType<T>().IsShowing(); }

	/// <summary>
	/// Power-up counts go into User.PowerUps from slot 0 in order, so Open(1, 0, 1, 0, 1, 0, 1)
	/// gives [1, 0, 1, 0, 1]. They are saved before StartGame so the level starts with them.
	/// </summary>
	static void Open(int levelId, int gold = 0, params int[] powerUps) {
		SavePlayer(levelId, gold);
		for (int i = 0; i < powerUps.Length; i++) User.PowerUps[i] = powerUps[i];
		Storage.SaveUser();
		StartGame();
		PlayLevel(levelId);
	}

	// The first spot where the current piece covers only empty cells and ok holds.
	static int[] Spot(Func<int[], bool> ok = null) {
		// Drop targets are tried in index order, so the same board and piece always give the same
		// spot.
		for (int c = 0; c < 61; c++) {
			int[] cover = Scenes.Cover(Host.Piece().name, c);
			if (cover != null && cover.All(Empty) && (ok == null || ok(cover))) return cover;
		}
		// Failing here stops a test that would otherwise place nothing and check a board it never
		// changed.
		throw new InvalidOperationException("no spot for " + Host.Piece().name);
	}

	/// <summary>
	/// Dropping on cover[0] must land the piece on that same cover; PlacingAPiece checks this
	/// through the "placed at" reply.
	/// </summary>
	static string Place(int[] cover) { return Do("drag " + cover[0]); }

	// The lines that would be full once these cells are filled too.
	static List<int[]> FullAfter(IEnumerable<int> cells) {
		// The union of the given cells and every cell already not empty (locked ones included); a
		// line lying wholly inside it would be full.
		HashSet<int> filled = new HashSet<int>(cells.Concat(Enumerable.Range(0, 61).Where(i => !Empty(i))));
		return Scenes.Lines.Where(l => l.All(filled.Contains)).ToList();
	}

	static void Fill(IEnumerable<int> cells, int[] except) {
		// Cells under the coming piece stay empty, so the placement itself is what completes the
		// lines.
		foreach (int i in cells.Except(except)) Cell(i).CellState = CellStateType.NECTAR;
	}

	[Fact]
	public void PlacingAPiece() {
		Open(1);
		// A red piece makes the placed cells NECTAR_RED and scores pointsForApplyRedNectarCells
		// for each covered cell.
		Flower.Instance.ConvertPartTo(NectarType.RED);
		int[] cover = Spot();
		Assert.Contains("placed at " + cover[0] + ";", Place(cover));
		Assert.All(cover, i => Assert.Equal(CellStateType.NECTAR_RED, Cell(i).CellState));
		Assert.Equal(1, State.Moves);
		Assert.Equal(Scenes.Data.pointsForApplyRedNectarCells * cover.Length, State.Score);

		GameObject piece = Host.Piece();
		Vector3 home = piece.transform.position;
		CellStateType[] before = Enumerable.Range(0, 61).Select(i => Cell(i).CellState).ToArray();
		// overFilled is the first drop cell where the piece stays on the board but hits a filled
		// cell; "?.Any(...) == true" makes a null cover count as false. offBoard is the first cell
		// where Cover is null.
		int overFilled = Enumerable.Range(0, 61).First(c => Scenes.Cover(piece.name, c)?.Any(i => !Empty(i)) == true);
		int offBoard = Enumerable.Range(0, 61).First(c => Scenes.Cover(piece.name, c) == null);
		foreach (int c in new[] { overFilled, offBoard }) {
			Assert.Equal(piece.name + " not placed at " + c, Do("drag " + c));
			// A rejected drag snaps the piece back to where it was, within 0.01.
			Assert.True(Vector3.Distance(home, piece.transform.position) < 0.01f);
		}
		Assert.Equal(before, Enumerable.Range(0, 61).Select(i => Cell(i).CellState));
		Assert.Equal(1, State.Moves);
	}

	[Fact]
	public void ClearingTwoLinesWithGlass() {
		Open(3);
		int[] row = null, slant = null;
		int[] cover = Spot(cv => {
			row = Scenes.Lines.Take(9).First(l => l.Contains(cv[0]));
			slant = Scenes.Lines.Skip(9).First(l => l.Contains(cv[0]));
			// The row comes from the first nine lines and the second line from the rest, both
			// through the cover's first cell. Requiring exactly two full lines keeps any third
			// line out of the score sum.
			return row.Concat(slant).All(i => Cell(i).CellGlass == CellGlassType.FREE) && FullAfter(cv.Concat(row).Concat(slant)).Count == 2;
		});
		Fill(row.Concat(slant), cover);
		int glass = row.First(i => !cover.Contains(i));
		// Two levels of glass on one row cell outside the cover: clearing takes one level and
		// leaves that cell's nectar in place.
		Cell(glass).CellGlass = CellGlassType.GLASS_LEVEL_2;
		Place(cover);
		foreach (int i in row.Concat(slant).Where(i => i != glass)) Assert.Equal(CellStateType.EMPTY, Cell(i).CellState);
		Assert.Equal(CellStateType.NECTAR, Cell(glass).CellState);
		Assert.Equal(CellGlassType.GLASS_LEVEL_1, Cell(glass).CellGlass);
		GameData d = Scenes.Data;
		// Cells are counted per line, so a cell shared by the row and the slant counts twice. For
		// example, with a 9-cell row, a 5-cell slant, a 2-cell cover and points 1 (apply), 2
		// (cell) and 10 (line), lines = 2·14 + 20 = 48 and the score is 2 + 2·48 = 98; the
		// doubling matches the "Bonus x2" text.
		int lines = d.pointsForNectarCells * (row.Length + slant.Length) + 2 * d.pointsForNectarLines;
		Assert.Equal(d.pointsForApplyNectarCells * cover.Length + 2 * lines, State.Score);
		Assert.Contains(Object.FindObjectsOfType<UnityEngine.UI.Text>(), t => t.text == "Bonus x2");
		InformationDisplay.Instance.Bonus(3);
		// After 2.1 seconds no "Bonus x" text may remain, including the one Bonus(3) just added.
		Do("wait 2.1");
		Assert.DoesNotContain(Object.FindObjectsOfType<UnityEngine.UI.Text>(), t => t.text.StartsWith("Bonus x"));
		// The first two achievement slots hold the cleared cells (shared cells counted twice) and
		// the two lines.
		Assert.Equal(new[] { row.Length + slant.Length, 2 }, User.Achievement.Take(2));
	}

	[Fact]
	public void TappingTurnsThePiece() {
		Open(1);
		Flower.Instance.ConvertPartTo(NectarType.DARK);
		GameObject piece = Host.Piece();
		Assert.Equal("piece: " + piece.GetComponent<Nectar>().rightGroup.name + " (DARK)", Do("tap"));
		// The tapped piece is destroyed, and a destroyed object equals null.
		Assert.True(piece == null);
	}

	[Fact]
	public void HintsThenNoFit() {
		Open(1);
		Place(Spot());
		float idle = Scenes.Data.HelpFrequency;
		// Waiting HelpFrequency − 0.6 and then 0.4 more seconds: with a HelpFrequency of 5, no
		// hint shows at 4.4 s and hints show by 4.8 s.
		Do("wait " + (idle - 0.6f));
		Assert.Empty(Object.FindObjectsOfType<Help>());
		Do("wait 0.4");
		List<Vector3> hints = Object.FindObjectsOfType<Help>().Select(h => h.transform.position).ToList();
		// A cell counts as hinted if a Help object sits within 0.01 of it; there must be one for
		// each item of the current piece.
		int[] hinted = Enumerable.Range(0, 61).Where(i => hints.Any(h => Vector3.Distance(h, Cell(i).transform.position) < 0.01f)).ToArray();
		Assert.Equal(Host.Piece().GetComponentsInChildren<DraggableObjectItem>().Length, hinted.Length);
		Assert.All(hinted, i => Assert.True(Empty(i)));

		int[] cover = Spot();
		// Every other cell is locked, so once the cover is filled nothing else can fit; the no-fit
		// window appears within 3 seconds, not at once, and pauses the level.
		foreach (int i in Enumerable.Range(0, 61).Except(cover)) Cell(i).CellState = CellStateType.LOCKED;
		Place(cover);
		Assert.False(Showing<WindowNoFit>());
		Do("wait 3");
		Assert.True(Showing<WindowNoFit>());
		Assert.Equal(LevelStateType.STATE2_PAUSE, State.State);
	}

	[Fact]
	public void MovesLevelWonAndSaved() {
		Open(1);
		for (int m = 0; m < LevelManager.Instance.LevelData.moves; m++) Place(Spot());
		Do("wait 1.5");
		Assert.True(Showing<WindowVictory>());
		Assert.InRange(State.Stars, 1, 3);
		Storage.LoadUser();
		LevelCompleted saved = User.GetLevelCompletedById(0, 1);
		Assert.Equal(State.Stars, saved.Stars);
		Assert.Equal(State.Score, saved.Score);
	}

	[Fact]
	public void TimedLevelFailsWhenTimeRunsOut() {
		Open(4);
		// Two seconds before the limit the level is still active; four seconds later, two past it,
		// the level has failed.
		Do("wait " + (LevelManager.Instance.LevelData.time - 2));
		Assert.Equal(LevelStateType.STATE1_ACTIVE, State.State);
		Do("wait 4");
		Assert.True(Showing<WindowFailure>());
		Assert.Equal(EndLevelCauseType.NO_MORE_TIME_AND_NO_STARS, LevelManager.Instance.EndLevelCause);
	}

	[Fact]
	public void RemoveLevelEndsWhenNoGlassLeft() {
		Open(3);
		int[] last = Scenes.Lines[8];
		// Glass is cleared everywhere but Lines[8], so completing that line alone must remove the
		// last glass.
		foreach (Cell cell in Honeycomb.Instance.cells.Where(c => !last.Contains(c.Index))) cell.CellGlass = CellGlassType.FREE;
		Assert.True(Honeycomb.Instance.CountGlassyCells() > 0);
		int[] cover = Spot(cv => cv.Any(last.Contains) && FullAfter(cv.Concat(last)).Count == 1);
		Fill(last, cover);
		Place(cover);
		Assert.Equal(0, Honeycomb.Instance.CountGlassyCells());
		Assert.Equal(LevelStateType.STATE3_AUTOMATIC, State.State);
		Do("wait 3.5");
		Assert.True(Showing<WindowVictory>());
	}

	[Fact]
	public void OrdersLevelEndsWhenOrdersMet() {
		Open(2);
		Do("click TutorialManager Tutorial5Event1");
		int[] row = Scenes.Lines[4];
		int[] cover = Spot(cv => cv.Any(row.Contains) && FullAfter(cv.Concat(row)).Count == 1);
		Fill(row, cover);
		Place(cover);
		GameData d = Scenes.Data;
		int moves = LevelManager.Instance.LevelData.moves - 1;
		// Each of the moves left after the one move played adds pointsForMoveExtra: with 20 moves,
		// 19 × pointsForMoveExtra. The 9 is the cell count of Lines[4].
		Assert.Equal(d.pointsForApplyNectarCells * cover.Length + d.pointsForNectarCells * 9 + d.pointsForNectarLines + d.pointsForMoveExtra * moves, State.Score);
		Assert.Contains("orders: done, done", Do("show"));
		Do("wait 3.5");
		Assert.True(Showing<WindowVictory>());
	}

	[Fact]
	public void PowerUpsMovesCellBomb() {
		// Power-ups [1, 0, 1, 0, 1]: slots 0, 2 and 4 hold one each, spent by buttons 0, 1 and 2.
		Open(1, 0, 1, 0, 1, 0, 1);
		Do("click PowerUpButton0 Click");
		Do("wait 1.1");
		Assert.Equal(10, InformationDisplay.Instance.GetRemainingMovements());
		Do("click PowerUpButton1 Click");
		Assert.Equal("NectarS1", Host.Piece().name);
		Do("click PowerUpButton2 Click");
		Assert.Equal("Bomb", Host.Piece().name);
		// Every slot at zero shows that each button spent exactly one power-up.
		Assert.Equal(new[] { 0, 0, 0, 0, 0 }, User.PowerUps);
		Do("drag 13");
		Assert.Equal(CellStateType.EMPTY, Cell(12).CellState);
		Assert.Equal(CellStateType.NECTAR, Cell(11).CellState);
		Assert.Equal(1, State.Moves);
	}

	static int Seconds() {
		// Markup tags are stripped and "m:ss" is parsed, so "1:05" gives 65; any other shape
		// throws.
		string[] t = Regex.Replace(InformationDisplay.Instance.textLeftPanel.text, "<[^>]*>", "").Split(':');
		return int.Parse(t[0]) * 60 + int.Parse(t[1]);
	}

	[Fact]
	public void PowerUpTimeThenBuying() {
		// 15 gold, and a single power-up in slot 1; the first button must spend the TIME power-up.
		Open(4, 15, 0, 1);
		int before = Seconds();
		Do("click PowerUpButton0 Click");
		Do("wait 1.2");
		Assert.True(Seconds() >= before + 3);
		Assert.Equal(0, User.PowerUps[(int)PowerUpType.TIME]);

		Do("click PowerUpButton1 Click");
		Do("wait 0.1");
		Assert.True(Showing<WindowPowerUp>());
		Assert.Equal(LevelStateType.STATE2_PAUSE, State.State);
		// Buy 5 leaves the gold and the CELL count unchanged; Buy 3 costs buyX3, gives three, is
		// saved and lets the level go on.
		Do("click WindowPowerUp Buy 5");
		Assert.Equal(15, User.Gold);
		Assert.Equal(0, User.PowerUps[(int)PowerUpType.CELL]);
		Do("click WindowPowerUp Buy 3");
		Storage.LoadUser();
		Assert.Equal(15 - Scenes.Data.powerUps[(int)PowerUpType.CELL].buyX3, User.Gold);
		Assert.Equal(3, User.PowerUps[(int)PowerUpType.CELL]);
		Assert.Equal(LevelStateType.STATE1_ACTIVE, State.State);
	}

	[Fact]
	public void PowerUpMulticolor() {
		Open(6, 0, 0, 0, 0, 1);
		Do("click PowerUpButton2 Click");
		CanvasGroup group = Object.FindObjectOfType<MulticolorButtons>().GetComponent<CanvasGroup>();
		Assert.True(group.interactable);
		Assert.Equal(0, User.PowerUps[(int)PowerUpType.MULTICOLOR]);
		// The chosen colour always differs from the piece's current one, so the conversion shows.
		NectarType colour = Host.Piece().GetComponent<Nectar>().NectarType == NectarType.COMMON ? NectarType.RED : NectarType.COMMON;
		Do("click MulticolorButtons ConvertTo " + (int)colour);
		Assert.Equal(colour, Host.Piece().GetComponent<Nectar>().NectarType);
	}

	static Result Count(Line line, params CellStateType[] states) {
		// States repeat along the line, so two states alternate; a fresh Result counts only this
		// line.
		for (int i = 0; i < line.cells.Count; i++) line.cells[i].CellState = states[i % states.Length];
		Result r = new Result();
		r.CountLine(line);
		return r;
	}

	[Fact]
	public void ResultKindsOfLine() {
		Open(1);
		List<Line> lines = Honeycomb.Instance.lines;
		Result r = Count(lines[0], CellStateType.NECTAR);
		Assert.Equal(new[] { 5, 1, 0 }, new[] { r.NectarCells, r.NectarLines, r.MixedLines });
		r = Count(lines[1], CellStateType.NECTAR_RED);
		Assert.Equal(new[] { 6, 1 }, new[] { r.RedNectarCells, r.RedNectarLines });
		r = Count(lines[2], CellStateType.NECTAR_DARK);
		Assert.Equal(new[] { 7, 1 }, new[] { r.DarkNectarCells, r.DarkNectarLines });
		r = Count(lines[3], CellStateType.NECTAR_WHITE);
		Assert.Equal(new[] { 8, 1 }, new[] { r.WhiteNectarCells, r.WhiteNectarLines });
		r = Count(lines[4], CellStateType.NECTAR, CellStateType.NECTAR_RED);
		// Nine alternating cells give 5 NECTAR and 4 NECTAR_RED, which makes a mixed line and
		// neither single-colour line.
		Assert.Equal(new[] { 5, 4, 1, 0, 0 }, new[] { r.NectarCells, r.RedNectarCells, r.MixedLines, r.NectarLines, r.RedNectarLines });
		r = Count(lines[5], CellStateType.NECTAR, CellStateType.PIPLINE30A);
		// PIPLINE30A cells don't stop the line counting as a nectar line.
		Assert.Equal(new[] { 4, 1, 0 }, new[] { r.NectarCells, r.NectarLines, r.MixedLines });
		int[] slots = { 0, 1, 4, 5, 6, 12, 14, 17, 19 };
		// The slots add up over the Results: slot 0 is 5 + 5 + 4 = 14 nectar cells, slot 1 is 2
		// nectar lines, slot 4 is 6 + 4 = 10 red cells.
		Assert.Equal(new[] { 14, 2, 10, 1, 1, 7, 1, 8, 1 }, slots.Select(i => User.Achievement[i]));
	}

	[Fact]
	public void FlowerColourByPercentages() {
		Open(16);
		float[] p = LevelManager.Instance.LevelData.randomPercentages;
		HashSet<NectarType> seen = new HashSet<NectarType>();
		for (int seed = 0; seed < 300; seed++) {
			UnityEngine.Random.InitState(seed);
			float roll = UnityEngine.Random.value;
			// The expected colour uses cumulative shares: with p = 0.4, 0.3, 0.2, a roll of 0.65
			// gives RED. Reseeding lets GetNectarType see the same roll, which the test expects to
			// be its first draw.
			NectarType expected = roll < p[0] ? NectarType.COMMON : roll < p[0] + p[1] ? NectarType.RED
				: roll < p[0] + p[1] + p[2] ? NectarType.DARK : NectarType.STRONG;
			UnityEngine.Random.InitState(seed);
			Assert.Equal(expected, Flower.Instance.GetNectarType());
			seen.Add(expected);
		}
		// 300 seeds must reach all four colours.
		Assert.Equal(4, seen.Count);
	}

	[Fact]
	public void OrderItemChecksAndStays() {
		Open(2);
		PanelOrdersItem item = Object.FindObjectsOfType<PanelOrdersItem>().Single(o => o.textValue.text == "0/9");
		// The live orders array: writes go straight into the level state that Check reads.
		int[] orders = State.Orders;
		orders[(int)OrderType.NECTAR_CELL] = 8;
		Assert.False(item.Check());
		Assert.Equal("8/9", item.textValue.text);
		orders[(int)OrderType.NECTAR_CELL] = 9;
		Assert.True(item.Check());
		Assert.True(item.imageCheck.activeSelf);
		Assert.False(item.textValue.gameObject.activeSelf);
		orders[(int)OrderType.NECTAR_CELL] = 0;
		// Once checked, the item stays checked even after the count drops back to 0.
		Assert.True(item.Check());
	}
}
