/*
 * Drives the board screen. OnStart lays out one pooled block per map cell on a grid scaled to the
 * board rect, spawns the character on each 'H' cell, refreshes the labels and then clears isStop.
 * Update handles Escape and calls RenewalHpTime every frame, which compares the saved tick plus a
 * 900-second window with the current time. When the window has run out, it calls RenewalAddHPCount
 * three times, saves and shows FULL; otherwise it shows the time left as mm:ss with a looping
 * glow. Lives beyond the maximum become 15 extra moves, and most state is read from and written to
 * MapManager's save data.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class UIManager : SingletonMono_Destroyable<UIManager>
{
	#region Variable

	/// <summary>
	/// Supplies the Block and Character instances; OnStart despawns all of them before building a
	/// board.
	/// </summary>
	public SpawnPool _spawnPooll;													// Block Spawn Data
	[HideInInspector]
	public Character curCharacter;													// Current Character
	public RectTransform rectTransform_boardSize;							// Size
	public RectTransform rectTransform_clearPosition;						// clear Position

	public HP hp;
	
	public Image sprite_BestIcon;
	public Text label_BestLevel;
	public Text label_Level;
	public Text label_moveCount;
	public Text label_hpTime;
	public Image sprite_hpTimeGloryEffect;
	public Image sprite_Sound;

	public Sprite onSoundSprite;
	public Sprite offSoundSprite;
	
	// hpTime 
	long hpTime = 900;

	float curTime;
	public float maxTime = 0f;
	/// <summary>
	/// Cell size in board units, recomputed in OnStart; the half values center each block inside
	/// its cell.
	/// </summary>
	public float width_space = 0f;
	public float height_space = 0f;
	public float width_space_half = 0f;
	public float height_space_half = 0f;

	/// <summary>
	/// Half the board size, subtracted so that grid positions are symmetric about zero instead of
	/// starting at it.
	/// </summary>
	float width_half = 0f;
	float height_half = 0f;
	
	#region Setting 
	
	/// <summary>
	/// While true, Escape still works but swipes and move dispatch are ignored; OnStart clears it
	/// only after the board is built.
	/// </summary>
	public bool isStop = false;

	#endregion

	#endregion

	#region Function

	void Start()
	{
		RenewalSoundIcon();
	}

	public void OnStart()
	{
		// With no map loaded it returns before touching labels or the pool, so the previous board
		// stays as it is.
		if (SingletonMono_Destroyable<MapManager>.Instance.curMapData == null)
		{
			Debug.LogError($"MapManager.Instance.curMapData Is Null");
			return;
		}
		
		RenewalMoveCount();
		RenewalHpTime();

		hp.RenewalHP(SingletonMono_Destroyable<MapManager>.Instance.saveData.curHPCount);
		curTime = Time.time;

		label_BestLevel.text = SingletonMono_Destroyable<MapManager>.Instance.saveData.bestRoundCount.ToString();
		
		// Block Spawn
		_spawnPooll.DespawnAll();

		// Width and height must be above zero for these divisions to give finite cell sizes.
		width_space = rectTransform_boardSize.sizeDelta.x / SingletonMono_Destroyable<MapManager>.Instance.curMapData.width;
		height_space = rectTransform_boardSize.sizeDelta.y / SingletonMono_Destroyable<MapManager>.Instance.curMapData.height;
		
		width_space_half = width_space * 0.5f;
		height_space_half = height_space * 0.5f;

		width_half = rectTransform_boardSize.sizeDelta.x * 0.5f;
		height_half = rectTransform_boardSize.sizeDelta.y * 0.5f;
		
		for (int col = 0; col < SingletonMono_Destroyable<MapManager>.Instance.curMapData.width; col++)
		{
			// The map string is column-major, index = col * height + row, so with height 8 cell
			// (2, 3) reads character 19.
			var colIndex = col * SingletonMono_Destroyable<MapManager>.Instance.curMapData.height;
			
			for (int row = 0; row < SingletonMono_Destroyable<MapManager>.Instance.curMapData.height; row++)
			{
				var blockTransform =  _spawnPooll.Spawn("Block", Vector3.zero, Quaternion.identity);

				// A failed spawn skips the cell, so neither a block nor a list entry is added for
				// it.
				if (blockTransform != null)
				{
					// With a 600-wide board and width 6, cells are 100 wide: col 0 sits at 0 -
					// (300 - 50) = -250 and col 5 at 500 - 250 = 250, the centers of the outer
					// cells.
					Util.TransformIdentityLocal(rectTransform_boardSize, blockTransform, 
						Util.GetVector3( 
							(width_space * col) - (width_half - width_space_half),
							(height_space * row) - (height_half - height_space_half)));

					var currentBlockIndex = colIndex + row;

					// A map string shorter than width*height ends only the current column; each
					// later column also starts out of range, so it logs once and ends too.
					if (Util.OutOfRange(currentBlockIndex, SingletonMono_Destroyable<MapManager>.Instance.curMapContext))
					{
						Debug.LogError($"Map is OutOfRange // Index : {currentBlockIndex}");
						break;
					}

					var token = SingletonMono_Destroyable<MapManager>.Instance.curMapContext[currentBlockIndex];
					var block = blockTransform.GetComponent<Block>();
					if (block != null)
					{
						block.OnEnter(SingletonMono_Destroyable<MapManager>.Instance.curMapContext[currentBlockIndex], col, row);
					}
					// Added even if GetComponent found no Block, which keeps the list in
					// column-major cell order.
					SingletonMono_Destroyable<MapManager>.Instance.blockList.Add(block);
					
					// Each 'H' cell spawns a character, so with several of them curCharacter ends
					// up as the last one spawned.
					if (token == 'H')
					{
						var characterTransform = _spawnPooll.Spawn("Character", Vector3.zero, Quaternion.identity);
						// Uses the block's local position, so the character starts centered on its
						// hero cell.
						Util.TransformIdentityLocal(rectTransform_boardSize, characterTransform, blockTransform.transform.localPosition, Quaternion.identity);
						
						curCharacter = characterTransform.GetComponent<Character>();

						if (curCharacter != null)
						{
							curCharacter.OnEnter(block);
						}
					}
				}
			}
		}

		isStop = false;
	}

	#endregion

	#region Callback Function

	private void Update()
	{
		// Escape closes an open popup first and opens the options popup only when none is open.
		if (Input.GetKeyDown(KeyCode.Escape))
		{
			if (SingletonMono_Destroyable<PopupManager>.Instance.IsOpenPopup())
			{
				SingletonMono_Destroyable<PopupManager>.Instance.ClosePopup();
			}
			else
			{
				SingletonMono_Destroyable<PopupManager>.Instance.OpenOptionPopup();
			}
		}

		// Running this each frame keeps the countdown label and the refill check current without a
		// separate timer.
		RenewalHpTime();
	}

	public void RenewalHpTime()
	{
		// A zero tick means no refill countdown is running, so the label keeps its last text.
		if (SingletonMono_Destroyable<MapManager>.Instance.saveData.curTick == 0L)
			return;
		
		// 900 -(현재 틱 - 가장 마지막 틱) 
		var currentTime = SingletonMono_Destroyable<MapManager>.Instance.saveData.curTick + hpTime - System.DateTime.Now.Ticks / 10000000L;

		// curTick is compared in whole seconds (DateTime ticks are 100 ns, 10,000,000 per second):
		// tick 1000 at now 1600 leaves 1000 + 900 - 1600 = 300 seconds; exactly 0 still counts as
		// running and shows 00:00.
		if (currentTime < 0L)
		{
			// 목숨 3개 회복
			for (int i = 0; i < 3; i++)
			{
				// Each call adds one life, or 15 moves once lives are full, so the three calls can
				// mix the two.
				SingletonMono_Destroyable<UIManager>.Instance.RenewalAddHPCount();
			}
						
			// 게임의 목숨이 1남았는데 실패했을 때.. 
			if (SingletonMono_Destroyable<MapManager>.Instance.IsFail())
			{
				// When IsFail reports a failed stage, one of the granted lives is used at once,
				// and curCharacter must exist because its Cor_EndDecreaseHP is passed as the HP
				// callback.
				SingletonMono_Destroyable<MapManager>.Instance.saveData.curHPCount--;
				SingletonMono_Destroyable<UIManager>.Instance.hp.RenewalHP(SingletonMono_Destroyable<MapManager>.Instance.saveData.curHPCount, SingletonMono_Destroyable<UIManager>.Instance.curCharacter.Cor_EndDecreaseHP);
			}
						
			SingletonMono_Destroyable<MapManager>.Instance.RenewalHPTimmer(true);
						
			// Data Json
			SingletonMono_Destroyable<MapManager>.Instance.SaveData();

			// Killing with completion and then forcing alpha to 0 hides the glow instead of
			// leaving it part-way through a fade.
			if (DOTween.IsTweening(sprite_hpTimeGloryEffect))
			{
				DOTween.Kill(sprite_hpTimeGloryEffect, true);

				var hpGloeyColor = sprite_hpTimeGloryEffect.color;
				hpGloeyColor.a = 0;
				sprite_hpTimeGloryEffect.color = hpGloeyColor;
			}
			
			label_hpTime.text = "FULL";
			return;
		}
					
		// Integer division and remainder: 300 seconds gives 5 and 0, shown as 05:00.
		var currentMinutes = currentTime / 60;
		var currentSeconds = currentTime % 60;
		label_hpTime.text = $"{currentMinutes:00}:{currentSeconds:00}";

		// Starts one endless yoyo fade of alpha toward 1 over 0.8 s, tagged with the image so the
		// IsTweening and Kill calls find it; the check stops a new tween from stacking each frame.
		if (!DOTween.IsTweening(sprite_hpTimeGloryEffect))
		{
			DOTween.To(() => sprite_hpTimeGloryEffect.color.a,
					(value) =>
					{
						var color = sprite_hpTimeGloryEffect.color;
						color.a = value;
						sprite_hpTimeGloryEffect.color = color;
					}, 1f, 0.8f)
				.SetLoops(-1, LoopType.Yoyo)
				.SetId(sprite_hpTimeGloryEffect);
		}

		// At full lives the countdown gives way to FULL, and a glow started just above is killed
		// in the same call.
		if (SingletonMono_Destroyable<MapManager>.Instance.saveData.curHPCount >= SingletonMono_Destroyable<MapManager>.Instance.maxHPCount)
		{
			if (DOTween.IsTweening(sprite_hpTimeGloryEffect))
			{
				DOTween.Kill(sprite_hpTimeGloryEffect, true);

				var hpGloeyColor = sprite_hpTimeGloryEffect.color;
				hpGloeyColor.a = 0;
				sprite_hpTimeGloryEffect.color = hpGloeyColor;
			}
			label_hpTime.text = "FULL";
			SingletonMono_Destroyable<MapManager>.Instance.RenewalHPTimmer(false);
		}
	}
	
	/// <summary>
	/// At or above the maximum, lives stay put; maxMoveCount gains 15 and the label counts up, e.g.
	/// max 20 with 12 used animates from 8 to 23 over 0.3 s.
	/// </summary>
	public void RenewalAddHPCount()
	{
		if (SingletonMono_Destroyable<MapManager>.Instance.saveData.curHPCount >= SingletonMono_Destroyable<MapManager>.Instance.maxHPCount)
		{
			label_moveCount.rectTransform.DOKill(true);
			label_moveCount.rectTransform.localScale = Vector3.one * 0.5f;
			label_moveCount.transform.DOScale(Util.GetVector3(1f, 1f, 1f), 0.3f).SetEase(Ease.OutBack);

			var curCount = SingletonMono_Destroyable<MapManager>.Instance.saveData.maxMoveCount;
			SingletonMono_Destroyable<MapManager>.Instance.saveData.maxMoveCount += 15;
			
			DOTween.To(() => curCount
					, value =>
					{
						label_moveCount.text = (value - SingletonMono_Destroyable<MapManager>.Instance.saveData.curMoveCount).ToString();
					}, SingletonMono_Destroyable<MapManager>.Instance.saveData.maxMoveCount, 0.3f);
			
			return;
		}
		
		// Below the maximum, one life is added through PlusMax with maxHPCount as its limit, and
		// the HP display is refreshed.
		SingletonMono_Destroyable<MapManager>.Instance.saveData.curHPCount = Util.Math.PlusMax(SingletonMono_Destroyable<MapManager>.Instance.saveData.curHPCount, 1, SingletonMono_Destroyable<MapManager>.Instance.maxHPCount);
		hp.RenewalHP(SingletonMono_Destroyable<MapManager>.Instance.saveData.curHPCount);
	}
	
	public void RenewalMoveCount()
	{
		// DOKill(true) completes any running label tween first, so the pop restarts from scale 0.5
		// instead of stacking.
		label_moveCount.rectTransform.DOKill(true);
		label_moveCount.rectTransform.localScale = Vector3.one * 0.5f;
		label_moveCount.transform.DOScale(Util.GetVector3(1f, 1f, 1f), 0.3f).SetEase(Ease.OutBack);
		// Shows moves left, not moves used: max 20 with 12 used shows 8.
		label_moveCount.text = (SingletonMono_Destroyable<MapManager>.Instance.saveData.maxMoveCount - SingletonMono_Destroyable<MapManager>.Instance.saveData.curMoveCount).ToString();
	}

	public void OnMoveLimitEffect()
	{
		label_moveCount.rectTransform.DOKill(true);
		label_moveCount.transform.DOShakeScale(0.3f, 0.5f, 100, 0f);
		
		// 사운드 
		SoundManager.Instance.OnPlayOneShot("sound_dont_move");
	}
	
	public void OnMenuClick()
	{
		SingletonMono_Destroyable<PopupManager>.Instance.OpenOptionPopup();
	}

	public void OnSoundClick()
	{
		SoundManager.Instance.OnToggleSound();
		// The icon is refreshed after the toggle so it reads the new mute state.
		RenewalSoundIcon();
	}

	public void OnInitClick()
	{
		// A reset is ignored until passblockList holds more than one entry, and also once the
		// stage is cleared.
		if (SingletonMono_Destroyable<MapManager>.Instance.passblockList.Count <= 1)
			return;

		if (SingletonMono_Destroyable<MapManager>.Instance.IsClear())
			return;
		
		SingletonMono_Destroyable<MapManager>.Instance.OnInitStage();
	}

	void RenewalSoundIcon()
	{
		if (SoundManager.Instance.IsMute())
		{
			sprite_Sound.sprite = offSoundSprite;
		}
		else
		{
			sprite_Sound.sprite = onSoundSprite;
		}
	}

	#endregion

}
