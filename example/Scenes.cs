// The host's scenes and assets, built in code in their plainest form: blank placeholder sprites,
// objects named as their class. Tests build their scenes with this same code.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>An effect (particles, explosion, rings): it goes away by itself, as the engine's particle systems do.</summary>
public class Effect : MonoBehaviour {
	/// <summary>
	/// Removes the effect's object one second after it starts.
	/// </summary>
	void Start() { Destroy(gameObject, 1f); }
}

/// <summary>
/// Builds the 61-cell board geometry, the piece shapes and every prefab in code, then registers
/// three scene builders; Register has to run before any scene loads, because the builders read the
/// prefabs and Data made here.
/// </summary>
public static class Scenes {
	// Board: a hexagon 5 cells to a side, rows of 5..9..5 cells, index row by row from the top.
	const float Spacing = 0.8f;
	/// <summary>
	/// The row lengths add up to 61 cells.
	/// </summary>
	public static readonly int[] RowLength = { 5, 6, 7, 8, 9, 8, 7, 6, 5 };
	/// <summary>
	/// 27 lines: the 9 rows, then 9 lines for each of the two slanted directions.
	/// </summary>
	public static List<int[]> Lines;                                   // the 27 rows of cells
	// Shape cells as {dx2, drow}: dx2 counts half spacings to the right, drow rows down; first cell first.
	static Dictionary<string, int[][]> Shapes;                         // key: the piece name's last two characters
	/// <summary>
	/// The single GameData asset, handed to every scene's GameManager.
	/// </summary>
	public static GameData Data;
	/// <summary>
	/// Piece prefabs in the order Flower reads them, with the one-cell piece at index 18.
	/// </summary>
	static GameObject[] parts;
	static GameObject bombPrefab, tutorialPiece, audioPrefab, honey, painted, help, glassy, glassBreak, levelButton, message, iap,
		friendRow, firstRecord, friendSelector, textBonus, orderItem, radarRings;
	static Sprite starOn, starOff;

	public static void Register() {
		// Number formatting and parsing that rely on the current culture now behave the same on
		// every machine.
		CultureInfo.DefaultThreadCurrentCulture = CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
		// The board must be built first, because BuildAssets builds its pieces from Shapes and
		// Cover.
		BuildBoard();
		BuildAssets();
		// Each builder runs under the name that scene loads use.
		EngineHost.RegisterScene("Loading", Loading);
		EngineHost.RegisterScene("Menu", Menu);
		EngineHost.RegisterScene("Level", Level);
	}

	// ---- board geometry ----
	static int RowStart(int row) { int s = 0; for (int r = 0; r < row; r++) s += RowLength[r]; return s; }

	/// <summary>The cell at row and doubled column x2 (0 in the middle, neighbours 2 apart), -1 off the board.</summary>
	static int Index(int row, int x2) {
		// Only rows 0 to 8 exist.
		if (row < 0 || row > 8) return -1;
		int n = RowLength[row];
		// In a row of n cells, x2 runs from -(n-1) to n-1 in steps of 2, so its parity must match
		// n-1: row 0 (n=5) takes -4, -2, 0, 2, 4, and row 1 (n=6) takes the odd values -5 to 5.
		if (Math.Abs(x2) > n - 1 || ((x2 + n - 1) & 1) != 0) return -1;
		// Example: row 0 with x2=2 gives 0 + (2+4)/2 = 3.
		return RowStart(row) + (x2 + n - 1) / 2;
	}

	/// <summary>
	/// The inverse of Index, for an index from 0 to 60: it subtracts whole rows, so index 7 loses 5
	/// for row 0, stops at row 1 with 2 left, and gets x2 = 4 - 5 = -1; Index(1, -1) gives 7 back.
	/// </summary>
	static void Coord(int index, out int row, out int x2) {
		row = 0;
		while (index >= RowLength[row]) index -= RowLength[row++];
		x2 = 2 * index - (RowLength[row] - 1);
	}

	public static Vector3 CellPosition(int index) {
		Coord(index, out int row, out int x2);
		// Row 4 is the middle row, so the board's centre cell (index 30) sits at the origin.
		return Offset(x2, row - 4);
	}

