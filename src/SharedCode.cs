/*
 * Static helpers shared across the game: reading and writing PlayerPrefs strings through
 * Encryption, reading and building XmlDocument nodes and attributes, comparing dotted version
 * strings, angle and velocity math in the XY plane, turning Transforms toward targets by a capped
 * step, and projecting bounds to screen space. The XML helpers build on each other:
 * SetAttributeValue goes through CreateAttribute and ParseFloat, SetNodeValue through
 * CreateNodeRecursively, and the typed readers through ParseInt and ParseFloat. The nested
 * LeaderBoardStats keeps one static array of stat values for the current user id and stores it in
 * PlayerPrefs as XML built with those helpers. Angles come from Atan2 as radians from +X and are
 * turned into degrees before Mathf.MoveTowardsAngle.
 */
using System;
using System.Xml;
using System.Text;

public class SharedCode : UnityEngine.MonoBehaviour
{
	public static int mGameID = 5;
	
	public static string TELLEREN_Data
	{
		get
		{ 
			// Inside the editor on any platform but macOS this returns the local endpoint. Builds,
			// and the editor on macOS, get the remote one.
			if (UnityEngine.Application.isEditor && UnityEngine.Application.platform != UnityEngine.RuntimePlatform.OSXEditor)
    			return "http://localhost/DataRequest.aspx";
		
			return "https://www.cardgames.example/DataRequest.aspx";
		}
	}

	public static string TELLEREN_Support
	{
		get
		{
			// Uses the same editor-and-platform test as TELLEREN_Data, so both endpoints switch
			// between local and remote together.
			if (UnityEngine.Application.isEditor && UnityEngine.Application.platform != UnityEngine.RuntimePlatform.OSXEditor)
    			return "http://localhost/AddInSupport.aspx";
		
			return "https://www.cardgames.example/AddInSupport.aspx";

		}
	}

	/// <summary>
	/// Tells SetAttributeValue when to overwrite. The two comparison modes compare as floats, and
	/// they also write when the attribute is empty. None skips a null or empty new value.
	/// None_AllowBlank writes whatever it is given.
	/// </summary>
	public enum SetAttributeCondition
	{
		IfNewValueGreater,
		IfNewValueLesser,
		None,
		None_AllowBlank
	}
	
	#region Xml Shortcuts
	public static string Prefs_ReadXml(string prefKey)
	{
		return Prefs_ReadXml(prefKey, string.Empty);
	}

	public static string Prefs_ReadXml(string prefKey, string defaultValue)
	{
		return Prefs_ReadXml(prefKey, defaultValue, false);
	}

    /// <summary>
    /// A value that parses as XML without decryption is plain text. It is returned only when
    /// allowUnencrypted is true. Otherwise the key is deleted and defaultValue is returned.
    /// Anything else goes through Encryption.DecryptStringToString and must then parse as XML.
    /// </summary>
    public static string Prefs_ReadXml(string prefKey, string defaultValue, bool allowUnencrypted)
	{
		// A missing key yields defaultValue itself, which then goes through the same parse, purge
		// and decrypt steps as a stored value.
		string strXml = UnityEngine.PlayerPrefs.GetString(prefKey, defaultValue);
		if (!string.IsNullOrEmpty(strXml))
		{
			XmlDocument testxml = new XmlDocument();
			// try to load without encyption first, in case possible raw text
			try
			{
				testxml.LoadXml(strXml);

				if (!allowUnencrypted)
				{
					// purge this for the security reasons.
					UnityEngine.PlayerPrefs.DeleteKey(prefKey);
					return defaultValue;
				}
				// Returns the reparsed document's OuterXml, not the stored text, so formatting may
				// differ from what was saved.
				return testxml.OuterXml;
			}
			catch
			{
			}
			
			// now go for the encrypted mode
			strXml = Encryption.DecryptStringToString(strXml);
			try 
			{
				testxml.LoadXml(strXml);
				return testxml.OuterXml;
			}
			catch(Exception ex)
			{
				// log exception only on editor
				if (UnityEngine.Application.isEditor)
					UnityEngine.Debug.LogException(ex);
				strXml = defaultValue;
			}
		}
		// When decryption or parsing fails, this returns the default. An empty or missing pref
		// returns defaultValue unchanged, or an empty string for a null default.
		return strXml;
	}
	#endregion

	public static string Prefs_ReadString(string prefKey)
	{
		return Prefs_ReadString(prefKey, string.Empty);
	}

	public static string Prefs_ReadString(string prefKey, string strDefault)
	{
        // The default also passes through decryption, so callers should pass a default in the
        // stored form or accept what decryption makes of it.
        return Encryption.DecryptStringToString(UnityEngine.PlayerPrefs.GetString(prefKey, strDefault));
    }

	public static void Prefs_WriteString(string prefKey, string value)
	{
        // This is the write side of Prefs_ReadString: whatever is stored here is read back through
        // the matching decrypt call.
        UnityEngine.PlayerPrefs.SetString(prefKey, Encryption.EncryptStringToString(value));
    }

	/// <summary>
	/// Compares dot-separated numeric parts left to right and returns -1, 0 or 1. A missing part
	/// counts as 0, so "1.0" equals "1". A part that does not parse also counts as 0. "1.2" against
	/// "1.10" compares 2 with 10 and returns -1.
	/// </summary>
	public static int CompareVersion(string v1, string v2)
	{
		string[] delimiters = new string[] { "." };
		try
		{
			// Equal strings, including both null, return 0 before any split.
			if (v1 == v2) return 0;

			string[] v1Parts = v1.Split(delimiters, StringSplitOptions.RemoveEmptyEntries);
			string[] v2Parts = v2.Split(delimiters, StringSplitOptions.RemoveEmptyEntries);
			int maxLen = v1Parts.Length > v2Parts.Length ? v1Parts.Length : v2Parts.Length;
			for (int i = 0; i < maxLen; i++)
			{
				int v1Part = 0, v2Part = 0;
				if (i < v1Parts.Length)
				{
					int.TryParse(v1Parts[i], out v1Part);
				}
				if (i < v2Parts.Length)
				{
					int.TryParse(v2Parts[i], out v2Part);
				}
				if (v1Part < v2Part)
					return -1;
				else if (v1Part > v2Part)
					return 1;
			}
		}
		catch
		{

		}
		// A null string on one side makes Split throw. The exception is swallowed, so that case
		// also ends here and reports the versions as equal.
		return 0;
	}
	
