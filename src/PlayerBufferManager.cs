/*
 * Keeps the player's active buffs, calling OnStart when one is added and OnEnd when it is removed.
 * Each unpaused frame it asks every buff whether it still holds and removes the ones that are
 * done. Time-still and speed bonuses replace any running buff of the same type. DoRecord saves a
 * copy of the list for undo, and victory or defeat ends every buff.
 */
using UnityEngine;
using System.Collections;


public class PlayerBufferManager :MonoBehaviour ,UndoInterface {

	PlayerAnimation playerAni;


	ArrayList buffers = new ArrayList(); // List of PlayerBufferBase


	// Use this for initialization
	void Start () {

		UndoManager.instance.AddObj(this);

		playerAni = gameObject.GetComponent<PlayerAnimation>();


		//Inital events
		EventManager.instance.OnPlayerVictory +=OnPlayerVictory;
		EventManager.instance.OnPlayerDefeat +=OnPlayerDefeat;
	}
	

	public void Add(PlayerBuffer buffer)
	{
		buffers.Add(buffer);
		buffer.OnStart();
	}

	public void Remove(PlayerBuffer buffer)
	{
		buffers.Remove(buffer);
		buffer.OnEnd();
	}

	public void RemoveAll()
	{
		foreach(PlayerBufferBase buffer in buffers)
		{
			buffer.OnEnd();
		}
		
		buffers.Clear();
	}

	/// <summary>
	/// Matches are collected first and removed in a second pass, since Remove changes buffers and
	/// changing an ArrayList while enumerating it throws.
	/// </summary>
	public void RemoveByType(BufferType type)
	{
		ArrayList list = new ArrayList();
		foreach(PlayerBufferBase buffer in buffers)
		{
			if(buffer.GetBufferType() == type)
			{
				list.Add(buffer);
			}
		}

		foreach(PlayerBufferBase buffer in list)
		{
			Remove(buffer);;
		}
	}
	
	public bool HasBuffByType(BufferType type)
	{
		foreach(PlayerBufferBase buffer in buffers)
		{
			if(buffer.GetBufferType() == type)
			{
				return true;
			}
		}

		return false;
	}


	void Update () {
		if(InGameData.instance.paused)
			return;

		ArrayList list = new ArrayList();
		foreach(PlayerBufferBase buffer in buffers)
		{
			// A buff whose OnHold returns false has finished; its removal is deferred like in
			// RemoveByType.
			if(!buffer.OnHold())
			{
				list.Add(buffer);
			}
		}

		foreach(PlayerBufferBase buffer in list)
		{
			Remove(buffer);
		}


	}

	void OnGetBonus(BonusController bonus)
	{
		switch(bonus.type)
		{
		case BonusType.B0 :
			break;
		case BonusType.B1 :
			break;
		case BonusType.B2 :
			break;
		case BonusType.B3:
		{
			GameTimeStillBuffer buffer = new GameTimeStillBuffer();
			buffer.callBackObj = gameObject;
			buffer.holdSeconds =bonus.gameTimeStillTime;

			// The running buff of this type is ended first, so a new bonus restarts the duration
			// instead of stacking.
			if(HasBuffByType(BufferType.GameTimeStill))
			{
				RemoveByType(BufferType.GameTimeStill);
			}

			Add (buffer);
			break;
		}
		case BonusType.B4 :
			break;
		case BonusType.B5 :
			PlayerSpeedBuffer speedBuffer = new PlayerSpeedBuffer();
			speedBuffer.callBackObj = gameObject;
			speedBuffer.holdSeconds =bonus.changePlayerSpeedTime;
			speedBuffer.speed = bonus.changePlayerSpeed;
			speedBuffer.playerAni = playerAni;

			if(HasBuffByType(BufferType.ChangeSpeed))
			{
				RemoveByType(BufferType.ChangeSpeed);
			}

			Add (speedBuffer);
			break;
		}
	}


	//Undo Function
	private Stack m_undoStack = new Stack();
	public void DoRecord()
	{
		// Only the list is copied; the buff objects are shared with the live list.
		ArrayList b = new ArrayList(buffers);
		m_undoStack.Push(b);

		
	}
	
	public void DoUndo()
	{
		// With an empty undo stack the player ends up with no buffs.
		ArrayList b = new ArrayList(buffers);
		foreach(PlayerBufferBase buffer in b)
		{
			Remove(buffer);
		}
		
		if(m_undoStack.Count > 0)
		{
			ArrayList r = (ArrayList)m_undoStack.Pop();
			foreach(PlayerBufferBase buffer in r)
			{
				Add(buffer);
			}
		}
	}

	void OnPlayerVictory(GameObject sender, object arg)
	{
		RemoveAll();
	}
	void OnPlayerDefeat(GameObject sender, object arg)
	{
		RemoveAll();
	}

}