	/// <summary>
	/// The row step is Spacing times sqrt(3)/2, so cells in neighbouring rows, half a spacing apart
	/// sideways, are also exactly Spacing apart: sqrt(0.4² + 0.693²) = 0.8. y falls as the row
	/// grows.
	/// </summary>
	static Vector3 Offset(int dx2, int drow) { return new Vector3(dx2 * Spacing / 2, -drow * Spacing * 0.8660254f, 0); }

	/// <summary>The board cells a piece covers with its first cell on firstCell (first cell first); null when it leaves the board.</summary>
	public static int[] Cover(string pieceName, int firstCell) {
		// Instantiated copies carry a "(Clone)" suffix; removing it leaves the shape key as the
		// last two characters, so "NectarB1(Clone)" gives "B1".
		pieceName = pieceName.Replace("(Clone)", "");
		// A name whose last two characters are not a shape key throws KeyNotFoundException.
		int[][] shape = Shapes[pieceName.Substring(pieceName.Length - 2)];
		Coord(firstCell, out int row, out int x2);
		// Each shape cell is shifted by the first cell's row and doubled column; any cell off the
		// board makes Index return -1.
		int[] cells = shape.Select(c => Index(row + c[1], x2 + c[0])).ToArray();
		return cells.Contains(-1) ? null : cells;
	}

	static void BuildBoard() {
		Lines = new List<int[]>();
		// The 9 rows come first; the slanted lines are then grouped by x2 minus row and by x2 plus
		// row, and each key runs over 9 values (for example -12 to 4 in steps of 2), so each
		// direction adds 9 lines with their cells in ascending index.
		for (int r = 0; r < 9; r++) Lines.Add(Enumerable.Range(RowStart(r), RowLength[r]).ToArray());
		// the two slanted directions: (x2 - row) and (x2 + row) constant
		foreach (int sign in new[] { -1, 1 })
			Lines.AddRange(Enumerable.Range(0, 61).GroupBy(i => { Coord(i, out int r, out int x); return x + sign * r; })
				.OrderBy(g => g.Key).Select(g => g.ToArray()));
		// Keys are a letter and a one-digit turn number; a 60-degree turn gives at most 6 distinct
		// orientations, so the key stays two characters, as Cover needs.
		Shapes = new Dictionary<string, int[][]>();
		// Each spec is a letter and its cells as dx2,drow; "C:0,0 2,0 1,1" is two cells side by
		// side with one below, between them.
		foreach (string s in new[] { "A:0,0 2,0", "B:0,0 2,0 4,0", "C:0,0 2,0 1,1", "D:0,0 2,0 3,1", "E:0,0 2,0 4,0 6,0", "F:0,0 2,0 1,1 3,1", "S:0,0" }) {
			int[][] shape = Norm(s.Substring(2).Split(' ').Select(p => p.Split(',').Select(int.Parse).ToArray()));
			// Turns are stored until a turn gives a shape already stored. For A, (0,0 2,0) turns
			// to (0,0 1,1), then to (0,0 -1,1), then back to A1, so A gets the keys A1 to A3 and
			// the single cell S gets only S1.
			for (int turn = 1; !Shapes.Values.Any(v => Same(v, shape)); turn++) {
				Shapes[s[0] + turn.ToString()] = shape;
				// a turn of 60 degrees, in axial coordinates (q, r) -> (-r, q + r)
				shape = Norm(shape.Select(c => { int q = (c[0] - c[1]) / 2, r = c[1]; return new[] { q - r, q + r }; }));
			}
		}
	}

	static int[][] Norm(IEnumerable<int[]> cells) {
		// Sorting by row and then by dx2 puts the top-left cell first, and shifting every cell by
		// it makes that first cell (0,0); this is the first cell that Cover, Piece and Drag rely
		// on.
		int[][] s = cells.OrderBy(c => c[1]).ThenBy(c => c[0]).ToArray();
		return s.Select(c => new[] { c[0] - s[0][0], c[1] - s[0][1] }).ToArray();
	}

