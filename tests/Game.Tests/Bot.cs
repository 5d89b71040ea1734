using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;

/// <summary>
/// Plays the bottom seat of the GamePlay scene as a user would, from what `look` shows: plays a
/// card when one is playable, draws when DRAW shows, presses the last-card pattern, picks a suit
/// for a Joker and continues past round summaries.
/// </summary>
static class Bot
{
	/// <summary>A thing `look` lists: its kind ("card", "text", "object", "LastCardButton"), what it reads and its point.</summary>
	public sealed class Item
	{
		public string Kind, Name;
		public float X, Y;
		public string At => X.ToString(CultureInfo.InvariantCulture) + " " + Y.ToString(CultureInfo.InvariantCulture);
	}

	static readonly Regex Line = new Regex("^(card|text|object|LastCardButton) \"?(.*?)\"? at (-?\\d+),(-?\\d+)$");

	/// <summary>The items of a look text, in the order shown.</summary>
	public static List<Item> Items(string look)
	{
		var items = new List<Item>();
		foreach (string line in look.Split('\n'))
		{
			Match m = Line.Match(line.TrimEnd());
			if (m.Success)
			{
				items.Add(new Item { Kind = m.Groups[1].Value, Name = m.Groups[2].Value, X = float.Parse(m.Groups[3].Value, CultureInfo.InvariantCulture), Y = float.Parse(m.Groups[4].Value, CultureInfo.InvariantCulture) });
			}
		}
		return items;
	}

	/// <summary>The game time a look text shows.</summary>
	public static float Time(string look)
	{
		return float.Parse(Regex.Match(look, @"time (\d+(\.\d+)?)").Groups[1].Value, CultureInfo.InvariantCulture);
	}

	/// <summary>
	/// Plays until until(look) is true and returns that look text; throws when maxGameSeconds of
	/// game time pass first. until is asked before each step, so it sees every look the bot acts
	/// on; the caller decides there about "New Match" and "Quit" (the bot only clicks "Continue").
	/// </summary>
	public static string Play(Session s, Func<string, bool> until, float maxGameSeconds = 900)
	{
		string look = s.Do("look");
		float end = Time(look) + maxGameSeconds;
		while (!until(look))
		{
			if (Time(look) > end)
			{
				throw new TimeoutException("the bot ran out of game time; last look:\n" + look);
			}
			Act(s, Items(look));
			look = s.Do("look");
		}
		return look;
	}

	/// <summary>One step: the first of the things a user would do that the screen offers, else a short wait.</summary>
	static void Act(Session s, List<Item> items)
	{
		// After a Joker the pile shows the chosen suit over it instead of its top card.
		Item pile = items.FirstOrDefault(i => i.Kind == "card" && i.Name.EndsWith("(top of pile)"))
			?? items.FirstOrDefault(i => i.Kind == "object" && i.Name.StartsWith("Chosen Suit"));
		// The rightmost playable card: a card is picked up by moving up over it, and the cards in
		// front of it (to its right) are then not playable, so they don't take the pointer over.
		Item playable = items.Where(i => i.Kind == "card" && i.Y < 100 && i.Name != "back" && !i.Name.Contains("(")).OrderBy(i => i.X).LastOrDefault();
		Item dialog = items.FirstOrDefault(i => i.Kind == "object" && i.Name == "Last Card Dialog");
		Item suit = items.FirstOrDefault(i => i.Kind == "card" && i.Name.EndsWith("_Center"));
		if (dialog != null)
		{
			// The pattern lies on the dialog; the buttons to press are the captioned ones below it.
			var pattern = items.Where(i => i.Kind == "LastCardButton" && Math.Abs(i.Y - dialog.Y) < 10).OrderBy(i => i.X).ToList();
			var buttons = items.Where(i => i.Kind == "LastCardButton" && items.Any(t => t.Kind == "text" && t.Name == i.Name && t.X == i.X && t.Y == i.Y));
			foreach (Item colour in pattern)
			{
				Item button = buttons.FirstOrDefault(b => b.Name == colour.Name);
				if (button != null) s.Do("click " + button.At);
			}
			s.Do("wait 0.3");
		}
		else if (suit != null)
		{
			s.Do("click " + suit.At);
			s.Do("wait 0.3");
		}
		else if (items.Any(i => i.Kind == "text" && i.Name == "Continue"))
		{
			s.Do("click Continue");
		}
		else if (pile != null && playable != null)
		{
			// Released over the pile (within about 50 px of it), as near above the card as that allows.
			s.Do("drag " + playable.At + " " + Math.Clamp(playable.X, pile.X - 45, pile.X + 45) + " " + pile.Y);
			s.Do("wait 0.3");
		}
		else if (items.Any(i => i.Kind == "text" && i.Name == "DRAW"))
		{
			Item deck = items.FirstOrDefault(i => i.Kind == "object" && i.Name.StartsWith("Deck"))
				?? items.First(i => i.Kind == "text" && i.Name == "DRAW");
			s.Do("click " + deck.At);
			s.Do("wait 0.3");
		}
		else
		{
			s.Do("wait 0.5");
		}
	}
}