	/// <summary>
	/// Sums the character codes of data, then walks the decimal digits of that sum from last to
	/// first and appends each digit's character code followed by the digit. For "AB" the sum is
	/// 65+66=131, giving "49"+"1", "51"+"3", "49"+"1" = "491513491". Empty data gives "480".
	/// </summary>
	public static string CreateSerial(string data)
	{
		string result = string.Empty;

		char[] chars = data.ToCharArray();
		int sum = 0;
		foreach (char c in chars)
		{
			sum += c;
		}

		char[] sChars = sum.ToString().ToCharArray();
		for (int i = sChars.Length - 1; i >= 0; i--)
		{
			// The int cast makes this append the digit's character code ('1' becomes "49"), not
			// the digit value.
			result += (int)sChars[i];
			result += sChars[i];
		}

		return result;
	}

	/// <summary>
	/// Maps the x tilt to a roll in 0..360 using the sign of z to choose the half. With x=0.5,
	/// z&lt;=0 gives 45. With x=-0.5, z&lt;=0 gives 135. With x=-0.5, z&gt;0 gives 225. With x=0.5,
	/// z&gt;0 gives 315. When x is exactly 0 and z&lt;=0, no branch matches and 0 is returned.
	/// </summary>
	public static float GetRollDegreesForInputAcceleration(UnityEngine.Vector3 acceleration)
	{
		float z_Angle = 0;
		if (acceleration.x > 0 && acceleration.z <= 0)
		{
			z_Angle = 90 - (acceleration.x * 90);
		}
		else if (acceleration.x < 0 && acceleration.z <= 0)
		{
			z_Angle = 90 + (-acceleration.x * 90);
		}
		else if (acceleration.x <= 0 && acceleration.z > 0)
		{
			z_Angle = (180f) + (90 - (-acceleration.x * 90));
		}
		else if (acceleration.x >= 0 && acceleration.z > 0)
		{
			z_Angle = (180 + 90) + (acceleration.x * 90);
		}

		return z_Angle;
	}

	#region XmlHelpers

	public static string ParseString(object value)
	{
		// Concatenation turns a null value into an empty string instead of throwing.
		return string.Empty + value + string.Empty;
	}

	public static int ParseInt(object value)
	{
		int temp = 0;
		// A failed parse leaves temp at 0, so null, empty or non-numeric input returns 0.
		int.TryParse(value + string.Empty, out temp);
		return temp;
	}

	public static float ParseFloat(object value)
	{
		float temp = 0;
		// float.TryParse uses the current culture's number format, and a failed parse returns 0.
		float.TryParse(value + string.Empty, out temp);
		return temp;
	}

	/// <summary>
	/// Any integer above 0 counts as true, so "1" and "5" are true. Otherwise only text that
	/// bool.TryParse accepts, such as "true", is true. "0", "-1" and "2.5" are false.
	/// </summary>
	public static bool ParseBool(object value)
	{
		bool temp = false;

		if (ParseInt(value) > 0)
		{
			return true;
		}
		bool.TryParse(value + string.Empty, out temp);
		return temp;
	}

	public static float GetAttributeValue_Float(XmlNode node, string name)
	{
		return ParseFloat(GetAttributeValue(node, name));
	}

	public static int GetAttributeValue_Int(XmlNode node, string name)
	{
		return ParseInt(GetAttributeValue(node, name));
	}

	/// <summary>
	/// Returns the value of the first attribute whose name matches exactly. A null node or a
	/// missing attribute gives an empty string, which the typed wrappers then turn into 0.
	/// </summary>
	public static string GetAttributeValue(XmlNode node, string name)
	{
		if (node != null)
		{
			for (int i = 0; i < node.Attributes.Count; i++)
			{
				if (node.Attributes[i].Name == name)
				{
					return node.Attributes[i].Value;
				}
			}
		}
		return string.Empty;
	}

	public static int GetNodeValue_Int(XmlNode node)
	{
		return GetNodeValue_Int(node, 0);
	}

	/// <summary>
	/// defaultValue is used only when the node is null. A node that exists with unparsable text
	/// returns 0, not the default.
	/// </summary>
	public static int GetNodeValue_Int(XmlNode node, int defaultValue)
	{
		if (node != null)
		{
			return ParseInt(node.InnerText);
		}
		return defaultValue;
	}

	public static float GetNodeValue_Float(XmlNode node)
	{
		return GetNodeValue_Float(node, 0.0f);
	}

	/// <summary>
	/// As with the int version, defaultValue applies only to a null node. Bad text parses to 0.
	/// </summary>
	public static float GetNodeValue_Float(XmlNode node, float defaultValue)
	{
		if (node != null)
		{
			return ParseFloat(node.InnerText);
		}
		return defaultValue;
	}
	#endregion

	/// <summary>
	/// Logs the bounds and draws only the bottom edge in green and the top edge in red, both
	/// flattened to z=0. Debug.DrawLine draws in the Scene view.
	/// </summary>
	public static void DrawDebugBounds(UnityEngine.Bounds bounds)
	{
		UnityEngine.Debug.Log(bounds.min + " " + bounds.max);
		UnityEngine.Debug.DrawLine(new UnityEngine.Vector3(bounds.min.x, bounds.min.y, 0), new UnityEngine.Vector3(bounds.max.x, bounds.min.y, 0), UnityEngine.Color.green);
		UnityEngine.Debug.DrawLine(new UnityEngine.Vector3(bounds.min.x, bounds.max.y, 0), new UnityEngine.Vector3(bounds.max.x, bounds.max.y, 0), UnityEngine.Color.red);
	}

