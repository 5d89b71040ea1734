using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

/// <summary>
/// Whole matches, pause and ads: the GamePlay scene driven through the host's typed
/// commands as a user would, with the bottom seat played by Bot. A seed makes each run repeat.
/// </summary>
public class MatchJobTests
{
	[Fact]
	public void ClassicMatch_OpeningTurnsRoundsMatchSummaryNewMatchQuitAndRecord()
	{
		using (Session s = BeginMatch(19, "Classic"))
		{
			string loading = s.Do("look");
			Assert.StartsWith("scene GamePlay", loading);
			Assert.Contains("\nbox \"Loading", loading);

			// The opening, in order: ROUND 1, the doors, the game type, high carding, DEALER, the deal.
			List<string> opening = Opening(s);
			int[] seen = new[] { "text \"ROUND 1\"", "sound: doors", "text \"Empty your hand first to win!\"",
				"text \"High Carding For Dealer\"", "text \"DEALER\"", " Deals " }
				.Select(step => opening.FindIndex(l => l.Contains(step))).ToArray();
			Assert.DoesNotContain(-1, seen);
			Assert.Equal(seen.OrderBy(i => i), seen);

			// DEALER stands over the highest of the four high cards; that seat deals.
			string high = opening[seen[4]];
			List<Bot.Item> highCards = Bot.Items(high).Where(i => i.Kind == "card").ToList();
			Assert.Equal(new[] { "Bottom", "Left", "Right", "Top" }, highCards.Select(Seat).OrderBy(x => x));
			Func<Bot.Item, int> rank = c => Array.IndexOf(Ranks, c.Name.Split(' ')[0]);
			Bot.Item dealer = Text(high, "DEALER");
			Bot.Item highest = highCards.Single(c => Math.Abs(dealer.X - c.X) <= 10 && Math.Abs(dealer.Y - c.Y) <= 25);
			Assert.Equal(highCards.Max(rank), rank(highest));
			Match deals = opening.Select(l => Regex.Match(l, "text \"(\\w+) Deals (Clockwise|Counterclockwise)\"")).First(m => m.Success);
			Assert.Equal(Names[Seat(highest)], deals.Groups[1].Value);

			// Five cards to each seat (yours face up) and one to the pile.
			string dealt = opening.Last();
			foreach (string seat in Names.Keys)
			{
				Assert.Equal(5, Hand(dealt, seat).Count);
			}
			Assert.DoesNotContain(Hand(dealt, "Bottom"), c => c.Name == "back");
			Assert.DoesNotContain(Hand(dealt, "Left").Concat(Hand(dealt, "Top")).Concat(Hand(dealt, "Right")), c => c.Name != "back");

			// Your turn: a greyed card and a card released away from the pile come back; a playable
			// card dragged up onto the pile is played.
			var looks = new List<string>();
			string turn = Bot.Play(s, l => Record(looks, l) && MyTurn(l));
			Bot.Item greyed = Hand(turn, "Bottom").First(c => c.Name.EndsWith("(greyed)"));
			Bot.Item card = Playable(turn), pile = Pile(turn);
			s.Do($"drag {greyed.At} {pile.At}");
			s.Do($"drag {card.At} {card.X} 420");
			s.Do("wait 1");
			string back = s.Do("look");
			Assert.Equal(Lines(turn, "card "), Lines(back, "card "));
			s.Do($"drag {card.At} {Math.Clamp(card.X, pile.X - 45, pile.X + 45)} {pile.Y}");
			s.Do("wait 1");
			string played = s.Do("look");
			Assert.Equal(card.Name + " (top of pile)", Pile(played).Name);
			Assert.Equal(Hand(turn, "Bottom").Count - 1, Hand(played, "Bottom").Count);
			Assert.Contains("sound: card play", played);

			// With nothing playable DRAW shows over the deck; clicking the deck draws a card.
			string draw = Bot.Play(s, l => Record(looks, l) && l.Contains("text \"DRAW\""));
			Assert.All(Hand(draw, "Bottom"), c => Assert.EndsWith("(greyed)", c.Name));
			Bot.Item deck = Bot.Items(draw).Single(i => i.Kind == "object" && i.Name == "Deck");
			Assert.True(Math.Abs(Text(draw, "DRAW").X - deck.X) <= 10 && Math.Abs(Text(draw, "DRAW").Y - deck.Y) <= 15, draw);
			s.Do("click " + deck.At);
			s.Do("wait 1");
			string drawn = s.Do("look");
			Assert.Equal(Hand(draw, "Bottom").Count + 1, Hand(drawn, "Bottom").Count);
			Assert.Contains("sound: card draw", drawn);

			// The round ends (WINNER), the computer seats having played and drawn by themselves.
			string won = Bot.Play(s, l => Record(looks, l) && Has(l, "WINNER"));
			foreach (string seat in new[] { "Left", "Top", "Right" })
			{
				List<int> counts = looks.Select(l => Hand(l, seat).Count).Where(n => n > 0).ToList();
				Assert.Contains(counts.Zip(counts.Skip(1), (a, b) => b - a), d => d < 0);
				Assert.Contains(counts.Zip(counts.Skip(1), (a, b) => b - a), d => d > 0);
			}

			// The tally shows "+N  POINTS" over each loser and adds N to its frame; the round summary
			// lists places, names and points (fewest first) and the round stats; Continue goes on.
			List<string> tally = WaitFor(s, l => Has(l, "Continue"));
			s.Do("wait 3");
			string summary = s.Do("look");
			foreach (string seat in Names.Keys)
			{
				int added = tally.SelectMany(Bot.Items).Where(i => i.Kind == "text" && i.Name.EndsWith("  POINTS") && Seat(i) == seat)
					.Select(i => int.Parse(i.Name.Trim('+').Split(' ')[0])).Distinct().SingleOrDefault();
				Assert.Equal(int.Parse(FramePoints(won, seat)) + added, int.Parse(FramePoints(summary, seat)));
			}
			Assert.Contains(tally, l => l.Contains("  POINTS\" at "));
			Assert.True(Has(summary, "ROUND SUMMARY") && Has(summary, "Place") && Has(summary, "Name") && Has(summary, "Points"), summary);
			Assert.Equal(new[] { "1ST", "2ND", "3RD", "4TH" }, Row(summary, 398));
			List<string> names = Row(summary, 370), points = Row(summary, 341);
			Assert.Equal(Names.Values.OrderBy(n => n), names.OrderBy(n => n));
			Assert.Equal(names.Select(n => FramePoints(summary, Names.First(p => p.Value == n).Key)), points);
			Assert.Equal(points.OrderBy(int.Parse), points);
			Assert.Equal(@"Cards Drawn\nFastest Last Card", Text(summary, 112, 302).Name);
			Assert.All(Row(summary, 302), v => Assert.Matches(@"^(-|\d+)\\n(-|\d+\.\d\ds)$", v));
			s.Click("Continue");
			WaitFor(s, l => Has(l, "ROUND 2"));

			// Someone's third round win ends the match: the match summary with rounds won and all stats.
			Bot.Play(s, l => Record(looks, l) && Has(l, "New Match"));
			s.Do("wait 3");
			Dictionary<string, string[]> first = MatchSummary(s.Do("look"));
			int rounds = looks.Select(l => Regex.Match(l, "text \"ROUND (\\d)\"")).Where(m => m.Success).Max(m => int.Parse(m.Groups[1].Value));
			Assert.Single(first.Values, v => v[0] == "3");
			Assert.Equal(rounds, first.Values.Sum(v => v[0] == "" ? 0 : int.Parse(v[0])));

			// Awards earned pop up in the awards box.
			string award = looks.First(l => Has(l, "AWARD EARNED!"));
			Assert.Contains(award.Split('\n'), x => x.StartsWith("object Awards Box at "));
			Assert.Matches("text \"[A-Z][^\"]+\" at 400,175\ntext \"[A-Z][^\"]+\" at 400,146", award);
			Assert.Contains(looks, l => l.Contains("sound: award"));

			// New Match starts over: frames back at 0, high carding and the deal again.
			s.Click("New Match");
			List<string> again = Opening(s);
			Assert.All(Names.Keys, seat => Assert.Equal("0", FramePoints(again.Last(), seat)));
			Assert.DoesNotContain(again, l => Regex.IsMatch(l, "Round Won \\d \\(lit\\)"));
			Assert.Contains(again, l => Has(l, "High Carding For Dealer"));
			Assert.All(Names.Keys, seat => Assert.Equal(5, Hand(again.Last(), seat).Count));

			// Quit on the second match's summary returns to ProfileOptions; View Record counts both.
			looks.Clear();
			Bot.Play(s, l => Record(looks, l) && Has(l, "New Match"));
			s.Do("wait 3");
			Dictionary<string, string[]> second = MatchSummary(s.Do("look"));
			rounds += looks.Select(l => Regex.Match(l, "text \"ROUND (\\d)\"")).Where(m => m.Success).Max(m => int.Parse(m.Groups[1].Value));
			s.Click("Quit");
			string options = s.Do("look");
			Assert.StartsWith("scene ProfileOptions", options);
			Assert.True(Has(options, "Alice - Classic - Normal"), options);
			s.Click("View Record");
			string record = s.Do("look");
			Func<int, int> alice = row => new[] { first, second }.Sum(m => m["Alice"][row] == "" || m["Alice"][row] == "-" ? 0 : int.Parse(m["Alice"][row]));
			Assert.Equal(new[] { "2", new[] { first, second }.Count(m => m["Alice"][0] == "3").ToString() }, RecordRow(record, "Matches").Take(2));
			Assert.Equal(new[] { rounds.ToString(), alice(0).ToString() }, RecordRow(record, "Rounds").Take(2));
			Assert.Equal(alice(3).ToString(), RecordRow(record, "Last Cards")[1]);
			string[] kinds = { "Jokers Played", "Aces Played", "Jacks Played", "Sevens Played", "Fours Played", "Twos Played" };
			Assert.Equal(Enumerable.Range(8, 6).Select(row => alice(row).ToString()), kinds.Select(caption => RecordRow(record, caption)[0]));
		}
	}

