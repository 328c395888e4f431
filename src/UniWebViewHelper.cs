/*
 * Supplies screen metrics and an edge-insets value type: the helper reports the current Screen
 * size with a fixed scale of 1 and returns an empty streaming-asset URL.
 */
using UnityEngine;

public class UniWebViewHelper {

	public static int screenHeight {
		get {
			return Screen.height;
		}
	}

	public static int screenWidth {
		get {
			return Screen.width;
		}
	}

	public static int screenScale {
		get {
			return 1;
		}
	}
	public static string streamingAssetURLForPath(string path)
	{
		return string.Empty;
	}
}

/// <summary>
/// Edge insets struct, for getter and setter of `insets` property of <b>UniWebView</b>.
/// </summary>
[System.Serializable]
public class UniWebViewEdgeInsets
{
	public int top;
	public int left;
	public int bottom;
	public int right;
	
	public UniWebViewEdgeInsets(int aTop, int aLeft, int aBottom, int aRight)
	{
		top = aTop;
		left = aLeft;
		bottom = aBottom;
		right = aRight;
	}
	
	/// <summary>
	/// Hashes the sum of the four sides, so equal insets share a hash; unequal ones with the same
	/// sum, such as (1,0,0,0) and (0,1,0,0), collide but Equals still tells them apart.
	/// </summary>
	public override int GetHashCode ()
	{
		return (top + left + bottom + right).GetHashCode ();
	}

	public override bool Equals (object obj)
	{
		// Comparing exact runtime types means a subclass instance never equals a base instance.
		if (obj == null || GetType() != obj.GetType())
			return false;
		
		UniWebViewEdgeInsets t = (UniWebViewEdgeInsets)obj;
		return (top == t.top && left == t.left && bottom == t.bottom && right == t.right);
	}
	
	/// <summary>
	/// object.Equals returns true for the same reference and false when only one side is null
	/// before calling the override, so comparing with null doesn't throw.
	/// </summary>
	public static bool operator == (UniWebViewEdgeInsets inset1, UniWebViewEdgeInsets inset2)
	{
		return object.Equals (inset1, inset2);
	}
	
	public static bool operator != (UniWebViewEdgeInsets inset1, UniWebViewEdgeInsets inset2)
	{
		return !object.Equals (inset1, inset2);
	}
}
