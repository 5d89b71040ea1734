/*
 * Exercises the game's classes directly in the test process rather than through a Session. Tests
 * that touch preferences, the engine or the server first call Stage.Load for a fresh scene and an
 * empty preferences file. The rest are plain calls with worked values. The assembly disables test
 * parallelization, so these tests run one at a time on the shared engine statics.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;
using System.Xml;
using UnityEngine;
using Xunit;

/// <summary>
/// The public calls no screen uses: WebInterface.StartDownloadAppVersion and
/// SharedCode's helpers, as the library they are.
/// </summary>
public class SharedCodeTests
{
	[Fact]
	public async Task WebInterface_StartDownloadAppVersion_StoresTheServersReply_KeepsTheValueWhenNoneComes()
	{
		// Binding to port 0 lets the system pick a free port; the listener is stopped only to
		// release that port for the test server.
		var listener = new TcpListener(IPAddress.Loopback, 0);
		listener.Start();
		int port = ((IPEndPoint)listener.LocalEndpoint).Port;
		listener.Stop();
		var app = GameServerApp.Build(port);
		await app.StartAsync();
		WebInterface web = null;
		try
		{
			// The lambda runs as the scene's build step, so web is set before the call returns,
			// and the WebInterface is pointed at the local test server.
			Stage.Load(() => web = new GameObject("WebInterface").AddComponent<WebInterface>(), "http://localhost:" + port);
			// "0" differs from the server's default, so the later equality shows the reply was
			// actually stored.
			AppGlobal.mMaxVersion = "0";
			web.StartDownloadAppVersion();
			// The test relies on two frames being enough for the request to go out and its reply
			// to be handled.
			Runner.Frame();
			Runner.Frame();
			// TakeEvents hands over the events so far and drops them, so later checks see only new
			// events.
			Assert.Contains("request: POST http://localhost:" + port + "/DataRequest.aspx act=GetAppVersion", Runner.TakeEvents());
			Assert.Equal(GameServerApp.DefaultVersion, AppGlobal.mMaxVersion);
		}
		finally
		{
			// Stopping in finally closes the port even when an assertion fails, so what follows
			// runs against a server that no longer answers.
			await app.StopAsync();
		}
		// A value distinct from the server's default, so an unchanged result shows nothing was
		// stored.
		AppGlobal.mMaxVersion = "2.0";
		web.StartDownloadAppVersion();   // the server is gone: an empty reply
		Runner.Frame();
		Runner.Frame();
		Assert.Equal("2.0", AppGlobal.mMaxVersion);
	}

	// ---------------- preferences and encryption ----------------

	[Fact]
	public void Prefs_ReadXml_PurgesPlainXmlUnlessAllowed_AndDecryptsEncryptedXml()
	{
		// An empty scene on a fresh engine, with the preferences file deleted, so no key from an
		// earlier test is present.
		Stage.Load(() => { });
		// Plain XML stored directly, without the encryption that Prefs_WriteString applies.
		PlayerPrefs.SetString("plain", "<a>1</a>");
		// With the third argument true, the plain text is returned and the key is kept.
		Assert.Equal("<a>1</a>", SharedCode.Prefs_ReadXml("plain", "", true));
		Assert.True(PlayerPrefs.HasKey("plain"));
		// Without that argument, the call returns the default and deletes the key.
		Assert.Equal("<d />", SharedCode.Prefs_ReadXml("plain", "<d />"));
		Assert.False(PlayerPrefs.HasKey("plain"));

		// Written encrypted, so ReadXml decrypts it and keeps the key.
		SharedCode.Prefs_WriteString("secret", "<a>2</a>");
		Assert.Equal("<a>2</a>", SharedCode.Prefs_ReadXml("secret"));
		Assert.True(PlayerPrefs.HasKey("secret"));
	}

	[Fact]
	public void Prefs_WriteStringReadString_RoundTripThroughEncryption_TextItDidNotMakeReadsEmpty()
	{
		Stage.Load(() => { });
		SharedCode.Prefs_WriteString("name", "Ann <1>");
		string stored = PlayerPrefs.GetString("name");
		// The stored form does not contain the plain name, so it is not stored as written.
		Assert.DoesNotContain("Ann", stored);
		Assert.Equal("Ann <1>", SharedCode.Prefs_ReadString("name"));

		char[] altered = stored.ToCharArray();
		// Changing one character of the stored text at index 30 makes it no longer what the
		// encryption produced, and the read gives an empty string.
		altered[30] = altered[30] == 'A' ? 'B' : 'A';
		PlayerPrefs.SetString("name", new string(altered));
		Assert.Equal("", SharedCode.Prefs_ReadString("name"));
		PlayerPrefs.SetString("name", "Ann");
		Assert.Equal("", SharedCode.Prefs_ReadString("name"));
		Assert.Equal("", SharedCode.Prefs_ReadString("missing", "plain default"));   // the default is decrypted too
	}

	// ---------------- versions, serials, parsing ----------------

	[Fact]
	public void CompareVersion_ComparesNumericPartsLeftToRight_PadsWithZeros_NonNumericCountsAsZero()
	{
		// Parts compare as numbers: 2 < 10, even though "1.2" sorts after "1.10" as text.
		Assert.Equal(-1, SharedCode.CompareVersion("1.2", "1.10"));
		Assert.Equal(1, SharedCode.CompareVersion("2.0", "1.9.9"));
		// The shorter version is padded with 0, so the last parts compare as 0 against 1.
		Assert.Equal(-1, SharedCode.CompareVersion("1.6.5", "1.6.5.1"));
		Assert.Equal(0, SharedCode.CompareVersion("1.2", "1.2.0"));
		Assert.Equal(0, SharedCode.CompareVersion("1.x", "1.0"));
		// A null version compares equal to "1.0", as all zeros would.
		Assert.Equal(0, SharedCode.CompareVersion(null, "1.0"));
	}

	[Fact]
	public void CreateSerial_WritesTheDigitsOfTheCharacterSumReversed_EachAsItsCodeThenItself()
	{
		// Each digit is written as its character code and then itself: '2' is 50 giving "502", '3'
		// is 51 giving "513", '1' is 49 giving "491".
		Assert.Equal("502513491", SharedCode.CreateSerial("AC"));   // 65 + 67 = 132: 2, 3, 1
	}

	[Fact]
	public void ParseIntAndParseBool_PositiveNumbersAndTrueInAnyCaseAreTrue_AnythingUnparsableIsZeroOrFalse()
	{
		Assert.Equal(42, SharedCode.ParseInt("42"));
		// ParseInt also takes a non-string value.
		Assert.Equal(7, SharedCode.ParseInt(7));
		Assert.Equal(0, SharedCode.ParseInt("4x"));
		Assert.Equal(0, SharedCode.ParseInt(null));
		Assert.True(SharedCode.ParseBool("5"));
		Assert.True(SharedCode.ParseBool("TRUE"));
		Assert.False(SharedCode.ParseBool("0"));
		// Only positive numbers count as true, so -1 is false like 0.
		Assert.False(SharedCode.ParseBool("-1"));
		Assert.False(SharedCode.ParseBool("yes"));
		Assert.False(SharedCode.ParseBool(null));
	}

	// ---------------- XML ----------------

	[Fact]
	public void AttributeHelpers_GetReadsTheExactName_SetObeysItsCondition()
	{
		var doc = new XmlDocument();
		doc.LoadXml("<r Best=\"10\" />");
		XmlNode r = doc.DocumentElement;
		// Attribute names match case-sensitively, and a null node reads as empty.
		Assert.Equal("10", SharedCode.GetAttributeValue(r, "Best"));
		Assert.Equal("", SharedCode.GetAttributeValue(r, "best"));
		Assert.Equal("", SharedCode.GetAttributeValue(null, "Best"));

		void Set(string value, SharedCode.SetAttributeCondition condition) => SharedCode.SetAttributeValue(r, "Best", value, condition);
		// 8 is not greater than 10, so it is kept at 10; 12 then replaces it.
		Set("8", SharedCode.SetAttributeCondition.IfNewValueGreater);
		Assert.Equal("10", SharedCode.GetAttributeValue(r, "Best"));
		Set("12", SharedCode.SetAttributeCondition.IfNewValueGreater);
		Assert.Equal("12", SharedCode.GetAttributeValue(r, "Best"));
		// 15 is not less than 12, so it is kept; 3 then replaces it.
		Set("15", SharedCode.SetAttributeCondition.IfNewValueLesser);
		Assert.Equal("12", SharedCode.GetAttributeValue(r, "Best"));
		Set("3", SharedCode.SetAttributeCondition.IfNewValueLesser);
		Assert.Equal("3", SharedCode.GetAttributeValue(r, "Best"));
		// With None an empty value is ignored, while None_AllowBlank writes it.
		Set("", SharedCode.SetAttributeCondition.None);
		Assert.Equal("3", SharedCode.GetAttributeValue(r, "Best"));
		Set("", SharedCode.SetAttributeCondition.None_AllowBlank);
		Assert.Equal("", SharedCode.GetAttributeValue(r, "Best"));
		Set("-5", SharedCode.SetAttributeCondition.IfNewValueGreater);   // an empty value takes anything
		Assert.Equal("-5", SharedCode.GetAttributeValue(r, "Best"));
	}

	[Fact]
	public void NodeHelpers_CreateTheMissingPath_SetOnlyNonEmptyText_UseTheDefaultOnlyForNoNode()
	{
		var doc = new XmlDocument();
		doc.LoadXml("<Stats><A /></Stats>");
		XmlNode root = doc.DocumentElement;
		// A and B/C are created as needed under the existing A.
		SharedCode.SetNodeValue(root, "A/B/C", "7");
		// Empty text is not written, so C keeps 7.
		SharedCode.SetNodeValue(root, "A/B/C", "");
		SharedCode.SetNodeValue(root, "D", "x");
		Assert.Equal("<Stats><A><B><C>7</C></B></A><D>x</D></Stats>", doc.OuterXml);
		// When the path already exists, the existing node is returned rather than a new one.
		Assert.Same(root.SelectSingleNode("A/B/C"), SharedCode.CreateNodeRecursively(root, "A/B/C"));

		Assert.Equal(7, SharedCode.GetNodeValue_Int(root.SelectSingleNode("A/B/C"), 9));
		// Non-numeric text gives 0; the default 9 is used only when the node is null.
		Assert.Equal(0, SharedCode.GetNodeValue_Int(root.SelectSingleNode("D"), 9));
		Assert.Equal(9, SharedCode.GetNodeValue_Int(null, 9));
	}

	// ---------------- geometry ----------------

	[Fact]
	public void Rectangle3D_ContainsItsInsideAndEdges_NotContainsIsTheNegation_BoundsMustLieWhollyInside()
	{
		// The rectangle spans x from -2 to 4 and y from -1 to 3. Edges and corners count as
		// inside, and z is not checked.
		var r = new SharedCode.Rectangle3D(-2, 3, 4, -1);   // left, top, right, bottom
		Assert.False(r.Empty);
		Assert.True(new SharedCode.Rectangle3D().Empty);
		var cases = new (Vector3 point, bool inside)[]
		{
			(new Vector3(0, 0, 50), true), (new Vector3(-2, 3, 0), true), (new Vector3(4, -1, 0), true),
			(new Vector3(4.01f, 0, 0), false), (new Vector3(0, -1.01f, 0), false), (new Vector3(0, 3.01f, 0), false),
		};
		foreach (var (point, inside) in cases)
		{
			Assert.Equal(inside, r.Contains(point));
			Assert.Equal(!inside, r.NotContains(point));
		}
		// Centre (1,1) with size 6 by 4 gives exactly x -2..4 and y -1..3, and the depth of 100
		// does not matter.
		Assert.True(r.ContainsBounds(new Bounds(new Vector3(1, 1, 0), new Vector3(6, 4, 100))));
		// A width of 6.2 reaches x = 4.1, past the right edge.
		Assert.False(r.ContainsBounds(new Bounds(new Vector3(1, 1, 0), new Vector3(6.2f, 4, 1))));
		Assert.True(r.NotContainsBounds(new Bounds(new Vector3(1, 1, 0), new Vector3(6.2f, 4, 1))));
	}

	[Fact]
	public void WrapDegrees_BringsAnglesIntoZeroTo360()
	{
		// 725 - 720 = 5.
		Assert.Equal(5f, SharedCode.WrapDegrees(725));
		Assert.Equal(330f, SharedCode.WrapDegrees(-30));
		// Negative angles are raised: -360 becomes 0, while 360 itself is left as is.
		Assert.Equal(0f, SharedCode.WrapDegrees(-360));
		Assert.Equal(360f, SharedCode.WrapDegrees(360));   // 360 stays
	}

	[Fact]
	public void CalculateDistanceToAngle_IsTheSmallerArcEitherWay()
	{
		// Going across 0, 350 to 10 is 20 degrees, not 340.
		Assert.Equal(20f, SharedCode.CalculateDistanceToAngle(350, 10));
		Assert.Equal(20f, SharedCode.CalculateDistanceToAngle(10, 350));
		Assert.Equal(180f, SharedCode.CalculateDistanceToAngle(0, 180));
		// 720 wraps to 0, and -90 wraps to 270, which is a distance of 0.
		Assert.Equal(90f, SharedCode.CalculateDistanceToAngle(720, 90));
		Assert.Equal(0f, SharedCode.CalculateDistanceToAngle(-90, 270));
	}

	[Fact]
	public void CalculateOffsetDestinationFromOriginByRotation_TurnsThePointAboutTheOrigin_CounterClockwiseForPositiveDegrees()
	{
		void Check(Vector2 origin, Vector2 point, float degrees, float x, float y)
		{
			Vector2 turned = SharedCode.CalculateOffsetDestinationFromOriginByRotation(origin, point, degrees);
			Assert.Equal(x, turned.x, 4);
			Assert.Equal(y, turned.y, 4);
		}
		Check(new Vector2(0, 0), new Vector2(1, 0), 90, 0, 1);
		// (3,1) lies 2 right of the origin (1,1); turning it by 180 degrees puts it 2 left, at
		// (-1,1).
		Check(new Vector2(1, 1), new Vector2(3, 1), 180, -1, 1);
		// (1,3) lies 2 above the origin; turning it by -90 degrees (clockwise) puts it 2 right, at
		// (3,1).
		Check(new Vector2(1, 1), new Vector2(1, 3), -90, 3, 1);
	}

	[Fact]
	public void GetSpreadVelocities_FansTheShotsEvenlyAboutTheDirection_KeepingItsSpeed()
	{
		void Check(Vector3 direction, int count, float spread, params float[] degrees)
		{
			Vector3[] shots = SharedCode.GetSpreadVelocities(direction, count, spread);
			Assert.Equal(degrees.Length, shots.Length);
			for (int i = 0; i < shots.Length; i++)
			{
				// The angle of each shot is checked in degrees to three decimal places, in the
				// order returned.
				Assert.Equal(degrees[i], Mathf.Atan2(shots[i].y, shots[i].x) * Mathf.Rad2Deg, 3);
				Assert.Equal(direction.magnitude, shots[i].magnitude, 4);
			}
		}
		// The step is spread / count, here 90 / 4 = 22.5. About 90 degrees that gives ±11.25 and
		// ±33.75. For three shots, 60 / 3 = 20 gives -20, 0, 20.
		Check(new Vector3(0, 2, 0), 4, 90, 56.25f, 78.75f, 101.25f, 123.75f);   // even: half a step either side of straight up
		Check(new Vector3(3, 0, 0), 3, 60, -20, 0, 20);   // odd: the middle one straight on
	}
}