	public static void DrawDebugBounds2D(UnityEngine.Bounds bounds)
	{
		// Treats the bounds as screen coordinates and converts each edge's ends to world space
		// through the main camera before drawing.
		UnityEngine.Vector3 min = UnityEngine.Camera.mainCamera.ScreenToWorldPoint(new UnityEngine.Vector3(bounds.min.x, bounds.min.y, 0));
		UnityEngine.Vector3 max = UnityEngine.Camera.mainCamera.ScreenToWorldPoint(new UnityEngine.Vector3(bounds.max.x, bounds.min.y, 0));
		UnityEngine.Debug.DrawLine(min, max, UnityEngine.Color.green);

		min = UnityEngine.Camera.mainCamera.ScreenToWorldPoint(new UnityEngine.Vector3(bounds.min.x, bounds.max.y, 0));
		max = UnityEngine.Camera.mainCamera.ScreenToWorldPoint(new UnityEngine.Vector3(bounds.max.x, bounds.max.y, 0));
		UnityEngine.Debug.DrawLine(min, max, UnityEngine.Color.red);
	}

	/// <summary>
	/// The node is created even when value is null or empty. In that case any text it already had
	/// is kept.
	/// </summary>
	public static void SetNodeValue(XmlNode parentNode, string name, string value)
	{
		XmlNode node = CreateNodeRecursively(parentNode, name);
		if (!string.IsNullOrEmpty(value))
		{
			node.InnerText = value;
		}
	}

	/// <summary>
	/// name may be a slash path such as "A/B". If the whole path already resolves, that node is
	/// returned. Otherwise each segment is looked up under the previous one, and a child element is
	/// appended where a segment is missing. The node returned is the last element created, so for
	/// "A/B" with A present, B is made under A and returned.
	/// </summary>
	public static XmlNode CreateNodeRecursively(XmlNode parentNode, string name)
	{
		XmlNode node = parentNode.SelectSingleNode(name);

		string[] nodeNames = name.Split(new string[] { "/" }, StringSplitOptions.RemoveEmptyEntries);
		if (node == null)
		{
			foreach (string nodeName in nodeNames)
			{
				// if empty node if doesn't exist
				if (parentNode.SelectSingleNode(nodeName) == null)
				{
					node = parentNode.OwnerDocument.CreateElement(nodeName);
					parentNode.AppendChild(node);
				}
				// Descends through the existing or new child so the next segment is looked for one
				// level deeper. With several children of the same name, SelectSingleNode picks the
				// first.
				parentNode = parentNode.SelectSingleNode(nodeName);
			}
		}
		return node;
	}

	public static void SetAttributeValue(XmlNode parentNode, string name, string value, SetAttributeCondition condition)
	{
		// The attribute is created before the condition is checked, so even a write that is
		// skipped leaves an attribute, possibly empty, on the node.
		XmlAttribute attribute = CreateAttribute(parentNode, name);
		switch (condition)
		{
			case SetAttributeCondition.IfNewValueGreater:
				// The non-short-circuit | evaluates both parses. An empty stored value parses to
				// 0, but the empty test lets any new value be written. Stored "3" with new "5"
				// writes 5; stored "7" with new "5" keeps 7.
				if (attribute.InnerText == string.Empty | ParseFloat(attribute.InnerText) < ParseFloat(value))
				{
					attribute.InnerText = value;
				}
				break;
			case SetAttributeCondition.IfNewValueLesser:
				// Mirror of the greater case. Stored "7" with new "5" writes 5. This check is what
				// lets the first value land, since an empty stored value would otherwise compare
				// as 0.
				if (attribute.InnerText == string.Empty | ParseFloat(attribute.InnerText) > ParseFloat(value))
				{
					attribute.InnerText = value;
				}
				break;
			case SetAttributeCondition.None:
				if (!string.IsNullOrEmpty(value))
				{
					attribute.InnerText = value;
				}
				break;
			case SetAttributeCondition.None_AllowBlank:
				attribute.InnerText = value;
				break;
			default:
				break;
		}
	}

	/// <summary>
	/// Reuses the first attribute with a matching name. Otherwise it creates one through the owner
	/// document and appends it, so repeated calls never duplicate a name.
	/// </summary>
	public static XmlAttribute CreateAttribute(XmlNode parentNode, string name)
	{
		XmlAttribute attribute = null;
		for (int i = 0; i < parentNode.Attributes.Count; i++)
		{
			if (parentNode.Attributes[i].Name == name)
			{
				attribute = parentNode.Attributes[i];
				break;
			}
		}
		if (attribute == null)
		{
			attribute = parentNode.OwnerDocument.CreateAttribute(name);
			parentNode.Attributes.Append(attribute);
		}
		return attribute;
	}

	public class LeaderBoardStats
	{
		public enum StatsType 
		{
			MatchesWon,
			MatchesPlayed,
			RoundsWon,
			RoundsPlayed,
			Points,
			LastCardsWon,
			LastCardsPlayed,
			PlayersEliminated,
			CardsDrawn,
			CardsPlayed,
			TimesOnFire,
			TimesSkipped,
			TimesNuked,
			JokersPlayed,
			AcesPlayed,
			JacksPlayed,
			SevensPlayed,
			FoursPlayed,
			TwosPlayed,
			FastestLastCard,
			Length
		}
		/// <summary>
		/// A single PlayerPrefs key shared by every user id. Whichever user saved last owns the
		/// stored stats.
		/// </summary>
		const string lbStatsPrefsKey = "LeaderBoardStats";