	/// <summary>
	/// Compares cell by cell in order, which works only because Norm sorts the same set of cells
	/// into the same sequence.
	/// </summary>
	static bool Same(int[][] a, int[][] b) { return a.Length == b.Length && a.Zip(b, (x, y) => x[0] == y[0] && x[1] == y[1]).All(t => t); }

	// ---- objects ----
	static Sprite Sprite(string name) {
		// A blank 4 by 4 texture with its pivot at the centre serves for every sprite.
		Texture2D texture = new Texture2D(4, 4);
		Sprite sprite = UnityEngine.Sprite.Create(texture, new Rect(0, 0, 4, 4), new Vector2(0.5f, 0.5f));
		sprite.name = name;
		return sprite;
	}

	static GameObject Obj(string name, GameObject parent = null, bool ui = false) {
		// UI objects get a RectTransform when they are created.
		GameObject go = ui ? new GameObject(name, typeof(RectTransform)) : new GameObject(name);
		// Passing false keeps the child's local position instead of its world position.
		if (parent != null) go.transform.SetParent(parent.transform, false);
		return go;
	}

	static GameObject UI(string name, GameObject parent = null) { return Obj(name, parent, true); }
	static T Add<T>(string name, GameObject parent) where T : Component { return UI(name, parent).AddComponent<T>(); }
	static Text Txt(string name, GameObject parent, string text = "") { Text t = Add<Text>(name, parent); t.text = text; return t; }
	static Image Img(string name, GameObject parent, Sprite sprite = null) { Image i = Add<Image>(name, parent); i.sprite = sprite; return i; }
	static GameObject Hidden(GameObject go) { go.SetActive(false); return go; }

	/// <summary>
	/// Every window root also has a CanvasGroup, the component Click checks before it clicks
	/// anything inside.
	/// </summary>
	static T Win<T>(string name) where T : Window {
		GameObject go = UI(name);
		go.AddComponent<CanvasGroup>();
		return go.AddComponent<T>();
	}

	// A prefab is built inactive (so that no message reaches it), then made an asset.
	static GameObject Root(string name, bool ui = false) { GameObject go = Obj(name, null, ui); go.SetActive(false); return go; }
	/// <summary>
	/// MakeAsset runs while the object is still inactive, and only then is it switched on.
	/// </summary>
	static GameObject Asset(GameObject go) { EngineHost.MakeAsset(go); go.SetActive(true); return go; }
	/// <summary>
	/// An effect prefab whose instances remove themselves after one second.
	/// </summary>
	static GameObject Fx(string name) { GameObject go = Root(name); go.AddComponent<Effect>(); return Asset(go); }
	static GameObject Sprited(GameObject go) { go.AddComponent<SpriteRenderer>(); return go; }

