// The typed commands: each one acts on the running game and returns its output as text
// (nothing is printed here, so tests can drive the game in-process).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using UnityEngine;

/// <summary>
/// Runs one typed command against the live game and answers in text. Execute splits the line into
/// words and dispatches on the first word, ignoring its case; a known word whose arguments don't
/// fit falls through to "unknown command". Look reads Runner.Look, Runner.FindAll and
/// Runner.TakeEvents into a report. The click and drag commands drive input only by setting
/// Runner.MousePosition and Runner.MouseHeld and stepping Runner.Frame. Exceptions become a
/// "failed:" line instead of escaping.
/// </summary>
public static class Commands
{
	/// <summary>
	/// A drag passes through this many evenly spaced positions, one frame each; from 0,0 to 100,50
	/// it goes 10,5, then 20,10, and so on up to 100,50.
	/// </summary>
	const int DragSteps = 10;
	/// <summary>
	/// Long events are cut to this length plus "..." before duplicates are counted, so events that
	/// differ only past this point merge.
	/// </summary>
	const int MaxEventLength = 300;

	public static string Execute(string line)
	{
		// A null line becomes empty, and runs of spaces or tabs never produce empty words.
		string[] words = (line ?? "").Trim().Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
		if (words.Length == 0)
		{
			return "";
		}
		// The text after the command word keeps its inner spacing for click-by-text and type; line
		// is non-null here because words is non-empty.
		string rest = line.Trim().Substring(words[0].Length).Trim();
		try
		{
			// A case returns only when its arguments fit, so "wait -1" or "look now" reaches the
			// unknown-command reply.
			switch (words[0].ToLowerInvariant())
			{
				case "look":
					if (words.Length == 1) return Look();
					break;
				case "click":
					// Two numbers click a point, while "click 120 abc" falls through to a text
					// click on "120 abc".
					if (words.Length == 3 && Number(words[1], out float x) && Number(words[2], out float y))
						return ClickAt(x, y);
					if (rest.Length > 0) return ClickText(Unquote(rest));
					break;
				case "drag":
					if (words.Length == 5 && Number(words[1], out float x1) && Number(words[2], out float y1)
						&& Number(words[3], out float x2) && Number(words[4], out float y2))
						return Drag(x1, y1, x2, y2);
					break;
				case "type":
					if (rest.Length > 0)
					{
						// One frame is stepped so the game reads the typed characters before the
						// reply.
						Runner.Type(rest);
						Runner.Frame();
						return "typed \"" + rest + "\"";
					}
					break;
				case "key":
					if (words.Length == 2 && (words[1] == "return" || words[1] == "backspace"))
					{
						// Only these two keys exist, and they are sent as the characters "\n" and
						// "\b".
						Runner.Type(words[1] == "return" ? "\n" : "\b");
						Runner.Frame();
						return "pressed " + words[1];
					}
					break;
				case "wait":
					// Zero seconds is accepted; negative or unparsable values are not.
					if (words.Length == 2 && Number(words[1], out float seconds) && seconds >= 0f)
					{
						Runner.Run(seconds);
						return "waited " + Format(seconds) + " s";
					}
					break;
				case "quit":
					if (words.Length == 1)
					{
						Application.Quit();
						Runner.Frame();
						return "quit";
					}
					break;
			}
		}
		catch (Exception e)
		{
			// Only the exception's type name and message are returned.
			return "failed: " + e.GetType().Name + ": " + e.Message;
		}
		return "unknown command: " + line.Trim();
	}

	// ------------------------------------------------------------------ look

