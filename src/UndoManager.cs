using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Records every registered object before each player action and takes them back one action at a
/// time. While disabled (a teleport or an unveil running), nothing is recorded or undone.
/// </summary>
public class UndoManager : MonoBehaviour
{
	private static UndoManager _instance;
	public static UndoManager instance
	{
		get
		{
			if (!_instance)
			{
				_instance = (UndoManager)FindObjectOfType(typeof(UndoManager));
			}
			return _instance;
		}
	}

	private List<UndoInterface> mObjs = new List<UndoInterface>();
	private int mRecordCount = 0;
	private bool mEnable = true;

	public bool Enable
	{
		get { return mEnable; }
		set { mEnable = value; }
	}

	public int RecordCount
	{
		get { return mRecordCount; }
	}

	public void AddObj(UndoInterface obj)
	{
		if (!mObjs.Contains(obj))
		{
			mObjs.Add(obj);
		}
	}

	public void RemoveObj(UndoInterface obj)
	{
		mObjs.Remove(obj);
	}

	public void DoRecord()
	{
		if (!mEnable)
		{
			return;
		}

		foreach (UndoInterface obj in mObjs.ToArray())
		{
			obj.DoRecord();
		}
		mRecordCount++;
	}

	/// <summary>
	/// Pops one record in every object.
	/// </summary>
	public void DoUndo()
	{
		if (!mEnable || mRecordCount <= 0)
		{
			return;
		}

		foreach (UndoInterface obj in mObjs.ToArray())
		{
			obj.DoUndo();
		}
		mRecordCount--;
	}
}