	// ---- assets ----
	static void BuildAssets() {
		Data = ScriptableObject.CreateInstance<GameData>();
		Data.name = "GameData";
		Data.pointsForApplyNectarCells = 5; Data.pointsForApplyRedNectarCells = 10;
		Data.pointsForApplyDarkNectarCells = 15; Data.pointsForApplyStrongNectarCells = 20;
		Data.pointsForNectarCells = 10; Data.pointsForRedNectarCells = 20;
		Data.pointsForDarkNectarCells = 30; Data.pointsForStrongNectarCells = 40;
		Data.pointsForMixedLines = 50; Data.pointsForNectarLines = 100; Data.pointsForRedNectarLines = 150;
		Data.pointsForDarkNectarLines = 200; Data.pointsForStrongNectarLines = 250;
		Data.pointsForMoveExtra = 50;
		Data.AdsFrequency = 3;
		Data.HelpFrequency = 10f;
		Data.honeycombSprite = Sprite("honeycomb");
		// One sprite per enum name, in enum order, so a list index cast from the enum value finds
		// its sprite, as Piece does with the NECTAR cell sprite.
		Data.cellSprites = Enum.GetNames(typeof(CellStateType)).Select(n => Sprite("cell " + n)).ToList();
		Data.cellGlassSprites = Enum.GetNames(typeof(CellGlassType)).Select(n => Sprite("glass " + n)).ToList();
		Data.levelTypeSprites = Enum.GetNames(typeof(LevelType)).Select(n => Sprite("type " + n)).ToList();
		// Every power-up gets the same prices for 1, 3 and 5.
		Data.powerUps = Enum.GetNames(typeof(PowerUpType)).Select(n => new PowerUpData { nameKey = n, sprite = Sprite("power-up " + n), buyX1 = 5, buyX3 = 12, buyX5 = 18 }).ToList();
		// thresholds (x, y, z) of the 20 achievements: cells, lines, stars, friends...
		float[] low = { 100, 10, 10, 1, 50, 5, 5, 5, 5, 5, 1, 5, 50, 5, 5, 5, 1, 50, 5, 5 };
		// Each achievement gets three levels, x, 5x and 10x, so 100 becomes (100, 500, 1000).
		Data.AchievementValues = low.Select(x => new Vector3(x, x * 5, x * 10)).ToArray();

		starOn = Sprite("star on"); starOff = Sprite("star off");
		honey = Sprited(Root("Honey"));
		honey.AddComponent<_2dxFX_Liquify>();
		Honey h = honey.AddComponent<Honey>();
		h.time = 1f;
		// One particle effect per NectarType, in enum order.
		h.honeyParticles = Enum.GetNames(typeof(NectarType)).Select(n => Fx("HoneyParticles" + n)).ToArray();
		Asset(honey);
		painted = Asset(Sprited(Root("Painted")));
		help = Sprited(Root("Help"));
		help.AddComponent<_2dxFX_Additive>();
		help.AddComponent<Help>().time = 3f;
		Asset(help);
		glassy = Asset(Sprited(Root("GlassyCell")));
		glassBreak = Fx("GlassyExplosion");
		radarRings = Fx("RadarRings");
		audioPrefab = Asset(Audio(Root("AudioManager")));
		iap = Root("IAPManager");
		iap.AddComponent<IAPManager>();
		Asset(iap);
		// Pieces come before ReadLevels, which hands level 1 the tutorial piece and a part from
		// parts.
		BuildPieces();
		BuildMenuPrefabs();
		BuildLevelPrefabs();
		ReadLevels();
	}

	static void BuildPieces() {
		Dictionary<string, GameObject> byKey = new Dictionary<string, GameObject>();
		foreach (KeyValuePair<string, int[][]> shape in Shapes)
			byKey[shape.Key] = Piece<Nectar>("Nectar" + shape.Key, shape.Value);
		foreach (GameObject piece in byKey.Values) {
			string key = piece.name.Substring(piece.name.Length - 2);
			Nectar nectar = piece.GetComponent<Nectar>();
			string letter = key.Substring(0, 1);
			// turns is how many orientations the letter has; turn is the digit of this key.
			int turns = Shapes.Keys.Count(k => k.StartsWith(letter)), turn = key[1] - '0';
			if (turns > 1) {
				// The right neighbour is the next orientation and the left one the previous,
				// wrapping around: with 3 turns, B1 has right B2 and left B3, and B3 has right B1
				// ((3 % 3) + 1) and left B2 ((3 + 3 - 2) % 3 + 1).
				nectar.rightGroup = byKey[letter + (turn % turns + 1)].GetComponent<Nectar>();
				nectar.leftGroup = byKey[letter + ((turn + turns - 2) % turns + 1)].GetComponent<Nectar>();
			}
		}
		List<GameObject> list = byKey.Where(p => p.Key != "S1").Select(p => p.Value).ToList();
		// Insert at 18 needs at least 18 other pieces in the list, otherwise it throws.
		list.Insert(18, byKey["S1"]);                        // Flower.CreateIndividualNectar takes parts[18]
		parts = list.ToArray();
		// For each shape key, every first cell where the whole shape stays on the board.
		Data.nectarGroupPossibleFits = Shapes.Keys.Select(key => {
			NectarGroupPossibleFits group = new NectarGroupPossibleFits { key = key };
			for (int cell = 0; cell < 61; cell++) {
				int[] cells = Cover(key, cell);
				if (cells != null) group.possibleFits.Add(new PossibleFits { cells = cells.ToList() });
			}
			return group;
		}).ToList();

		// The bomb is a one-cell piece.
		bombPrefab = Piece<Bomb>("Bomb", Shapes["S1"]);
		bombPrefab.GetComponent<Bomb>().explosion = Fx("Explosion");
		// level 1's first piece: a line of three that only lands on the middle row's gap
		tutorialPiece = Piece<TutorialDraggableObject>("TutorialNectarB1", Shapes["B1"]);
		TutorialDraggableObject tutorial = tutorialPiece.GetComponent<TutorialDraggableObject>();
		tutorial.draggableInInactive = true;
		// B1 with its first cell on 29 covers row 4 at x2 -2, 0 and 2, which are cells 29, 30 and
		// 31.
		tutorial.allowedCells = Cover("B1", 29).ToList();
		tutorial.eventName = "Tutorial1Event1";
		tutorial.eventTime = 0.5f;
	}