	static string Look()
	{
		// Sections come in a fixed order: header, 3D texts, cards, last-card buttons, other
		// objects, GUI items, then events.
		StringBuilder sb = new StringBuilder();
		sb.Append("scene ").Append(Runner.SceneName).Append("  time ").Append(Format(Runner.Time)).Append('\n');
		// One snapshot serves the text, object and GUI passes, so they all describe the same
		// moment.
		List<Shown> shown = Runner.Look();
		foreach (Shown s in shown)
		{
			if (s.Kind == "text")
			{
				sb.Append("text ").Append(Quote(s.Text)).Append(" at ").Append(Point(s.Point)).Append('\n');
			}
		}
		Camera camera = Camera.mainCamera;
		List<PlayingCard> cards = new List<PlayingCard>();
		foreach (PlayingCard card in Runner.FindAll<PlayingCard>())
		{
			// A card is listed only when CardName gives a name and its centre projects inside the
			// screen; with no main camera, no cards or buttons are listed.
			if (CardName(card) != null && camera != null && OnScreen(camera.WorldToScreenPoint(card.transform.position), out Vector2 p))
			{
				cards.Add(card);
			}
		}
		// Top of the screen first, then left to right, so a hand reads in order.
		cards.Sort((a, b) => a.transform.position.y != b.transform.position.y
			? b.transform.position.y.CompareTo(a.transform.position.y)
			: a.transform.position.x.CompareTo(b.transform.position.x));
		foreach (PlayingCard card in cards)
		{
			// The printed point avoids cards with a smaller z, so clicking it reaches this card
			// rather than one lying over it.
			sb.Append("card ").Append(CardName(card)).Append(CardState(card)).Append(" at ").Append(Point(VisiblePoint(card, cards, camera))).Append('\n');
		}
		foreach (LastCardButton button in Runner.FindAll<LastCardButton>())
		{
			if (button.gameObject.active && button.renderer != null && button.renderer.enabled && camera != null
				&& OnScreen(camera.WorldToScreenPoint(button.transform.position), out Vector2 p))
			{
				sb.Append("LastCardButton ").Append(button.m_ButtonColor).Append(" at ").Append(Point(p)).Append('\n');
			}
		}
		// Objects are deduplicated by name plus rounded point, so two same-named renderers at one
		// pixel print once.
		HashSet<string> named = new HashSet<string>();
		foreach (Shown s in shown)
		{
			if (s.Kind == "renderer" && !Described(s.Object) && named.Add(s.Object.name + " " + Point(s.Point)))
			{
				sb.Append("object ").Append(s.Object.name).Append(State(s.Object)).Append(" at ").Append(Point(s.Point)).Append('\n');
			}
		}
		foreach (Shown s in shown)
		{
			if (s.Kind == "label" || s.Kind == "box" || s.Kind == "button")
			{
				sb.Append(s.Kind).Append(' ').Append(Quote(s.Text ?? "")).Append(" at ").Append(Point(s.Point)).Append('\n');
			}
		}
		sb.Append("happened:");
		List<string> order = new List<string>();
		Dictionary<string, int> counts = new Dictionary<string, int>();
		// Equal events are merged in first-seen order with a count; three identical lines print
		// once, followed by " (x3)".
		foreach (string e in Runner.TakeEvents())
		{
			string one = OneLine(e);
			if (one.Length > MaxEventLength) one = one.Substring(0, MaxEventLength) + "...";
			if (counts.ContainsKey(one)) counts[one]++;
			else { counts[one] = 1; order.Add(one); }
		}
		foreach (string e in order)
		{
			sb.Append("\n  ").Append(e);
			if (counts[e] > 1) sb.Append(" (x").Append(counts[e]).Append(')');
		}
		return sb.ToString();
	}

	/// <summary>"Ace of Hearts" face up, "back" face down, the suit for a HUD card; null when not shown.</summary>
	static string CardName(PlayingCard card)
	{
		if (!card.gameObject.active)
		{
			return null;
		}
		// An enabled face renderer means face up; HUD cards print only their suit.
		if (card.renderer != null && card.renderer.enabled)
		{
			if (card.m_CardPosition == Globals.CardPosition.HUD) return card.m_suit.ToString();
			return card.m_rank == PlayingCard.Rank.Joker ? "Joker" : card.m_rank + " of " + card.m_suit;
		}
		// Without a visible face, the card counts as shown only if an active child back is
		// rendering.
		foreach (PlayingCardBack back in card.GetComponentsInChildren<PlayingCardBack>())
		{
			if (back.gameObject.active && back.renderer != null && back.renderer.enabled) return "back";
		}
		return null;
	}