	[Fact]
	public void Elimination_PenaltiesEliminate_PlaySkipsThem_LastSeatLeftWins()
	{
		using (Session s = BeginMatch(5, "Elimination"))
		{
			var looks = new List<string>();
			Bot.Play(s, l => Record(looks, l) && Has(l, "WINNER"));
			Func<string, int> out_ = seat => looks.FindIndex(l => l.Contains("text \"ELIMINATED\" at " + Frame(l, seat).X + "," + Frame(l, seat).Y));
			Func<int, string> top = i => looks.Take(i + 1).Select(Pile).Last(p => p != null).Name;
			Func<int, int> later = i => looks.FindIndex(i, l => Bot.Time(l) > Bot.Time(looks[i]) + 2);

			// Seed 5: Rex's Joker gives Alice five cards, Duke's and Mona's Twos give Rex four, and
			// Alice wins the last-card call on Duke's last card (two cards): each is marked out.
			int joker = looks.FindIndex(l => Pile(l)?.Name == "Joker (top of pile)");
			Assert.Equal("Joker (top of pile)", top(out_("Bottom")));
			Assert.Equal(Hand(looks[joker], "Bottom").Count + 5, Hand(looks[later(out_("Bottom"))], "Bottom").Count);

			int chain = looks.FindIndex(l => Pile(l)?.Name.StartsWith("Two of") == true);
			Assert.StartsWith("Two of", top(out_("Left")));
			Assert.NotEqual(Pile(looks[chain]).Name, top(out_("Left")));
			Assert.Equal(Hand(looks[chain], "Left").Count + 4, Hand(looks[later(out_("Left"))], "Left").Count);

			string call = looks.Take(out_("Right")).Last(l => l.Contains("object Last Card Dialog"));
			Assert.True(Bot.Time(looks[out_("Right")]) - Bot.Time(call) < 2);
			Assert.Single(Hand(call, "Right"));

			// An eliminated seat plays no more while the others go on.
			List<string> rest = looks.Skip(later(out_("Left"))).ToList();
			Assert.Single(rest.Select(l => Hand(l, "Bottom").Count + "/" + Hand(l, "Left").Count).Distinct());
			Assert.True(rest.Select(l => Hand(l, "Top").Count + "/" + Hand(l, "Right").Count).Distinct().Count() > 2);

			// With only Mona left the round ends: WINNER over her seat, the only one not marked out.
			Assert.Equal(out_("Right"), looks.Count - 1);
			Assert.Equal(-1, out_("Top"));
			Assert.Equal("Top", Seat(Text(looks.Last(), "WINNER")));
			string summary = WaitFor(s, l => Has(l, "Continue")).Last();
			Assert.True(Has(summary, "ROUND SUMMARY"), summary);
			Assert.Equal(3, Hand(summary, "Right").Count);
		}
	}