	/// <summary>
	/// Builds an inactive root holding T, with one child per shape cell, and makes it an asset.
	/// </summary>
	static GameObject Piece<T>(string name, int[][] shape) where T : DraggableObject {
		GameObject go = Root(name);
		go.AddComponent<T>();
		Vector3 center = Vector3.zero;
		// center is the mean of the cell offsets, so the root's origin sits at the shape's
		// centroid: A1's offsets 0 and 0.8 give 0.4, and its items sit at -0.4 and +0.4.
		foreach (int[] c in shape) center += Offset(c[0], c[1]) / shape.Length;
		for (int i = 0; i < shape.Length; i++) {
			// Children are named Item0, Item1 and so on in shape order, so the first child is the
			// first cell.
			GameObject item = Sprited(Obj("Item" + i, go));
			item.GetComponent<SpriteRenderer>().sprite = Data.cellSprites[(int)CellStateType.NECTAR];
			item.AddComponent<DraggableObjectItem>();
			item.transform.position = Offset(shape[i][0], shape[i][1]) - center;
		}
		return Asset(go);
	}

	static GameObject Audio(GameObject go) {
		go.AddComponent<AudioSource>();                     // the music
		AudioManager audio = go.AddComponent<AudioManager>();
		// Each sound gets its own AudioSource on a child object.
		audio.clickAudioSource = Obj("ClickAudioSource", go).AddComponent<AudioSource>();
		audio.success1AudioSource = Obj("Success1AudioSource", go).AddComponent<AudioSource>();
		audio.success2AudioSource = Obj("Success2AudioSource", go).AddComponent<AudioSource>();
		audio.bombAudioSource = Obj("BombAudioSource", go).AddComponent<AudioSource>();
		return go;
	}

	static void BuildMenuPrefabs() {
		levelButton = Root("LevelButton", true);
		// The Button component is what Show checks to tell open levels from locked ones.
		levelButton.AddComponent<Button>();
		LevelButton b = levelButton.AddComponent<LevelButton>();
		b.spriteStarOn = starOn; b.spriteStarOff = starOff;
		b.spriteBackgroundOn = Sprite("level on"); b.spriteBackgroundOff = Sprite("level off");
		b.textLevelNumber = Txt("TextLevelNumber", levelButton);
		b.background = Img("Background", levelButton);
		b.padLock = Img("PadLock", levelButton);
		// All three stars start with the off sprite.
		b.star1 = Img("Star1", levelButton, starOff); b.star2 = Img("Star2", levelButton, starOff); b.star3 = Img("Star3", levelButton, starOff);
		Asset(levelButton);

		message = Root("Message", true);
		Message m = message.AddComponent<Message>();
		m.imageFriend = Img("ImageFriend", message);
		m.imagePowerUp = Img("ImagePowerUp", UI("Frame", UI("IconBlock", message)));
		m.textTitle = Txt("TextTitle", message);
		m.textMessage = Txt("TextMessage", message);
		m.buttonDonate = Add<Button>("ButtonDonate", message);
		m.buttonAccept = Add<Button>("ButtonAccept", message);
		// The accept button starts hidden.
		Hidden(m.buttonAccept.gameObject);
		Asset(message);

		friendRow = Root("FriendLevelData", true);
		FriendLevelData f = friendRow.AddComponent<FriendLevelData>();
		f.textPosition = Txt("TextPosition", friendRow); f.textName = Txt("TextName", friendRow); f.textScore = Txt("TextScore", friendRow);
		f.imageFriend = Img("ImageFriend", friendRow);
		// The mark starts hidden; Show adds "(best)" while it is active.
		f.maxScoreMark = Hidden(UI("MaxScoreMark", friendRow));
		Asset(friendRow);
		firstRecord = Root("FirstRecordLevelData", true);
		// This row has no FriendLevelData, which is how Show tells it is the first-record row.
		Txt("Text", firstRecord, "first record");
		Asset(firstRecord);
	}