	/// <summary>
	/// A point of the card that no card nearer the camera covers (the strip of a hand card that
	/// shows), at half its height; the centre when it is covered whole.
	/// </summary>
	static Vector2 VisiblePoint(PlayingCard card, List<PlayingCard> cards, Camera camera)
	{
		Rect rect = ScreenRect(card, camera);
		float y = rect.y + rect.height * 0.5f;
		float bestStart = 0f, bestLength = 0f, start = 0f, length = 0f;
		// Samples run one pixel apart along the middle row; a card rect at x 100, width 60,
		// covered from 120 onward has uncovered samples 100.5 to 119.5, giving the point 100.5 +
		// 19 × 0.5 = 110.
		for (float x = rect.x + 0.5f; x < rect.x + rect.width; x += 1f)
		{
			// A sample counts as covered only when another listed card with a smaller z contains
			// it.
			bool covered = cards.Exists(other => other != card
				&& other.transform.position.z < card.transform.position.z
				&& ScreenRect(other, camera).Contains(new Vector3(x, y, 0f)));
			if (covered)
			{
				length = 0f;
				continue;
			}
			if (length == 0f) start = x;
			length += 1f;
			if (length > bestLength)
			{
				bestStart = start;
				bestLength = length;
			}
		}
		// With no uncovered sample, the centre of the rect is used.
		return bestLength > 0f ? new Vector2(bestStart + (bestLength - 1f) * 0.5f, y) : new Vector2(rect.x + rect.width * 0.5f, y);
	}

	static Rect ScreenRect(PlayingCard card, Camera camera)
	{
		Vector3 min = camera.WorldToScreenPoint(card.renderer.bounds.min);
		Vector3 max = camera.WorldToScreenPoint(card.renderer.bounds.max);
		return new Rect(min.x, min.y, max.x - min.x, max.y - min.y);
	}

	/// <summary>What the card's colour and place show: greyed out when it can't be played, the top of the pile.</summary>
	static string CardState(PlayingCard card)
	{
		string state = "";
		// A red channel below 0.5 marks the card as greyed, so a colour of 0.4 grey qualifies but
		// white does not.
		if (card.renderer.enabled && card.renderer.material.color.r < 0.5f) state += " (greyed)";
		if (card.m_CardPosition == Globals.CardPosition.Pile && card.IsTopmostCardInPosition()) state += " (top of pile)";
		return state;
	}

	/// <summary>Lit or not for the blocks and symbols of a seat's frame; the suit a Joker chose.</summary>
	static string State(GameObject go)
	{
		ProgressBlock block = go.GetComponent<ProgressBlock>();
		RadSymbol symbol = go.GetComponent<RadSymbol>();
		if (block != null) return block.IsDisabled ? " (off)" : " (lit)";
		if (symbol != null) return symbol.IsDisabled ? " (off)" : " (lit)";
		// A suit-only marker shows the top pile card's suit, and only when the deck reports a top
		// index.
		if (go.GetComponent<PlayingCardSuitOnly>() != null && Deck.GetTopPileCardIndex(out int top))
		{
			return " (" + Deck.mCards[top].m_suit + ")";
		}
		return "";
	}

	/// <summary>Parts of cards, of last-card buttons and of captioned buttons are told by those.</summary>
	static bool Described(GameObject go)
	{
		// Clickable objects and menu buttons are skipped only when a visible, non-empty caption
		// exists, since that caption is already printed as text.
		if (go.GetComponent<Clickable3DObject>() != null || go.GetComponent<MainMenuButton>() != null)
		{
			foreach (TextMesh text in go.transform.GetComponentsInChildren<TextMesh>())
			{
				if (text.gameObject.active && text.renderer.enabled && !string.IsNullOrEmpty(text.text)) return true;
			}
		}
		// Walking up the parents skips every child of a card or a last-card button as well.
		for (Transform t = go.transform; t != null; t = t.parent)
		{
			if (t.GetComponent<PlayingCard>() != null || t.GetComponent<LastCardButton>() != null) return true;
		}
		return false;
	}

	// ------------------------------------------------------------------ clicks

	static string ClickText(string text)
	{
		// An exact match is tried first, so "Quit" beats "quit" when both are on screen; the
		// case-insensitive pass runs only if that fails.
		Shown best = FindText(text, StringComparison.Ordinal) ?? FindText(text, StringComparison.OrdinalIgnoreCase);
		if (best == null)
		{
			return "nothing reads " + Quote(text);
		}
		Click(best.Point);
		return "clicked " + Quote(best.Text) + " at " + Point(best.Point);
	}