	[Fact]
	public void Pause_FreezesTheTable_ResumeGoesOn_QuitToProfileOptions_SecondMatchAsTheFirst()
	{
		using (Session s = BeginMatch(1, "Classic"))
		{
			List<string> firstOpening = Opening(s);

			// Pause while your card flies to the pile: nothing moves until Resume.
			string turn = Bot.Play(s, MyTurn);
			Bot.Item card = Playable(turn), pile = Pile(turn);
			s.Do($"drag {card.At} {Math.Clamp(card.X, pile.X - 45, pile.X + 45)} {pile.Y}");
			s.Click("Pause");
			string paused = s.Do("look");
			Assert.True(Has(paused, "Resume") && Has(paused, "Quit"), paused);
			s.Do("wait 3");
			Assert.Equal(Lines(paused, "card "), Lines(s.Do("look"), "card "));
			s.Click("Resume");
			s.Do("wait 1");
			string resumed = s.Do("look");
			Assert.False(Has(resumed, "Resume"), resumed);
			Assert.Contains("card " + card.Name + " (top of pile) at " + pile.X + "," + pile.Y, Lines(resumed, "card "));
			Assert.NotEqual(Lines(paused, "card "), Lines(resumed, "card "));
			Bot.Play(s, l => Pile(l)?.Name != Pile(resumed).Name, 30);

			// Quit from the pause menu, then a second match opens and deals as the first did.
			s.Click("Pause");
			s.Click("Quit");
			Assert.StartsWith("scene ProfileOptions", s.Do("look"));
			s.Click("Begin Match");
			List<string> secondOpening = Opening(s);
			Assert.Equal(Steps(firstOpening), Steps(secondOpening));
			Assert.All(Names.Keys, seat => Assert.Equal(5, Hand(secondOpening.Last(), seat).Count));
			Bot.Play(s, l => Pile(l)?.Name != Pile(secondOpening.Last()).Name, 30);
		}
	}

