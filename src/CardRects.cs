/*
 * Holds fixed rectangles as static fields, one per card face plus a row of extra images, all 194
 * by 275 units and laid out in grid rows; the class has no instance state, so every reader shares
 * the same mutable values.
 */
using UnityEngine;

public class CardRects : MonoBehaviour
{
	#region CARD RECTS
	/// <summary>
	/// Clubs row at y 17. Each next rank sits 196 units to the right (31, 227, 423, ...), which is
	/// 194 wide plus a 2-unit gap. The ranks run in alphabetical order of their names rather than
	/// card order, so any lookup by index must follow that order.
	/// </summary>
	public static Rect Clubs_Ace = new Rect(31, 17, 194, 275);
	public static Rect Clubs_Eight = new Rect(227, 17, 194, 275);
	public static Rect Clubs_Five = new Rect(423, 17, 194, 275);
	public static Rect Clubs_Four = new Rect(619, 17, 194, 275);
	public static Rect Clubs_Jack = new Rect(815, 17, 194, 275);
	public static Rect Clubs_King = new Rect(1011, 17, 194, 275);
	public static Rect Clubs_Nine = new Rect(1207, 17, 194, 275);
	public static Rect Clubs_Queen = new Rect(1403, 17, 194, 275);
	public static Rect Clubs_Seven = new Rect(1599, 17, 194, 275);
	public static Rect Clubs_Six = new Rect(1795, 17, 194, 275);
	public static Rect Clubs_Ten = new Rect(1991, 17, 194, 275);
	public static Rect Clubs_Three = new Rect(2187, 17, 194, 275);
	public static Rect Clubs_Two = new Rect(2383, 17, 194, 275);
	
	/// <summary>
	/// Diamonds keep the same x columns as clubs, 287 units lower; the last column ends at 2383 +
	/// 194 = 2577.
	/// </summary>
	public static Rect Diamonds_Ace = new Rect(31, 304, 194, 275);
	public static Rect Diamonds_Eight = new Rect(227, 304, 194, 275);
	public static Rect Diamonds_Five = new Rect(423, 304, 194, 275);
	public static Rect Diamonds_Four = new Rect(619, 304, 194, 275);
	public static Rect Diamonds_Jack = new Rect(815, 304, 194, 275);
	public static Rect Diamonds_King = new Rect(1011, 304, 194, 275);
	public static Rect Diamonds_Nine = new Rect(1207, 304, 194, 275);
	public static Rect Diamonds_Queen = new Rect(1403, 304, 194, 275);
	public static Rect Diamonds_Seven = new Rect(1599, 304, 194, 275);
	public static Rect Diamonds_Six = new Rect(1795, 304, 194, 275);
	public static Rect Diamonds_Ten = new Rect(1991, 304, 194, 275);
	public static Rect Diamonds_Three = new Rect(2187, 304, 194, 275);
	public static Rect Diamonds_Two = new Rect(2383, 304, 194, 275);

	/// <summary>
	/// Hearts and spades start at x 32 and 33, which shifts each of their columns one and two units
	/// right of the clubs and diamonds columns. Their row gaps are 283 and 285 rather than 287.
	/// </summary>
	public static Rect Hearts_Ace = new Rect(32, 587, 194, 275);
	public static Rect Hearts_Eight = new Rect(228, 587, 194, 275);
	public static Rect Hearts_Five = new Rect(424, 587, 194, 275);
	public static Rect Hearts_Four = new Rect(620, 587, 194, 275);
	public static Rect Hearts_Jack = new Rect(816, 587, 194, 275);
	public static Rect Hearts_King = new Rect(1012, 587, 194, 275);
	public static Rect Hearts_Nine = new Rect(1208, 587, 194, 275);
	public static Rect Hearts_Queen = new Rect(1404, 587, 194, 275);
	public static Rect Hearts_Seven = new Rect(1600, 587, 194, 275);
	public static Rect Hearts_Six = new Rect(1796, 587, 194, 275);
	public static Rect Hearts_Ten = new Rect(1992, 587, 194, 275);
	public static Rect Hearts_Three = new Rect(2188, 587, 194, 275);
	public static Rect Hearts_Two = new Rect(2384, 587, 194, 275);
	
	public static Rect Spades_Ace = new Rect(33, 872, 194, 275);
	public static Rect Spades_Eight = new Rect(229, 872, 194, 275);
	public static Rect Spades_Five = new Rect(425, 872, 194, 275);
	public static Rect Spades_Four = new Rect(621, 872, 194, 275);
	public static Rect Spades_Jack = new Rect(817, 872, 194, 275);
	public static Rect Spades_King = new Rect(1013, 872, 194, 275);
	public static Rect Spades_Nine = new Rect(1209, 872, 194, 275);
	public static Rect Spades_Queen = new Rect(1405, 872, 194, 275);
	public static Rect Spades_Seven = new Rect(1601, 872, 194, 275);
	public static Rect Spades_Six = new Rect(1797, 872, 194, 275);
	public static Rect Spades_Ten = new Rect(1993, 872, 194, 275);
	public static Rect Spades_Three = new Rect(2189, 872, 194, 275);
	public static Rect Spades_Two = new Rect(2385, 872, 194, 275);

	/// <summary>
	/// This row does not follow the 196-unit column step. Its x values jump irregularly (35, 234,
	/// 434, 639, 842, 1047, 1247, 1450) and y varies between 1151 and 1153. Declaration order also
	/// differs from left-to-right order: Back is listed second but sits sixth.
	/// </summary>
	public static Rect Joker = new Rect(35, 1153, 194, 275);
	public static Rect Back = new Rect(1047, 1152, 194, 275);
	public static Rect Clubs = new Rect(234, 1152, 194, 275);
	public static Rect Hearts = new Rect(434, 1153, 194, 275);
	public static Rect Diamonds = new Rect(639, 1153, 194, 275);
	public static Rect Spades = new Rect(842, 1153, 194, 275);
	public static Rect Back_Frame3 = new Rect(1247, 1151, 194, 275);
	public static Rect Blind = new Rect(1450, 1151, 194, 275);
	#endregion
 
}