	static void BuildLevelPrefabs() {
		friendSelector = Root("ToggleFriendSelector", true);
		friendSelector.AddComponent<CanvasGroup>();
		ToggleFriendSelector t = friendSelector.AddComponent<ToggleFriendSelector>();
		t.imageFriend = Img("ImageFriend", friendSelector);
		t.textName = Txt("TextName", friendSelector);
		Asset(friendSelector);
		textBonus = Root("TextBonus", true);
		textBonus.AddComponent<Text>().text = "Bonus x";
		Asset(textBonus);
		orderItem = Root("PanelOrdersItem", true);
		PanelOrdersItem o = orderItem.AddComponent<PanelOrdersItem>();
		o.textValue = Txt("TextValue", orderItem);
		o.imageLine = UI("ImageLine", orderItem);
		// Three images under the line image.
		for (int i = 0; i < 3; i++) Img("Image" + i, o.imageLine);
		o.imageCell = Img("ImageCell", orderItem).gameObject;
		// Hidden at first; Show reports the order as done once it is active.
		o.imageCheck = Hidden(UI("ImageCheck", orderItem));
		Asset(orderItem);
	}

	static void ReadLevels() {
		ChapterData chapter = ScriptableObject.CreateInstance<ChapterData>();
		chapter.name = "Chapter1";
		chapter.background = Sprite("chapter background");
		chapter.levels = new List<LevelData>();
		// Reads data/levels.txt beside the program and skips blank lines; each other line becomes
		// one level, named Level1, Level2 and so on in file order.
		foreach (string line in File.ReadAllLines(Path.Combine(AppContext.BaseDirectory, "data", "levels.txt"))) {
			if (line.Trim().Length == 0) continue;
			LevelData level = ScriptableObject.CreateInstance<LevelData>();
			level.name = "Level" + (chapter.levels.Count + 1);
			level.Import(line);
			chapter.levels.Add(level);
		}
		// Needs at least one level. Level 1 opens with the tutorial piece, which may only land on
		// cells 29 to 31.
		chapter.levels[0].piece1 = tutorialPiece;
		// First throws if no part is named NectarB1.
		chapter.levels[0].piece2 = parts.First(p => p.name == "NectarB1");   // it turns, as Tutorial1Event2 turns it
		Data.chapters = new List<ChapterData> { chapter };
	}

	// ---- scenes ----
	static void Common() {
		GameObject cam = Obj("Camera");
		// At z -10 the camera looks toward the scene at z 0; an orthographic size of 6 shows 12
		// units top to bottom, which holds the board (rows within about ±2.8) and the flower at y
		// -4.6.
		cam.transform.position = new Vector3(0, 0, -10);
		Camera camera = cam.AddComponent<Camera>();
		camera.orthographic = true;
		camera.orthographicSize = 6;
		// Every scene gets a GameManager holding the shared Data.
		Obj("GameManager").AddComponent<GameManager>().gameData = Data;
	}

	static SpriteRenderer Background(GameObject parent) {
		GameObject go = Sprited(Obj("Background", parent));
		go.AddComponent<Background>();
		return go.GetComponent<SpriteRenderer>();
	}

