/*
 * Turns swipe drags into queued movement directions and feeds them to the current character one at
 * a time. OnBeginDrag arms a swipe, and OnDrag adds up pointer deltas until their length passes
 * 30, then enqueues the dominant direction and disarms. Update dequeues one direction per frame,
 * but only while play isn't stopped, a character exists and is idle, and moves remain. The drag
 * and the dispatch both check the same move limit in the map save data.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using System.Collections;
using System.Collections.Generic;

public class UICharacterController : SingletonMono_Destroyable<UICharacterController>, IBeginDragHandler, IDragHandler, IEndDragHandler
{
	#region Variable

	Vector2 _curDelta;
	public float distance = 0f;

	bool isMove = false;
	
	public Queue<eBlockDirection> inputQueue = new Queue<eBlockDirection>();

    #endregion

    #region Unity LifeCycle Function

    public void Update()
	{
		if (SingletonMono_Destroyable<UIManager>.Instance.isStop)
			return;
		
		// Character가 없을 때 
		if (SingletonMono_Destroyable<UIManager>.Instance.curCharacter == null)
			return;

		// Character가 움직이는 중일 때 
		if (SingletonMono_Destroyable<UIManager>.Instance.curCharacter.isMove)
			return;
		
		// 이동가능 회수를 넘을 때 
		if (SingletonMono_Destroyable<MapManager>.Instance.saveData.curMoveCount >= SingletonMono_Destroyable<MapManager>.Instance.saveData.maxMoveCount)
			return;
		
		// Queue Check 
		if (Util.IsNullOrEmpty(inputQueue)) 
			return;

		// The character must be idle before the next direction leaves the queue, so swipes play
		// back in the order they were made.
		var direction = inputQueue.Dequeue();
		
		SingletonMono_Destroyable<UIManager>.Instance.curCharacter.OnMove(direction);
	}

    #endregion

    #region Callback Function

    public void OnBeginDrag(PointerEventData pointerEventData)
	{
		if (SingletonMono_Destroyable<UIManager>.Instance.isStop)
			return;
		
		// A new swipe is refused while two or more directions are waiting, which caps buffered
		// input.
		if (inputQueue.Count > 1)
			return;
		
		isMove = true;
		_curDelta = Vector2.zero;
	}

	public void OnEndDrag(PointerEventData pointerEventData) {}

	public void OnDrag(PointerEventData pointerEventData)
	{
		if (SingletonMono_Destroyable<UIManager>.Instance.isStop)
			return;
		
		if (!isMove)
			return;
		
		_curDelta += pointerEventData.delta;

		float x = _curDelta.x;
		float y = _curDelta.y;

		distance = Mathf.Sqrt((x * x) + (y * y));

		// Ties go to the vertical axis: a delta of (25, -25) has length about 35.4, passes the
		// threshold and enqueues Down.
		bool isX = Mathf.Abs(x) > Mathf.Abs(y);

		// 허용 오차 범위를 넘는다면 캐릭터가 움직이도록 한다. 
		if (distance > 30)
		{
			// 이동 회수가 넘으면 Return 
			if (SingletonMono_Destroyable<MapManager>.Instance.saveData.curMoveCount >= SingletonMono_Destroyable<MapManager>.Instance.saveData.maxMoveCount)
			{
				// At the move limit a drag plays the limit effect and disarms without enqueuing
				// anything.
				SingletonMono_Destroyable<UIManager>.Instance.OnMoveLimitEffect();
				isMove = false;
				return;
			}
			
			if( isX && x > 0f)	inputQueue.Enqueue(eBlockDirection.Right);
			else if(isX && x <= 0f)	inputQueue.Enqueue(eBlockDirection.Left);
			else if(!isX && y > 0f)	inputQueue.Enqueue(eBlockDirection.Up);
			else if(!isX && y <= 0f) inputQueue.Enqueue(eBlockDirection.Down);
			
			// Disarming makes one drag yield at most one direction; another one needs a new
			// begin-drag.
			isMove = false;
		}
	}

	#endregion

	
}