		static int mUserID = 0;
		/// <summary>
		/// One slot per StatsType member before Length, indexed by the enum's int value.
		/// </summary>
		static float[] mValues = new float[(int)StatsType.Length];

		/// <summary>
		/// Order matters. Pending values are first saved under the current user id, before the
		/// array is cleared and the new id is read. Stats are loaded only for a positive id, so a
		/// signed-out user starts from zeros.
		/// </summary>
		public static void Initialize()
		{
			if(WaitingToUpload)
			{
				SaveToDisk();
			}
			ResetArray();
			mUserID = ProfileScreen.GetUserID();
			if (mUserID > 0)
			{
				LoadFromDisk();
			}
		}

		public static void SetValue(StatsType type, float value)
		{
			// Writes are ignored while there is no positive user id, so stats earned signed out
			// are dropped.
			if (mUserID > 0)
			{
				mValues[(int)type] = value;
			}
		}

		public static void IncrementValue(StatsType type, float value)
		{
			if (mUserID > 0)
			{
				mValues[(int)type] += value;
			}
		}

		/// <summary>
		/// Clears values and the stored key but keeps mUserID, so later increments still count for
		/// the same user.
		/// </summary>
		public static void ResetAndDeleteFile()
		{
			ResetArray();
			UnityEngine.PlayerPrefs.DeleteKey(lbStatsPrefsKey);
		}
		public static void ResetArray()
		{
			for(int i = 0; i < mValues.Length; i++)
			{
				mValues[i] = 0;
			}
		}

		public static int UserID
		{
			get { return mUserID; }
			set { mUserID = value; }
		}

		/// <summary>
		/// True when a user is set and any stat is above zero. It is a positive-value check, not a
		/// record of what was already sent.
		/// </summary>
		public static bool WaitingToUpload
		{
			get
			{
				if (mUserID > 0 && mValues != null)
				{
					for(int i = 0; i < mValues.Length; i++)
					{
						if(mValues[i] > 0)
						{
							return true;
						}
					}
				}
				return false;
			}
		}

		/// <summary>
		/// Each value is followed by "|", so the result has a trailing separator. With 20 stats,
		/// all zero, it is "0|0|...|0|" with 20 pipes.
		/// </summary>
		public static string Data
		{
			get 
			{
				string data = string.Empty;
				for (int i = 0; i < mValues.Length; i++)
				{
					data += mValues[i] + "|";
				}
				return data;
			}
		}

		#region Save and Load

		/// <summary>
		/// Stores plain XML through PlayerPrefs.SetString, not Prefs_WriteString. Each stat becomes
		/// a child of &lt;Stats&gt; named after its enum member, with the float as text.
		/// </summary>
		public static void SaveToDisk()
		{
			if (mUserID > 0 && mValues != null)
			{
				XmlDocument xml = new XmlDocument();
				xml.LoadXml("<Stats/>");
				for (int i = 0; i < mValues.Length; i++)
				{
					// The "" concatenation formats the float with the current culture, the same
					// culture ParseFloat later reads it back with.
					SetNodeValue(xml.DocumentElement, ((StatsType)i).ToString(), mValues[i] + "");
				}

				UnityEngine.PlayerPrefs.SetString(lbStatsPrefsKey, xml.OuterXml);
				xml = null;
			}
		}

		/// <summary>
		/// Values are read back as floats, so a fractional stat such as FastestLastCard keeps its
		/// fraction. Stats missing from the stored XML load as 0.
		/// </summary>
		static void LoadFromDisk()
		{
			if(mUserID > 0 && UnityEngine.PlayerPrefs.HasKey(lbStatsPrefsKey))
			{
				XmlDocument xml = new XmlDocument();
				// LoadXml throws on malformed stored text, and nothing here catches that.
				xml.LoadXml(UnityEngine.PlayerPrefs.GetString(lbStatsPrefsKey));
				if (xml != null && xml.DocumentElement != null)
				{
					for (int i = 0; i < mValues.Length; i++)
					{
						mValues[i] = GetNodeValue_Float(xml.DocumentElement.SelectSingleNode(((StatsType)i).ToString()));
					}
				}
				xml = null;
			}
		}
		#endregion
	}

	/// <summary>
	/// An axis-aligned rectangle in the XY plane where top is the larger y and bottom the smaller.
	/// A default-constructed value has m_Instantiated false, so Empty reports true until the
	/// four-argument constructor is used.
	/// </summary>
	public struct Rectangle3D
	{
		public readonly float m_Left;
		public readonly float m_Right;
		public readonly float m_Top;
		public readonly float m_Bottom;
		public readonly UnityEngine.Bounds m_Bounds;
		bool m_Instantiated;

		public Rectangle3D(float left, float top, float right, float bottom)
		{
            m_Left = left;
			m_Top = top;
			m_Right = right;
			m_Bottom = bottom;
			// The bounds are centred at the world origin, not at the rectangle's middle. Only
			// their size (width, height and a depth of 10) follows the edges.
			m_Bounds = new UnityEngine.Bounds(UnityEngine.Vector3.zero, new UnityEngine.Vector3(m_Right - m_Left, m_Top - m_Bottom, 10));
			m_Instantiated = true;
		}

		public bool Empty
		{
			get
			{
				return !m_Instantiated;
			}
		}

		public bool Contains(UnityEngine.Vector3 position)
		{
			// Edges count as inside, and z is ignored.
			return( position.x >= m_Left &&
					position.x <= m_Right &&
					position.y <= m_Top &&
					position.y >= m_Bottom );
		}

		public bool NotContains(UnityEngine.Vector3 position)
		{
			// The exact negation of Contains, so a point on an edge is contained and not in
			// NotContains.
			return(position.x < m_Left ||
				position.x > m_Right ||
				position.y > m_Top ||
				position.y < m_Bottom);
		}