	static void Loading() {
		Common();
		LoadingManager loading = Obj("LoadingManager").AddComponent<LoadingManager>();
		loading.background = Background(loading.gameObject);
		// The Loading scene gets a live AudioManager built on the spot; Menu and Level get the
		// prefab instead.
		Audio(Obj("AudioManager"));
		Obj("FacebookManager").AddComponent<FacebookManager>();
	}

	static void Menu() {
		Common();
		MenuManager menu = Obj("MenuManager").AddComponent<MenuManager>();
		menu.prefabAudioManager = audioPrefab;
		menu.prefabLevelButton = levelButton;
		menu.levelsContent = UI("LevelsContent", menu.gameObject).transform;
		Obj("WindowsManager").AddComponent<WindowsManager>();
		WindowMessages messages = Win<WindowMessages>("WindowMessages");
		messages.prefabMessage = message;
		messages.messagesContent = UI("MessagesContent", messages.gameObject).transform;
		WindowAchievements achievements = Win<WindowAchievements>("WindowAchievements");
		// One text per achievement, 20 in all, matching the 20 thresholds in Data.
		achievements.textAchievements = Enumerable.Range(0, 20).Select(i => Txt("TextAchievement" + i, achievements.gameObject)).ToArray();
		WindowStore store = Win<WindowStore>("WindowStore");
		store.removeAdsButton = Add<Button>("RemoveAdsButton", store.gameObject);
		store.prefabIAPManager = iap;
		// The menu variant of the level window.
		WindowLevel(true);
	}

	static void WindowLevel(bool menu) {
		WindowLevel window = Win<WindowLevel>("WindowLevel");
		PanelHightScores scores = Add<PanelHightScores>("PanelHightScores", window.gameObject);
		scores.isMenu = menu;
		scores.friendsContent = UI("FriendsContent", scores.gameObject);
		scores.friendLevelDataPrefab = friendRow;
		scores.firstRecordLevelDataPrefab = firstRecord;
		window.panelHightScores = scores;
	}