	[Fact]
	public void Ads_BetweenRoundsTheInterstitialShowsAsTheDoorsClose_ThenPlayGoesOn()
	{
		using (Session s = BeginMatch(1, "Classic"))
		{
			var looks = new List<string>();
			Bot.Play(s, l => Record(looks, l) && Has(l, "Continue"));
			int won = looks.FindIndex(l => Has(l, "WINNER"));
			int closing = looks.FindLastIndex(l => l.Contains("sound: doors"));
			int ad = looks.FindIndex(l => l.Contains("log: ad shown"));
			Assert.True(won >= 0 && won < closing && closing <= ad, string.Join("\n", looks.Skip(won)));
			Assert.True(Bot.Time(looks[ad]) - Bot.Time(looks[closing]) < 3);
			Assert.Single(looks, l => l.Contains("log: ad shown"));

			s.Click("Continue");
			List<string> next = Opening(s);
			Assert.Contains(next, l => Has(l, "ROUND 2"));
			Assert.Contains(next, l => l.Contains("sound: doors"));
			Assert.All(Names.Keys, seat => Assert.Equal(5, Hand(next.Last(), seat).Count));
			Bot.Play(s, l => Pile(l)?.Name != Pile(next.Last()).Name, 30);
		}
	}

	// ------------------------------------------------------------------ helpers

	static readonly Dictionary<string, string> Names = new Dictionary<string, string>
	{
		{ "Bottom", "Alice" }, { "Left", "Rex" }, { "Top", "Mona" }, { "Right", "Duke" },
	};

	static readonly string[] Ranks = { "Two", "Three", "Four", "Five", "Six", "Seven", "Eight", "Nine", "Ten", "Jack", "Queen", "King", "Ace", "Joker" };

	/// <summary>A new profile Alice, the game type, Normal, then Begin Match.</summary>
	static Session BeginMatch(int seed, string gameType)
	{
		var s = new Session(seed: seed);
		s.Do("wait 4");
		s.Click("Start Game");
		s.Click("New Profile");
		s.Do("type Alice");
		s.Do("key return");
		foreach (string caption in new[] { "Alice", gameType, "Normal", "Begin Match" })
		{
			s.Click(caption);
		}
		return s;
	}


	/// <summary>Looks every half second until done(look); all the looks, the last one done.</summary>
	static List<string> WaitFor(Session s, Func<string, bool> done, float seconds = 60)
	{
		var looks = new List<string> { s.Do("look") };
		while (!done(looks.Last()))
		{
			Assert.True(looks.Count < seconds * 2, "not seen in time:\n" + looks.Last());
			s.Do("wait 0.5");
			looks.Add(s.Do("look"));
		}
		return looks;
	}

	/// <summary>The looks from now until the deal message and then the first card on the pile.</summary>
	static List<string> Opening(Session s)
	{
		List<string> looks = WaitFor(s, l => l.Contains(" Deals "));
		looks.AddRange(WaitFor(s, l => Pile(l) != null));
		return looks;
	}