		public bool ContainsBounds(UnityEngine.Bounds bounds)
		{
			// The whole bounds must fit within the edges. Touching an edge still counts as
			// contained.
			return (bounds.min.x >= m_Left &&
					bounds.max.x <= m_Right &&
					bounds.max.y <= m_Top &&
					bounds.min.y >= m_Bottom);
		}

		public bool NotContainsBounds(UnityEngine.Bounds bounds)
		{
			return (bounds.min.x < m_Left ||
					bounds.max.x > m_Right ||
					bounds.max.y > m_Top ||
					bounds.min.y < m_Bottom);
		}
	}



	#region Physics Helpers

	public static float CalculateDistance2D(UnityEngine.Vector3 v1, UnityEngine.Vector3 v2)
	{
		return UnityEngine.Vector2.Distance(new UnityEngine.Vector2(v1.x, v1.y), new UnityEngine.Vector2(v2.x, v2.y));
	}
	
	/// <summary>
	/// z is zeroed after normalising, so a target offset in z shortens the XY result below speed.
	/// </summary>
	public static UnityEngine.Vector3 CalculateVelocity2D(UnityEngine.Vector3 target, UnityEngine.Vector3 origin, float speed)
	{
		UnityEngine.Vector3 diff = target - origin;
		diff.Normalize();
		diff.z = 0;
		return diff * speed;
	}

	public static UnityEngine.Vector3 CalculateVelocity(UnityEngine.Vector3 target, UnityEngine.Vector3 origin, float speed)
	{
		UnityEngine.Vector3 diff = target - origin;
		diff.Normalize();
		// A target equal to origin normalises to zero and gives a zero velocity.
		return diff * speed;
	}
	
	/// <summary>
	/// Calculates the position of a point rotated a certain degree around an origin
	/// </summary>
	/// <param name="origin">point of rotation</param>
	/// <param name="destination">point to start from</param>
	/// <param name="rotationInDegrees">rotation in Degrees</param>
	/// <returns></returns>
	public static UnityEngine.Vector2 CalculateOffsetDestinationFromOriginByRotation(UnityEngine.Vector2 origin, UnityEngine.Vector2 destination, float rotationInDegrees)
	{
		// Rotates destination about origin counterclockwise by the given degrees. With origin
		// (0,0), destination (1,0) and 90 degrees, the angle goes from 0 to pi/2 and the result is
		// about (0,1).
		UnityEngine.Vector2 diff = destination - origin;
		float currentAngle =  UnityEngine.Mathf.Atan2(diff.y, diff.x);
		currentAngle += UnityEngine.Mathf.Deg2Rad * rotationInDegrees;

		return (origin + CalculateVelocity2DFromAngle(currentAngle) * diff.magnitude);
	}

	/// <summary>
	/// Calculates the position of a point rotated a certain degree around an origin
	/// </summary>
	/// <param name="origin">point of rotation</param>
	/// <param name="destination">point to start from</param>
	/// <param name="rotationInDegrees">rotation in Degrees</param>
	/// <returns></returns>
	/// <remarks>Added specifally to work around an error where the previous method didn't account for 3D coordinates,and Mathf.Atan2 can't pass 3D coordinates to the function</remarks>
	public static UnityEngine.Vector3 CalculateOffsetDestinationFromOriginByRotation3(UnityEngine.Vector3 origin, UnityEngine.Vector3 destination, float rotationInDegrees)
	{
		UnityEngine.Vector3 diff = destination - origin;
		float currentAngle =  UnityEngine.Mathf.Atan2(diff.y, diff.x);
		currentAngle += UnityEngine.Mathf.Deg2Rad * rotationInDegrees;

		// diff.magnitude includes the z offset, so a z difference enlarges the radius in the XY
		// plane, while the result keeps origin's z.
		return (origin + (CalculateVelocity3DFromAngle(currentAngle) * diff.magnitude));
	}

	/// <summary>
	/// Uses (sin, -cos) of the angle, so angle 0 gives the point R below origin and pi/2 gives the
	/// point R to the right: x = origin.x + R*sin(a), y = origin.y - R*cos(a).
	/// </summary>
	public static UnityEngine.Vector2 GetCircumferencePoints(float Radius, UnityEngine.Vector2 origin, float angleInRadians)
	{
		UnityEngine.Vector2 velocity = CalculateVelocity2DFromAngle(angleInRadians);
		float x = origin.x + (Radius * velocity.y);
		float y = origin.y + (Radius * -velocity.x);
		return new UnityEngine.Vector2(x, y);  //returns the transform position coordinates from the given angle
	}
	
	public static UnityEngine.Vector3 GetCircumferencePoints3(float Radius, UnityEngine.Vector3 origin, float rotationInDegrees)
	{
		// Same mapping as GetCircumferencePoints, but the angle is taken in degrees and origin's z
		// is kept.
		float rotationInRadians = UnityEngine.Mathf.Deg2Rad * rotationInDegrees;

		UnityEngine.Vector2 velocity = SharedCode.CalculateVelocity2DFromAngle(rotationInRadians);
		float x = origin.x + (Radius * velocity.y);
		float y = origin.y + (Radius * -velocity.x);
		return new UnityEngine.Vector3(x, y, origin.z);  //returns the transform position coordinates from the given angle
	}

	/// <summary>
	/// Wraps the degrees value back around to the other end of the 360 degree spectrum, for when it goes beyond that range (above or below).
	/// </summary>
	/// <param name="degrees">Degrees to wrap around to the other side of 360</param>
	/// <returns>A degrees value within 0 - 360 degrees.</returns>
	public static float WrapDegrees(float degrees)
	{
		// The loops keep 360 itself, so the range is 0 to 360 inclusive. 725 becomes 5, -30
		// becomes 330, and 720 becomes 360.
		for (; degrees > 360; )
		{
			degrees -= 360;
		}
		for (; degrees < 0; )
		{
			degrees += 360;
		}
		
		return degrees;
	}

