// The host's typed commands: what a player does (wait, click, tap, drag, key) and what the screen shows.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Text;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.SceneManagement;
using Object = UnityEngine.Object;

/// <summary>
/// Static command layer with no state of its own: it finds its targets in the live scene (by name,
/// by type and index, or by reading the flower's private field), drives input through EngineHost,
/// and turns what the screen shows back into text.
/// </summary>
public static class Host {
	/// <summary>Runs one command line and returns what it has to say ("" when nothing).</summary>
	public static string Execute(string line) {
		// Passing null separators splits on any whitespace, and RemoveEmptyEntries drops the gaps,
		// so "  click  Foo Bar 3 " becomes four tokens: click, Foo, Bar, 3.
		string[] a = line.Trim().Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
		// A blank line or a line starting with # returns "", which the reading loop prints as
		// nothing.
		if (a.Length == 0 || a[0].StartsWith("#")) return "";
		try {
			switch (a[0]) {
				case "wait":
					// The invariant culture makes "0.5" half a second whatever the machine's
					// locale.
					EngineHost.Run(float.Parse(a[1], CultureInfo.InvariantCulture));
					return "";
				case "click":
					// The fourth token is the only optional argument, and tokens after it are
					// ignored.
					return Click(a[1], a[2], a.Length > 3 ? a[3] : null);
				case "tap":
					// With no name, the flower's current piece is tapped; when there is none, Tap
					// gets null and reports it.
					return Tap(a.Length > 1 ? Find(a[1]) : Piece());
				case "drag":
					// The first argument is the cell index and the optional second one names what
					// to drag; a non-number throws FormatException, which the general catch below
					// reports.
					return Drag(int.Parse(a[1]), a.Length > 2 ? Find(a[2]) : Piece());
				case "key":
					// Escape is the only key handled; any other key breaks out of the switch and
					// ends as an unknown command.
					if (a[1] != "escape") break;
					EngineHost.PressKey(KeyCode.Escape);
					EngineHost.Frame();
					return "";
				case "show":
					return Show();
			}
		} catch (IndexOutOfRangeException) {
			// A command without its required tokens fails on an index such as a[1] and is reported
			// with the whole line.
			return "error: missing argument: " + line;
		} catch (Exception e) {
			// Any other failure, including an exception rethrown from a game method in Click,
			// becomes one error line, so the command loop carries on.
			return "error: " + e.Message;
		}
		// Reached both by names the switch does not know and by the key case's break.
		return "error: unknown command: " + line;
	}

	/// <summary>The active scene object with that name, else for "Type3" the 4th active component of that type.</summary>
	public static GameObject Find(string name) {
		// An exact object name is tried first; when several objects share it, the first one the
		// search returns is taken.
		foreach (Transform t in Object.FindObjectsOfType<Transform>())
			if (t.gameObject.name == name) return t.gameObject;
		// A name that has no exact match is split into a non-digit prefix and trailing digits, so
		// "Message2" means component type Message at zero-based index 2.
		Match m = Regex.Match(name, @"^(\D+)(\d+)$");
		if (!m.Success) return null;
		// Matches the runtime type's short name exactly, so components of a subclass with another
		// name are not counted.
		List<MonoBehaviour> list = Object.FindObjectsOfType<MonoBehaviour>().Where(c => c.GetType().Name == m.Groups[1].Value).ToList();
		int n = int.Parse(m.Groups[2].Value);
		// An index past the count gives null, which every caller reports as an error.
		return n < list.Count ? list[n].gameObject : null;
	}