	static bool Record(List<string> looks, string look)
	{
		looks.Add(look);
		return true;
	}

	static bool Has(string look, string text)
	{
		return look.Contains("\ntext \"" + text + "\" at ");
	}

	static Bot.Item Text(string look, string text)
	{
		return Bot.Items(look).First(i => i.Kind == "text" && i.Name == text);
	}

	static Bot.Item Text(string look, float x, float y)
	{
		return Bot.Items(look).Single(i => i.Kind == "text" && i.X == x && i.Y == y);
	}

	static List<string> Lines(string look, string start)
	{
		return look.Split('\n').Where(l => l.StartsWith(start)).ToList();
	}

	/// <summary>The seat whose cards lie at a point: the bottom hand at y 55, the others at the edges.</summary>
	static string Seat(Bot.Item i)
	{
		return i.Y > 400 ? "Top" : i.Y < 100 ? "Bottom" : i.X < 100 ? "Left" : i.X > 700 ? "Right" : null;
	}

	static List<Bot.Item> Hand(string look, string seat)
	{
		return Bot.Items(look).Where(i => i.Kind == "card" && Seat(i) == seat).ToList();
	}

	static Bot.Item Pile(string look)
	{
		return Bot.Items(look).FirstOrDefault(i => i.Kind == "card" && i.Name.EndsWith("(top of pile)"));
	}

	/// <summary>Your turn, told by greyed cards beside one you can play.</summary>
	static bool MyTurn(string look)
	{
		return Playable(look) != null && Hand(look, "Bottom").Any(c => c.Name.EndsWith("(greyed)"));
	}

	/// <summary>Your rightmost card that is not greyed (the one the bot would drag).</summary>
	static Bot.Item Playable(string look)
	{
		return Pile(look) == null ? null : Hand(look, "Bottom").Where(c => !c.Name.Contains("(")).OrderBy(c => c.X).LastOrDefault();
	}

	static Bot.Item Frame(string look, string seat)
	{
		return Bot.Items(look).Single(i => i.Kind == "object" && i.Name == "Frame " + seat);
	}

	/// <summary>The points shown on a seat's frame: the number at its top right.</summary>
	static string FramePoints(string look, string seat)
	{
		Bot.Item frame = Frame(look, seat);
		return Bot.Items(look).Single(i => i.Kind == "text" && Math.Abs(i.X - frame.X - 38) <= 4 && Math.Abs(i.Y - frame.Y - 12) <= 4).Name;
	}

	/// <summary>The four place columns of a summary on one row, left to right.</summary>
	static List<string> Row(string look, float y)
	{
		return Bot.Items(look).Where(i => i.Kind == "text" && i.Y == y && i.X > 200).OrderBy(i => i.X).Select(i => i.Name).ToList();
	}

	/// <summary>The match summary's stat rows for each name (rounds won first, "" when none).</summary>
	static Dictionary<string, string[]> MatchSummary(string look)
	{
		Assert.True(Has(look, "MATCH SUMMARY"), look);
		Assert.Equal(@"Rounds Won\nCards Drawn\nCards Played\nLast Card Calls\nFastest Last Card\nWild Mode\nTimes Skipped\nTimes Nuked\nJokers Played\nAces Played\nJacks Played\nSevens Played\nFours Played\nTwos Played\nPoints Added",
			Text(look, 112, 302).Name);
		return Row(look, 370).Zip(Row(look, 302), (name, stats) => (name, stats)).ToDictionary(c => c.name, c => c.stats.Split(@"\n"));
	}

	/// <summary>The values right of a caption on the records screen (played, won, ratio).</summary>
	static List<string> RecordRow(string look, string caption)
	{
		Bot.Item at = Text(look, caption);
		return Bot.Items(look).Where(i => i.Kind == "text" && i.Y == at.Y && i.X > at.X).OrderBy(i => i.X).Select(i => i.Name).ToList();
	}

	/// <summary>What an opening showed, in order: its messages and captions, each once.</summary>
	static List<string> Steps(List<string> opening)
	{
		return opening.SelectMany(l => Regex.Matches(l, "(box|text) \"(Loading|ROUND \\d|Empty[^\"]*|High Carding For Dealer|DEALER|\\w+ Deals \\w+)")
			.Select(m => Regex.Replace(m.Groups[2].Value, "^\\w+ Deals \\w+$", "Deals"))).Distinct().ToList();
	}
}