	public static float RadiansToDegrees(float radians)
	{
		return UnityEngine.Mathf.Rad2Deg * radians;
	}

	public static float DegreesToRadians(float degrees)
	{
		return UnityEngine.Mathf.Deg2Rad * degrees;
	}

	public static float CalculateAngleFromVelocity2D(UnityEngine.Vector2 velocity)
	{
		return  UnityEngine.Mathf.Atan2(velocity.y, velocity.x);
	}

	public static float CalculateAngleFromVelocity3D(UnityEngine.Vector3 velocity)
	{
		return  UnityEngine.Mathf.Atan2(velocity.y, velocity.x);
	}

	public static UnityEngine.Vector2 CalculateVelocity2DFromAngle(float radians)
	{
		// The zero case returns the same vector cos and sin would give.
		if (radians == 0)
		{
			return new UnityEngine.Vector2(1, 0);
		}
		else
		{
			return new UnityEngine.Vector2(UnityEngine.Mathf.Cos(radians), UnityEngine.Mathf.Sin(radians));
		}
	}

	public static UnityEngine.Vector3 CalculateVelocity3DFromAngle(float radians)
	{
		if (radians == 0)
		{
			return new UnityEngine.Vector3(1, 0, 0);
		}
		else
		{
			return new UnityEngine.Vector3(UnityEngine.Mathf.Cos(radians), UnityEngine.Mathf.Sin(radians), 0);
		}
	}

	public static float CalculateAngleToTarget(UnityEngine.Vector3 sourcePosition, float currentAngle, UnityEngine.Vector3 targetPosition, float rotationSpeed, float deltaTime)
	{
		float throwAwayAngle = 0;
		return CalculateAngleToTarget(sourcePosition, currentAngle, targetPosition, rotationSpeed, deltaTime, out throwAwayAngle);
	}

	/// <summary>
	/// targetAngle is the direction to the target in degrees from +X in the XY plane. The returned
	/// angle moves currentAngle toward it by at most rotationSpeed*deltaTime degrees, taking the
	/// shorter way round.
	/// </summary>
	public static float CalculateAngleToTarget(UnityEngine.Vector3 sourcePosition, float currentAngle, UnityEngine.Vector3 targetPosition, float rotationSpeed, float deltaTime, out float targetAngle)
	{
		UnityEngine.Vector3 toTargetVector = CalculateVelocity2D(targetPosition, sourcePosition, 1);
		targetAngle = CalculateAngleFromVelocity3D(toTargetVector);
		targetAngle = RadiansToDegrees(targetAngle);
		
		float maxAngleChange = rotationSpeed * deltaTime;
		return  UnityEngine.Mathf.MoveTowardsAngle(currentAngle, targetAngle, maxAngleChange);
	}

	/// <summary>
	/// Returns the smaller of the two arcs between the wrapped angles, in 0..180. From 350 to 10
	/// the arcs are 20 and 340, so it returns 20.
	/// </summary>
	public static float CalculateDistanceToAngle(float angleFrom, float angleTo)
	{
		float angleDifference1 = 0, angleDifference2 = 0;

		// Both angles are wrapped first so the arc formulas below work on 0..360 values.
		angleFrom = WrapDegrees(angleFrom);
		angleTo = WrapDegrees(angleTo);

		if (angleFrom > angleTo)
		{
			angleDifference1 = 360 - angleFrom + angleTo;
			angleDifference2 = angleFrom - angleTo;
		}
		else if (angleFrom < angleTo)
		{
			angleDifference1 = 360 - angleTo + angleFrom;
			angleDifference2 = angleTo - angleFrom;
		}
		else
		{
			return 0;
		}

		return angleDifference1 > angleDifference2 ? angleDifference2 : angleDifference1;
	}

	/* get an array of velocities we will use a speed for a spread shotgun */
	public static UnityEngine.Vector3[] GetSpreadVelocities(UnityEngine.Vector3 direction, int totalVelocities, float spreadAngleInDegrees)
	{
		UnityEngine.Vector3[] velocities = new UnityEngine.Vector3[totalVelocities];
		GetSpreadVelocities(direction, totalVelocities, spreadAngleInDegrees, ref velocities);
		return velocities;
	}

	// Added a ref parameter so that we don't create garbage, it neads to be a estable size
	public static bool GetSpreadVelocities(UnityEngine.Vector3 direction, int totalVelocities, float spreadAngleInDegrees, ref UnityEngine.Vector3[] velocities)
	{
		// The spread is clamped to 1..360 degrees and divided evenly by the count, giving
		// deltaAngle between neighbouring velocities.
		float spreadAngle = DegreesToRadians(UnityEngine.Mathf.Clamp(spreadAngleInDegrees, 1, 360));
		float startingAngle = CalculateAngleFromVelocity2D(new UnityEngine.Vector2(direction.x, direction.y));

		// Every velocity gets direction's full magnitude, z included, but only its XY angle
		// decides the fan's centre.
		float deltaAngle = spreadAngle / totalVelocities;

		float halfWay = totalVelocities * 0.5f;
		if (totalVelocities <= 1)
		{
			velocities[0] = CalculateVelocity3DFromAngle(startingAngle) * direction.magnitude;
		}
		else
		{
			int positiveStart, negativeStart;
			float deltaBase;

			// Even count: no velocity sits on the centre angle, and the two middle ones sit half a
			// step either side. With 4 over 40 degrees the step is 10 and the angles are centre
			// -15, -5, +5 and +15.
			if (totalVelocities%2 == 0)
			{
				positiveStart = (int)halfWay - 1;
				negativeStart = (int)halfWay;
				deltaBase = deltaAngle * 0.5f;
			}
			else
			{
				// Odd count: the middle index gets the centre angle. With 3 over 30 degrees the
				// step is 10, index 1 is the centre and indices 0 and 2 are centre -10 and +10.
				velocities[(int)halfWay] = CalculateVelocity3DFromAngle(startingAngle) * direction.magnitude;
				positiveStart = (int)halfWay - 1;
				negativeStart = (int)halfWay + 1;
				deltaBase = 0f;
			}

			float angle = startingAngle + deltaBase;
			// Fills from the middle down to index 0, with the angle falling by one step each time,
			// so lower indices hold smaller angles.
			for (int i = positiveStart; i >= 0; i--)
			{
				angle -= deltaAngle;                               
				velocities[i] = CalculateVelocity3DFromAngle(angle) * direction.magnitude;
			}

			angle = startingAngle - deltaBase;
			// Fills upward from the middle. The Length bound keeps a reused array that is shorter
			// than totalVelocities from being overrun.
			for (int i = negativeStart; i < velocities.Length && i < totalVelocities; i++)
			{
				angle += deltaAngle;
				velocities[i] = CalculateVelocity3DFromAngle(angle) * direction.magnitude;
			}
		}
		return true;
	}