	/// <summary>The GUI button or label on top (drawn last), else the 3D text nearest the camera.</summary>
	static Shown FindText(string text, StringComparison comparison)
	{
		Shown gui = null, mesh = null;
		foreach (Shown s in Runner.Look())
		{
			// A text matches raw or flattened, so a multi-line caption can be typed exactly as
			// Look printed it.
			if (s.Text == null || !(string.Equals(s.Text, text, comparison) || string.Equals(OneLine(s.Text), text, comparison))) continue;
			// A later GUI item replaces an earlier one, while 3D text keeps the match with the
			// smallest z.
			if (s.Kind == "button" || s.Kind == "label") gui = s;
			else if (s.Kind == "text" && (mesh == null || s.Object.transform.position.z < mesh.Object.transform.position.z)) mesh = s;
		}
		return gui ?? mesh;
	}

	static string ClickAt(float x, float y)
	{
		Vector2 point = new Vector2(x, y);
		bool found = false;
		foreach (Shown s in Runner.Look())
		{
			// 3D text is hit within 8 pixels of its point on each axis; other kinds need the point
			// inside their rect. If nothing matches, no input is sent.
			if (s.Kind == "text" ? Math.Abs(s.Point.x - x) <= 8f && Math.Abs(s.Point.y - y) <= 8f : s.Rect.Contains(new Vector3(x, y, 0f)))
			{
				found = true;
				break;
			}
		}
		if (!found)
		{
			return "nothing at " + Point(point);
		}
		Click(point);
		return "clicked at " + Point(point);
	}

	static void Click(Vector2 point)
	{
		// The pointer moves a frame before the press, is held for one frame, and two frames follow
		// the release.
		Runner.MousePosition = new Vector3(point.x, point.y, 0f);
		Runner.Frame();
		Runner.MouseHeld = true;
		Runner.Frame();
		Runner.MouseHeld = false;
		Runner.Frame();
		Runner.Frame();
	}

	static string Drag(float x1, float y1, float x2, float y2)
	{
		Runner.MousePosition = new Vector3(x1, y1, 0f);
		// The press starts at the start point in the same frame.
		Runner.MouseHeld = true;
		Runner.Frame();
		for (int i = 1; i <= DragSteps; i++)
		{
			float f = (float)i / DragSteps;
			Runner.MousePosition = new Vector3(x1 + (x2 - x1) * f, y1 + (y2 - y1) * f, 0f);
			Runner.Frame();
		}
		Runner.MouseHeld = false;
		Runner.Frame();
		Runner.Frame();
		return "dragged from " + Point(new Vector2(x1, y1)) + " to " + Point(new Vector2(x2, y2));
	}

	// ------------------------------------------------------------------ text helpers

	static bool OnScreen(Vector3 screen, out Vector2 point)
	{
		// The point is always set, even when false is returned; screen edges count as on screen.
		point = new Vector2(screen.x, screen.y);
		return screen.x >= 0f && screen.x <= Screen.width && screen.y >= 0f && screen.y <= Screen.height;
	}

	static bool Number(string word, out float value)
	{
		// Invariant culture makes "1.5" parse the same under any locale.
		return float.TryParse(word, NumberStyles.Float, CultureInfo.InvariantCulture, out value);
	}

	static string Format(float value)
	{
		// Trailing zeros are dropped, so 3 gives "3" and 1.256 gives "1.26".
		return value.ToString("0.##", CultureInfo.InvariantCulture);
	}

	static string Point(Vector2 p)
	{
		// Math.Round rounds halves to even, so 110.5 prints as 110 and 111.5 as 112.
		return (int)Math.Round(p.x) + "," + (int)Math.Round(p.y);
	}

	static string Quote(string text)
	{
		return "\"" + OneLine(text) + "\"";
	}

	static string Unquote(string text)
	{
		// Quotes are removed only when they wrap both ends; "\"abc" stays as typed.
		if (text.Length >= 2 && text[0] == '"' && text[text.Length - 1] == '"')
		{
			return text.Substring(1, text.Length - 2);
		}
		return text;
	}

	static string OneLine(string text)
	{
		// "\r\n" is replaced first so it becomes one "\\n" rather than two.
		return text.Replace("\r\n", "\\n").Replace("\n", "\\n").Replace("\r", "\\n");
	}
}