	static void Level() {
		Common();
		Obj("AdsManager").AddComponent<AdsManager>();
		LevelManager level = Obj("LevelManager").AddComponent<LevelManager>();
		level.prefabAudioManager = audioPrefab;
		level.background = Background(level.gameObject);
		Obj("WindowsManagerLevel").AddComponent<WindowsManagerLevel>();

		Honeycomb honeycomb = Obj("Honeycomb").AddComponent<Honeycomb>();
		// 0.35 is under half of the 0.8 spacing between neighbouring cells.
		honeycomb.nearestLimit = 0.35f;
		// Cell i is placed at CellPosition(i), so board indices, Lines and Drag's targets all
		// refer to the same cells.
		honeycomb.cells = Enumerable.Range(0, 61).Select(i => {
			GameObject go = Sprited(Obj("Cell" + i, honeycomb.gameObject));
			go.transform.position = CellPosition(i);
			Cell cell = go.AddComponent<Cell>();
			cell.prefabHoney = honey; cell.prefabPainted = painted; cell.prefabHelp = help;
			cell.prefabGlassyCell = glassy; cell.prefabGlassyExplossion = glassBreak;
			return cell;
		}).ToArray();
		// Each line holds the Cell components at its indices.
		honeycomb.lines = Lines.Select(l => new Line { cells = l.Select(i => honeycomb.cells[i]).ToList() }).ToList();

		Flower flower = Obj("Flower").AddComponent<Flower>();
		// The flower sits below the board, whose bottom row is at about y -2.8.
		flower.transform.position = new Vector3(0, -4.6f, 0);
		flower.parts = parts;
		flower.bombPrefab = bombPrefab;

		InformationDisplay info = UI("InformationDisplay").AddComponent<InformationDisplay>();
		GameObject hud = info.gameObject;
		info.textLeftPanelTitle = Txt("TextLeftPanelTitle", hud);
		info.textLeftPanel = Txt("TextLeftPanel", hud);
		info.scorePanel = UI("ScorePanel", hud);
		info.textScore = Txt("TextScore", info.scorePanel);
		info.scoreSlider = Img("ScoreSlider", info.scorePanel);
		info.scoreSlider.GetComponent<RectTransform>().sizeDelta = new Vector2(600, 40);
		info.stars = Enumerable.Range(0, 3).Select(i => Img("Star" + i, info.scorePanel, starOff)).ToArray();
		info.sticks = Enumerable.Range(0, 2).Select(i => Img("Stick" + i, info.scorePanel)).ToArray();
		info.starOn = starOn;
		GameObject buttons = UI("PanelButtons", hud);
		buttons.AddComponent<CanvasGroup>();
		info.panelButtons = buttons.GetComponent<RectTransform>();
		GameObject multicolor = UI("MulticolorButtons", hud);
		CanvasGroup group = multicolor.AddComponent<CanvasGroup>();
		// The multicolor panel starts invisible and not interactable, so Click refuses anything
		// under it as not showing.
		group.alpha = 0; group.interactable = false;
		multicolor.AddComponent<MulticolorButtons>().buttons = Enumerable.Range(0, 4).Select(i => UI("MulticolorButton" + i, multicolor)).ToArray();
		info.panelMulticolor = multicolor.GetComponent<RectTransform>();
		info.textBonus = textBonus;
		info.ordersPrefab = orderItem;
		// The orders panel starts hidden.
		info.ordersPanel = Hidden(UI("OrdersPanel", hud));
		info.ordersPanel.AddComponent<OrdersPanel>();

		TutorialManager tutorial = Obj("TutorialManager").AddComponent<TutorialManager>();
		// The tutorial messages are plain windows, each with its CanvasGroup.
		tutorial.message1Level1 = Win<Window>("Message1Level1");
		tutorial.message2Level1 = Win<Window>("Message2Level1");
		tutorial.message1Level3 = Win<Window>("Message1Level3");
		tutorial.message1Level9 = Win<Window>("Message1Level9");
		tutorial.message1Level29 = Win<Window>("Message1Level29");
		tutorial.panelLevelDetail = Win<WindowLevelDetail>("WindowLevelDetail");
		tutorial.flower = flower.gameObject;
		tutorial.radarRings = radarRings;
		tutorial.fingerLevel1 = UI("FingerLevel1", tutorial.gameObject).GetComponent<RectTransform>();

		WindowVictory victory = Win<WindowVictory>("WindowVictory");
		victory.starImages = Enumerable.Range(0, 3).Select(i => Img("Star" + i, victory.gameObject, starOff)).ToArray();
		victory.scoreText = Txt("ScoreText", victory.gameObject);
		victory.starOn = starOn;
		victory.BonusScoreFrame = UI("BonusScoreFrame", victory.gameObject);
		victory.BonusScoreUsed = Hidden(UI("BonusScoreUsed", victory.gameObject));
		Win<WindowFailure>("WindowFailure");
		Win<WindowPause>("WindowPause");
		Win<WindowNoFit>("WindowNoFit");
		WindowLevel(false);
		WindowPowerUp powerUp = Win<WindowPowerUp>("WindowPowerUp");
		powerUp.imagePowerUp = Img("ImagePowerUp", powerUp.gameObject);
		powerUp.textBuyX1 = Txt("TextBuyX1", powerUp.gameObject);
		powerUp.textBuyX3 = Txt("TextBuyX3", powerUp.gameObject);
		powerUp.textBuyX5 = Txt("TextBuyX5", powerUp.gameObject);
		powerUp.prefabFriendSelector = friendSelector;
		powerUp.friendsContent = UI("FriendsContent", powerUp.gameObject).transform;
		powerUp.friendsContent.position = new Vector3(0, 400, 0);   // inside the band where ToggleFriendSelector shows its rows
		// Three power-up buttons with indexes 0 to 2 sit under PanelButtons, and each refers to
		// the one WindowPowerUp.
		for (int i = 0; i < 3; i++) {
			PowerUpButton button = Add<PowerUpButton>("PowerUpButton" + i, buttons);
			button.index = i;
			button.image = Img("Image", button.gameObject);
			button.text = Txt("Text", button.gameObject);
			button.windowPowerUp = powerUp;
		}
	}
}