	#endregion

	#region Unity Based Physics Helpers

	public static float RotateZTowardsObject(UnityEngine.Transform source, UnityEngine.Transform target, float rotationSpeed)
	{
		return RotateZTowardsObject(source, target, rotationSpeed, UnityEngine.Time.deltaTime);
	}

	public static float RotateZTowardsObject(UnityEngine.Transform source, UnityEngine.Transform target, float rotationSpeed, float deltaTime)
	{
		return RotateZTowardsPosition(source, target.position, rotationSpeed, deltaTime);
	}

	/// <summary>
	/// Turns only the world z euler angle toward the target, by at most rotationSpeed*deltaTime
	/// degrees. It returns the signed degrees still left between the new angle and the target,
	/// which is 0 once facing it.
	/// </summary>
	public static float RotateZTowardsPosition(UnityEngine.Transform source, UnityEngine.Vector3 targetPosition, float rotationSpeed, float deltaTime)
	{
		UnityEngine.Vector3 toTargetVector = CalculateVelocity2D(targetPosition, source.position, 1);
		float targetAngle = CalculateAngleFromVelocity3D(toTargetVector);

		UnityEngine.Vector3 localEuler = source.eulerAngles;
		targetAngle = RadiansToDegrees(targetAngle);
		float maxAngleChange = rotationSpeed * deltaTime;
		float newAngle = UnityEngine.Mathf.MoveTowardsAngle(localEuler.z, targetAngle, maxAngleChange);
		localEuler.z = newAngle;
		source.eulerAngles = localEuler;

		return UnityEngine.Mathf.DeltaAngle(targetAngle, newAngle);
	}

	public static float RotateXTowardsObject(UnityEngine.Transform source, UnityEngine.Transform target, float rotationSpeed)
	{
		return RotateXTowardsObject(source, target, rotationSpeed, UnityEngine.Time.deltaTime);
	}

	public static float RotateXTowardsObject(UnityEngine.Transform source, UnityEngine.Transform target, float rotationSpeed, float deltaTime)
	{
		return RotateXTowardsPosition(source, target.position, rotationSpeed, deltaTime);
	}

	/// <summary>
	/// The XY angle is negated for the x axis, so the same Atan2 direction turns x the opposite way
	/// from z. The return value is the signed remaining degrees, as in the z version.
	/// </summary>
	public static float RotateXTowardsPosition(UnityEngine.Transform source, UnityEngine.Vector3 targetPosition, float rotationSpeed, float deltaTime)
	{
		UnityEngine.Vector3 toTargetVector = CalculateVelocity2D(targetPosition, source.position, 1);
		float targetAngle = -CalculateAngleFromVelocity3D(toTargetVector);

		UnityEngine.Vector3 localEuler = source.eulerAngles;
		targetAngle = RadiansToDegrees(targetAngle);
		float maxAngleChange = rotationSpeed * deltaTime;
		float newAngle = UnityEngine.Mathf.MoveTowardsAngle(localEuler.x, targetAngle, maxAngleChange);
		localEuler.x = newAngle;
		source.eulerAngles = localEuler;

		return UnityEngine.Mathf.DeltaAngle(targetAngle, newAngle);
	}

	public static float RotateZToDirection(UnityEngine.Transform source, UnityEngine.Vector3 velocity, float rotationSpeed)
	{
		return RotateZToDirection(source, velocity, rotationSpeed, UnityEngine.Time.deltaTime);
	}

	/// <summary>
	/// Faces along velocity instead of toward a position. The velocity's XY angle drives z.
	/// </summary>
	public static float RotateZToDirection(UnityEngine.Transform source, UnityEngine.Vector3 velocity, float rotationSpeed, float deltaTime)
	{
		float targetAngle = CalculateAngleFromVelocity3D(velocity);
		UnityEngine.Vector3 localEuler = source.eulerAngles;
		targetAngle = RadiansToDegrees(targetAngle);
		float maxAngleChange = rotationSpeed * deltaTime;
		float newAngle = UnityEngine.Mathf.MoveTowardsAngle(localEuler.z, targetAngle, maxAngleChange);
		localEuler.z = newAngle;
		source.eulerAngles = localEuler;

		return UnityEngine.Mathf.DeltaAngle(targetAngle, newAngle);
	}

	public static float RotateYTowardsObject(UnityEngine.Transform source, UnityEngine.Transform target, float rotationSpeed)
	{
		return RotateYTowardsObject(source, target, rotationSpeed, UnityEngine.Time.deltaTime);
	}

	public static float RotateYTowardsObject(UnityEngine.Transform source, UnityEngine.Transform target, float rotationSpeed, float deltaTime)
	{
		return RotateYTowardsPosition(source, target.position, rotationSpeed, deltaTime);
	}