	/// <summary>The piece in the flower, null when none.</summary>
	public static GameObject Piece() {
		Flower flower = Flower.Instance;
		if (flower == null) return null;
		// lastPiece is private, so it is read by reflection; if the field were renamed, GetField
		// would return null and this line would throw.
		GameObject piece = (GameObject)typeof(Flower).GetField("lastPiece", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(flower);
		// Unity's == counts a destroyed object as null, so a destroyed piece is returned as a real
		// null and callers' null checks behave the same way.
		return piece == null ? null : piece;
	}

	/// <summary>What a UI button does: the public method on the component of the object that has it;
	/// ARG is an int, a string, or the name of an object for a component parameter.</summary>
	static string Click(string objectName, string method, string arg) {
		GameObject go = Find(objectName);
		if (go == null) return "error: no object " + objectName;
		UnityEngine.UI.Button button = go.GetComponent<UnityEngine.UI.Button>();
		// A Button whose interactable is false refuses the click, as it would on screen.
		if (button != null && !button.interactable) return "error: " + objectName + " is locked";
		// As the engine's UI: nothing under a CanvasGroup that is not interactable takes a click.
		for (Transform t = go.transform; t != null; t = t.parent)
			if (t.GetComponent<CanvasGroup>() != null && !t.GetComponent<CanvasGroup>().interactable) return "error: " + objectName + " is not showing";
		// The first component in GetComponents order that has a matching method takes the call.
		foreach (MonoBehaviour c in go.GetComponents<MonoBehaviour>()) {
			// Takes public instance methods, inherited ones included, with the given name and with
			// 0 or 1 parameters depending on whether an argument was given; ordering by Depth
			// prefers the most derived declaring type when a method is redeclared along the
			// hierarchy.
			MethodInfo m = c.GetType().GetMethods(BindingFlags.Public | BindingFlags.Instance)
				.Where(x => x.Name == method && x.GetParameters().Length == (arg == null ? 0 : 1))
				.OrderByDescending(x => Depth(x.DeclaringType)).FirstOrDefault();
			if (m == null) continue;
			// The text argument is converted to the method's first parameter type by Arg.
			object[] args = arg == null ? new object[0] : new[] { Arg(arg, m.GetParameters()[0].ParameterType) };
			EngineHost.Call(() => {
				// Reflection wraps the game's exception in TargetInvocationException; rethrowing
				// the inner one through ExceptionDispatchInfo keeps its own type, message and
				// stack.
				try { m.Invoke(c, args); } catch (TargetInvocationException e) { ExceptionDispatchInfo.Capture(e.InnerException).Throw(); }
			});
			// One frame runs after the call, so the command returns after the game has had that
			// frame.
			EngineHost.Frame();
			return "";
		}
		// No component had a public method with that name and parameter count.
		return "error: " + objectName + " has no method " + method + (arg == null ? "()" : "(arg)");
	}

	/// <summary>
	/// Counts the type and all its ancestors: object gives 1 and a direct subclass of object gives
	/// 2, so a larger number is more derived.
	/// </summary>
	static int Depth(Type t) { int d = 0; for (; t != null; t = t.BaseType) d++; return d; }

	static object Arg(string s, Type t) {
		// Strings pass through unchanged.
		if (t == typeof(string)) return s;
		// For a component parameter, the text is an object name; an unknown object passes null to
		// the method.
		if (typeof(Component).IsAssignableFrom(t)) return Find(s)?.GetComponent(t);
		// Other types go through ChangeType with the invariant culture, so "3" becomes an int 3
		// and "1.5" a float.
		return Convert.ChangeType(s, t, CultureInfo.InvariantCulture);
	}

	/// <summary>Press and release without moving (on the current piece: it turns).</summary>
	static string Tap(GameObject go) {
		if (go == null) return "error: nothing to tap";
		// The piece is taken before the tap, so that afterwards the code can tell whether the tap
		// replaced the flower's piece.
		GameObject piece = Piece();
		EngineHost.MouseDown(go);
		EngineHost.MouseUp(go);
		// Runs a tenth of a second of game time so the game can answer the release.
		EngineHost.Run(0.1f);
		// The new piece is reported only when the tapped object was the current piece and the
		// flower now holds a different one.
		return go == piece && Piece() != piece ? "piece: " + PieceText() : "";
	}

	/// <summary>Drags the piece so that its first cell lands over board cell CELL, releases it, runs a few frames.</summary>
	static string Drag(int cell, GameObject piece) {
		if (piece == null) return "error: no piece to drag";
		// The board has 61 cells, indexed 0 to 60.
		if (cell < 0 || cell > 60) return "error: no cell " + cell;
		// The name is kept because a piece that gets placed is destroyed before the result is
		// built.
		string name = piece.name;
		// The first DraggableObjectItem child is Item0, the shape's first cell, as Scenes.Piece
		// builds them.
		Transform first = piece.GetComponentsInChildren<DraggableObjectItem>()[0].transform;
		// The piece's pivot target is the cell position minus the first item's offset from the
		// pivot, so the first item, not the pivot, lands on the cell.
		Vector3 target = Scenes.CellPosition(cell) - (first.position - piece.transform.position);
		target.z = piece.transform.position.z;
		// Screen points for the start and end of the gesture, which MouseDrag takes.
		Vector3 from = Camera.main.WorldToScreenPoint(piece.transform.position), to = Camera.main.WorldToScreenPoint(target);
		EngineHost.MouseDown(piece);
		EngineHost.Frame();
		// Five steps at Lerp fractions 0.2, 0.4, 0.6, 0.8 and 1.0, so the last step lands exactly
		// on the target.
		for (int i = 1; i <= 5; i++) {
			EngineHost.MouseDrag(piece, Vector3.Lerp(from, to, i / 5f));
			EngineHost.Frame();
		}
		EngineHost.MouseUp(piece);
		// 0.4 s of game time lets the drop settle before the result is read.
		EngineHost.Run(0.4f);
		// A piece still alive after the release counts as not taken by the board; a placed one is
		// destroyed and compares equal to null.
		if (piece != null) return name + " not placed at " + cell;
		return name + " placed at " + cell + "; piece: " + PieceText();
	}

	static string PieceText() {
		GameObject p = Piece();
		if (p == null) return "none";
		// Nectar and tutorial pieces also show their NectarType in brackets after the name.
		if (p.GetComponent<Nectar>() != null) return p.name + " (" + p.GetComponent<Nectar>().NectarType + ")";
		if (p.GetComponent<TutorialDraggableObject>() != null) return p.name + " (" + p.GetComponent<TutorialDraggableObject>().NectarType + ")";
		return p.name;
	}

	/// <summary>
	/// Strips rich-text tags such as colour markup; a missing Text component gives "".
	/// </summary>
	static string Plain(UnityEngine.UI.Text t) { return t == null ? "" : Regex.Replace(t.text ?? "", "<[^>]*>", ""); }

	/// <summary>What the screen shows.</summary>
	static string Show() {
		StringBuilder sb = new StringBuilder();
		sb.Append("scene: ").Append(SceneManager.GetActiveScene().name);
		// Only windows whose IsShowing is true are listed, by object name.
		string[] windows = Object.FindObjectsOfType<Window>().Where(w => w.IsShowing()).Select(w => w.name).ToArray();
		sb.Append("\nwindows: ").Append(windows.Length == 0 ? "none" : string.Join(", ", windows));
		LevelManager level = Singleton<LevelManager>.Instance;
		// The failure cause is added only while WindowFailure is showing.
		if (level != null && windows.Contains("WindowFailure")) sb.Append(" (").Append(level.EndLevelCause).Append(")");
		Honeycomb board = Honeycomb.Instance;
		if (level != null && board != null) {
			// LevelId is zero-based, so levels are shown starting at 1.
			sb.Append("\nlevel ").Append(level.LevelId + 1).Append(": ").Append(level.LevelData.levelType).Append(", ").Append(level.LevelState.State);
			sb.Append("\nboard (. empty, n nectar, r red, d dark, w white, X locked, P pipeline; 1-3 glass, + hint):");
			// Help objects mark hint cells; a cell is marked + when a hint sits within 0.1 units
			// of it.
			List<Vector3> hints = Object.FindObjectsOfType<Help>().Select(h => h.transform.position).ToList();
			// r is the row and i the running cell index across all rows; each row starts with the
			// index of its first cell, then (9 - length) * 2 spaces, so a row one cell shorter is
			// indented half of a 4-character cell and the rows form a hexagon (row 0, with 5
			// cells, gets 8 spaces).
			for (int r = 0, i = 0; r < 9; r++) {
				sb.Append('\n').Append(i.ToString().PadLeft(3)).Append(": ").Append(' ', (9 - Scenes.RowLength[r]) * 2);
				for (int k = 0; k < Scenes.RowLength[r]; k++, i++) {
					Cell cell = board.GetCell(i);
					int glass = (int)cell.CellGlass;
					// Each cell takes 4 characters: its state letter, then a glass level 1-3 or
					// the hint mark (glass wins over the hint), then two spaces.
					sb.Append(Code(cell.CellState)).Append(glass > 0 ? (char)('0' + glass)
						: hints.Any(h => Vector3.Distance(h, cell.transform.position) < 0.1f) ? '+' : ' ').Append("  ");
				}
				// Trims the trailing spaces of the row just written.
				sb.Length = sb.ToString().TrimEnd().Length;
			}
			sb.Append("\npiece: ").Append(PieceText());
		}
		InformationDisplay info = InformationDisplay.Instance;
		if (info != null) {
			// A star counts as lit when its sprite is the starOn sprite.
			int lit = info.stars.Count(s => s.sprite == info.starOn);
			sb.Append('\n').Append(Plain(info.textLeftPanelTitle)).Append(": ").Append(Plain(info.textLeftPanel))
				.Append("  score: ").Append(Plain(info.textScore)).Append("  stars: ").Append(lit);
			PanelOrdersItem[] orders = Object.FindObjectsOfType<PanelOrdersItem>();
			// An order shows "done" when its check image is active, otherwise its remaining text.
			if (orders.Length > 0)
				sb.Append("\norders: ").Append(string.Join(", ", orders.Select(o => o.imageCheck.activeSelf ? "done" : Plain(o.textValue))));
		}
		Message[] rows = Object.FindObjectsOfType<Message>();
		// Messages are labelled Message0, Message1 and so on, in the type-and-index form that Find
		// accepts.
		if (rows.Length > 0)
			sb.Append("\nmessages: ").Append(string.Join("; ", rows.Select((m, i) => "Message" + i + " " + m.textTitle.text + ": " + m.textMessage.text)));
		LevelButton[] buttons = Object.FindObjectsOfType<LevelButton>();
		// An interactable level button shows its number, "open" and its lit stars (for example "3
		// open 2*"); any other shows "locked".
		if (buttons.Length > 0)
			sb.Append("\nlevel buttons: ").Append(string.Join(", ", buttons.Select(b => b.textLevelNumber.text + (b.GetComponent<UnityEngine.UI.Button>().interactable
				? " open " + new[] { b.star1, b.star2, b.star3 }.Count(s => s.sprite == b.spriteStarOn) + "*" : " locked"))));
		WindowLevel windowLevel = Object.FindObjectOfType<WindowLevel>();
		if (windowLevel != null && windowLevel.IsShowing()) {
			// One entry per child of the scores list; a child without FriendLevelData is the
			// first-record row.
			List<string> scores = windowLevel.panelHightScores.friendsContent.transform.Cast<Transform>().Select(t => t.GetComponent<FriendLevelData>()).Select(f => f == null ? "first record"
				: f.textPosition.text + " " + f.textName.text + " " + f.textScore.text + (f.maxScoreMark.activeSelf ? " (best)" : "")).ToList();
			sb.Append("\nhigh scores: ").Append(scores.Count == 0 ? "none" : string.Join(", ", scores));
		}
		WindowPowerUp powerUp = Object.FindObjectOfType<WindowPowerUp>();
		// Friend rows are labelled in the ToggleFriendSelector-and-index form, with "(selected)"
		// for chosen friends.
		if (powerUp != null && powerUp.IsShowing())
			sb.Append("\nfriends: ").Append(string.Join(", ", powerUp.friendsContent.Cast<Transform>().Select(t => t.GetComponent<ToggleFriendSelector>())
				.Select((f, i) => "ToggleFriendSelector" + i + " " + f.textName.text + (f.GetFacebookSelectableFriend().Select ? " (selected)" : ""))));
		WindowVictory victory = Object.FindObjectOfType<WindowVictory>();
		if (victory != null && victory.IsShowing())
			sb.Append("\nvictory: ").Append(Plain(victory.scoreText)).Append("  stars: ").Append(victory.starImages.Count(s => s.sprite == victory.starOn));
		WindowAchievements achievements = Object.FindObjectOfType<WindowAchievements>();
		if (achievements != null && achievements.IsShowing())
			sb.Append("\nachievements: ").Append(string.Join(" ", achievements.textAchievements.Select(t => t.text)));
		// The user's totals appear only once PowerUps is set; each count is named by casting its
		// list index to PowerUpType.
		if (User.PowerUps != null) {
			sb.Append("\ngold: ").Append(User.Gold).Append("  power-ups: ")
				.Append(string.Join(", ", User.PowerUps.Select((n, i) => (PowerUpType)i + " " + n)));
			// Completed levels are listed one-based with their star counts, for example "1:3*".
			sb.Append("\nlevels done: ").Append(User.Levels.Count == 0 ? "none" : string.Join(" ", User.Levels.Select(l => (l.LevelId + 1) + ":" + l.Stars + "*")));
		}
		return sb.ToString();
	}

	/// <summary>
	/// Maps each cell state to the one letter in the board legend; every state not listed shows as
	/// P.
	/// </summary>
	static char Code(CellStateType state) {
		switch (state) {
			case CellStateType.EMPTY: return '.';
			case CellStateType.NECTAR: return 'n';
			case CellStateType.NECTAR_RED: return 'r';
			case CellStateType.NECTAR_DARK: return 'd';
			case CellStateType.NECTAR_WHITE: return 'w';
			case CellStateType.LOCKED: return 'X';
			case CellStateType.HELP: return 'h';
			default: return 'P';
		}
	}
}
