using System.Collections;
using UnityEngine;

/// <summary>
/// Grid queries on the crates: crates are unit cubes at whole-number cells on the crate layer.
/// </summary>
public static class RayHitChecker
{
	/// <summary>Crates live on layer 0; a dead crate moves to layer 1 and drops out of every query.</summary>
	public static int mCrateLayerMask = 1 << 0;

	/// <summary>The whole-number cell that holds pos.</summary>
	public static Vector3 Cell(Vector3 pos)
	{
		return new Vector3(Mathf.RoundToInt(pos.x), Mathf.RoundToInt(pos.y), Mathf.RoundToInt(pos.z));
	}

	/// <summary>The crate in the cell next to pos in the direction dir, or null.</summary>
	public static Transform GetAroundCrate(Vector3 pos, Vector3 dir)
	{
		return FindCrateByPos(pos + dir);
	}

	public static Transform GetAroundCrate(Transform trans, Vector3 dir)
	{
		return GetAroundCrate(trans.position, dir);
	}

	/// <summary>The crate whose cell holds pos, or null; found by a short ray down onto the cell.</summary>
	public static Transform FindCrateByPos(Vector3 pos)
	{
		Vector3 cell = Cell(pos);
		RaycastHit hit;
		if (Physics.Raycast(cell + new Vector3(0, 0.9f, 0), Vector3.down, out hit, 0.5f, mCrateLayerMask)
			&& hit.collider.GetComponent<CrateAnimation>() != null && Cell(hit.collider.transform.position) == cell)
		{
			return hit.collider.transform;
		}
		return null;
	}

	private static bool CanMove(Transform crate)
	{
		CrateAnimation ani = crate.GetComponent<CrateAnimation>();
		return ani != null && ani.CanPick && !ani.canBlock && !ani.IsMoving;
	}

	/// <summary>
	/// A push moves the row of crates that starts at crate and runs along dir up to the first empty
	/// cell; it fails when any crate of the row cannot move.
	/// </summary>
	public static bool PlayerCanPushCrate(Vector3 dir, Transform crate, out ArrayList moveableCrates)
	{
		moveableCrates = new ArrayList();
		Transform cur = crate;
		while (cur != null)
		{
			if (!CanMove(cur))
			{
				moveableCrates.Clear();
				return false;
			}
			moveableCrates.Add(cur);
			cur = GetAroundCrate(cur.position, dir);
		}
		return true;
	}

	/// <summary>
	/// A pull moves the crate one cell back towards the player, who steps back one cell: the crate
	/// must be free to move and the cell behind the player empty.
	/// </summary>
	public static bool PlayerCanPullCrate(Vector3 playerHoldPos, Vector3 playerForward, Transform crate)
	{
		if (!CanMove(crate))
		{
			return false;
		}
		return GetAroundCrate(playerHoldPos, -playerForward) == null;
	}

	/// <summary>
	/// While hanging, the player can climb along to the side dir (Vector3.left or right, in the
	/// player's own frame) when the crate beside the one it hangs on is there and nothing blocks it.
	/// </summary>
	public static bool PlayerCanClimbOut(Transform player, Vector3 dir)
	{
		Vector3 side = player.rotation * dir;
		Vector3 hang = player.position;
		Vector3 crate = hang + player.forward;
		return FindCrateByPos(crate + side) != null && FindCrateByPos(hang + side) == null;
	}
}