	/// <summary>
	/// Also negates the XY angle, here to drive the y euler angle.
	/// </summary>
	public static float RotateYTowardsPosition(UnityEngine.Transform source, UnityEngine.Vector3 targetPosition, float rotationSpeed, float deltaTime)
	{
		UnityEngine.Vector3 toTargetVector = CalculateVelocity2D(targetPosition, source.position, 1);
		float targetAngle = -CalculateAngleFromVelocity3D(toTargetVector);

		UnityEngine.Vector3 localEuler = source.eulerAngles;
		targetAngle = RadiansToDegrees(targetAngle);
		float maxAngleChange = rotationSpeed * deltaTime;
		float newAngle = UnityEngine.Mathf.MoveTowardsAngle(localEuler.y, targetAngle, maxAngleChange);
		localEuler.y = newAngle;
		source.eulerAngles = localEuler;

		return UnityEngine.Mathf.DeltaAngle(targetAngle, newAngle);
	}

	public static float RotateXToDirection(UnityEngine.Transform source, UnityEngine.Vector3 velocity, float rotationSpeed)
	{
		return RotateXToDirection(source, velocity, rotationSpeed, UnityEngine.Time.deltaTime);
	}

	public static float RotateXToDirection(UnityEngine.Transform source, UnityEngine.Vector3 velocity, float rotationSpeed, float deltaTime)
	{
		// Negated XY angle of the velocity drives x, with the same capped step and signed
		// remainder as the others.
		float targetAngle = -CalculateAngleFromVelocity3D(velocity);
		UnityEngine.Vector3 localEuler = source.eulerAngles;
		targetAngle = RadiansToDegrees(targetAngle);
		float maxAngleChange = rotationSpeed * deltaTime;
		float newAngle = UnityEngine.Mathf.MoveTowardsAngle(localEuler.x, targetAngle, maxAngleChange);
		localEuler.x = newAngle;
		source.eulerAngles = localEuler;

		return UnityEngine.Mathf.DeltaAngle(targetAngle, newAngle);
	}

	/// <summary>
	/// The ref parameters are read only. Distance is measured in XY with z ignored.
	/// </summary>
	public static float GetDistanceFromTarget(ref UnityEngine.Transform source, ref UnityEngine.Transform target)
	{
		return UnityEngine.Vector2.Distance(new UnityEngine.Vector2(source.position.x, source.position.y), new UnityEngine.Vector2(target.position.x, target.position.y));
	}

	public static float GetDistanceFromPosition(ref UnityEngine.Transform source, UnityEngine.Vector3 targetPosition)
	{
		return UnityEngine.Vector2.Distance(new UnityEngine.Vector2(source.position.x, source.position.y), new UnityEngine.Vector2(targetPosition.x, targetPosition.y));
	}

	public static float GetDistanceFromTarget3D(ref UnityEngine.Transform source, ref UnityEngine.Transform target)
	{
		// Both z values are set to 0, so this gives the same XY distance as GetDistanceFromTarget.
		return UnityEngine.Vector3.Distance(new UnityEngine.Vector3(source.position.x, source.position.y, 0), new UnityEngine.Vector3(target.position.x,target.position.y,0));
	}

	/// <summary>
	/// Turns the current heading toward the target by at most turnSpeed*Time.deltaTime degrees. It
	/// returns a unit vector in XY, so callers must scale it by their speed.
	/// </summary>
	public static UnityEngine.Vector3 SeekDirectionForVelocityAndTurnSpeed(UnityEngine.Vector3 currentVelocity, UnityEngine.Vector3 targetPosition, UnityEngine.Vector3 originPosition, float turnSpeed)
	{
		float currentAngle = RadiansToDegrees(CalculateAngleFromVelocity3D(currentVelocity));
		UnityEngine.Vector3 toTargetVector = UnityEngine.Vector3.Normalize(targetPosition - originPosition);
		float targetAngle = RadiansToDegrees(CalculateAngleFromVelocity3D(toTargetVector));
		float maxAngleChange = turnSpeed * UnityEngine.Time.deltaTime;
		float newAngle = UnityEngine.Mathf.MoveTowardsAngle(currentAngle, targetAngle, maxAngleChange);
		return CalculateVelocity3DFromAngle(DegreesToRadians(newAngle));
	}


	

	#endregion

	#region Camera Helpers

	public static UnityEngine.Bounds GetBounds2D(UnityEngine.Bounds bounds3D)
	{
		return GetBounds2D(bounds3D, UnityEngine.Camera.mainCamera);
	}

	public static UnityEngine.Bounds GetBounds2D(UnityEngine.Bounds bounds3D, UnityEngine.Camera camera)
	{
		return GetBounds2D(bounds3D, camera, 0.0f);
	}

	/// <summary>
	/// Projects the world min and max corners to screen space through camera, with z forced to -1
	/// and 1 before and after. The result has x and y in pixels plus boundsPadding on every side,
	/// and a depth of 2.
	/// </summary>
	public static UnityEngine.Bounds GetBounds2D(UnityEngine.Bounds bounds3D, UnityEngine.Camera camera, float boundsPadding)
	{
		UnityEngine.Bounds bounds2D = new UnityEngine.Bounds();
		UnityEngine.Vector3 min = bounds3D.min;
		UnityEngine.Vector3 max = bounds3D.max;
		// Both corners are projected at fixed depths, so the world z extent of the bounds plays no
		// part in the result.
		min.z = -1;
		max.z = 1;
		min = camera.WorldToScreenPoint(min);
		max = camera.WorldToScreenPoint(max);
		min.z = -1;
		max.z = 1;

		min.x -= boundsPadding;
		max.x += boundsPadding;
		min.y -= boundsPadding;
		max.y += boundsPadding;

		bounds2D.SetMinMax(min, max);
		return bounds2D;
	}

	public static UnityEngine.Vector3 MultiplyVector3(UnityEngine.Vector3 v1, UnityEngine.Vector3 v2)
	{
		return new UnityEngine.Vector3(v1.x * v2.x, v1.y * v2.y, v1.z * v2.z);
	}

	#endregion
}
