/*
 * Runs the stage flow of a grid puzzle: it draws a random set of map strings for each stage, sets
 * the move budget for each map, tracks the path of visited blocks, plays the clear animation and
 * saves progress as JSON in PlayerPrefs. Start loads the save and rebuilds the map list, then
 * calls OnStartStage, which uses CheckStageData to move to the next map or stage and refill
 * curMapContextList. OnNextStage and OnFailStage re-enter OnStartStage, either after OnClearEffect
 * or directly. saveData is shared state that other managers read through the singleton, and it is
 * written back on each stage start, pause and quit.
 */
using DG.Tweening;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class MapManager : SingletonMono_Destroyable<MapManager>
{
    /// <summary>
    /// Map strings drawn for the current stage, indexed by saveData.curMapIndex. This list is not
    /// part of saveData, so Start redraws it after a load.
    /// </summary>
    public List<string> curMapContextList = new List<string>();
    /// <summary>
    /// Characters of the current map. OnStartStage counts the 'N' and 'H' cells in it to get
    /// clearMoveCount.
    /// </summary>
    public char[] curMapContext;
    GameData_Map _curmapData;
    public GameData_Map curMapData 
    {
        get
        {
            return _curmapData;
        }
    }

    /// <summary>
    /// Every block of the current map. GetDirectionBlock and OnClearEffect search it by grid
    /// coordinates.
    /// </summary>
    public List<Block> blockList = new List<Block>();
    /// <summary>
    /// The visited path, used as a stack of distinct blocks. The map is cleared once its size
    /// reaches clearMoveCount.
    /// </summary>
    public List<Block> passblockList = new List<Block>();

    public GameData_Save saveData = new GameData_Save();

    public int maxHPCount = 3;

    /// <summary>
    /// Number of maps to draw for each stage index. A stage with no entry makes IsStage fail, which
    /// ends the run in CheckStageData. A count at least as large as a stage's map list draws the
    /// whole list.
    /// </summary>
    Dictionary<int, int> nDic = new Dictionary<int, int>();
    private int n;
    /// <summary>
    /// Counts ad-eligible failures for this session only, because it is not stored in saveData.
    /// </summary>
    private int curPlayCount;

    public int maxPlayCount = 2;

    private void Awake()
    {
        nDic.Add(0, 1);
        nDic.Add(1, 3);
        nDic.Add(2, 5);
        nDic.Add(3, 30);

        nDic.Add(4, 9961);
    }

    void Start()
    {
        SoundManager.Instance.LoadSound();

        bool IsLoadData = LoadData();

        SoundManager.Instance.SetMute(saveData.SoundMute);
        
        // curStageIndex points one past the stage whose maps are in the list. A save at index 0
        // skips this block, and CheckStageData then draws stage 0 into the empty list.
        if(saveData.curStageIndex-1 >= 0 && Util.OutOfRange(saveData.curStageIndex - 1, nDic.Count) == false)
        {
            string key = Access.Instance.mapDataManager.datas[saveData.curStageIndex - 1].Name;
            Access.Instance.mapDatas.TryGetValue(key, out _curmapData);

            RenewalRandomMapData(nDic[saveData.curStageIndex - 1]);
        }

        // A loaded save passes true, so the saved move counts are kept instead of recomputed.
        OnStartStage(IsLoadData);
    }

    public void OnFailStage(bool isAds)
    {
        if(isAds)
        {
            curPlayCount++;
            // With maxPlayCount 2, the ad shows on the second, fourth, sixth ad-eligible failure,
            // and so on.
            if(curPlayCount >= maxPlayCount)
            {
                curPlayCount = 0;
                UnityAdsExample_1.ShowAd();
            }

        }

        // Progress goes back to stage 0 with an empty list, so CheckStageData draws stage 0 again.
        // Zeroing both move counts makes the carried-over moves in OnStartStage zero.
        saveData.curStageIndex = 0;
        saveData.curMapIndex = 0; 
        saveData.curMoveCount = 0;
        saveData.maxMoveCount = 0;
        curMapContextList.Clear();

        saveData.curHPCount = maxHPCount;

        OnStartStage();
    }

    public void OnNextStage()
    {
        // Stepping past the last drawn map is what makes CheckStageData advance to the next stage.
        saveData.curMapIndex++;

        StartCoroutine(OnClearEffect(OnStartStage));
    }

    /// <summary>
    /// Returns false only when the drawn maps are used up and no next stage exists. Otherwise it
    /// reloads the list for the next stage if needed and increments curStageIndex afterward, which
    /// keeps it one past the loaded stage.
    /// </summary>
    public bool CheckStageData()
    {
        if(IsMap() == false)
        {
            if(IsStage() == false)
            {
                SingletonMono_Destroyable<PopupManager>.Instance.OpenSuccessPopup();
                return false;
            }
            else
            {
                saveData.curMapIndex = 0;
                curMapContextList.Clear();

                RenewalRandomMapData(nDic[saveData.curStageIndex]);
            }

            saveData.curStageIndex++;
        }

        return true;
    }

    /// <summary>
    /// Besides checking the stage, this sets _curmapData, which RenewalRandomMapData reads next.
    /// </summary>
    public bool IsStage()
    {
        if (Util.OutOfRange(saveData.curStageIndex, Access.Instance.mapDataManager.datas) == true)
            return false;

        string key = Access.Instance.mapDataManager.datas[saveData.curStageIndex].Name;

        if (Access.Instance.mapDatas.TryGetValue(key, out _curmapData) == false)
            return false;

        int n = 0;
        if (nDic.TryGetValue(saveData.curStageIndex, out n) == false)
            return false;

        return true;
    }

    public bool IsMap()
    {
        if (Util.OutOfRange(saveData.curMapIndex, curMapContextList) == true)
            return false;

        return true;
    }

    /// <summary>
    /// Draws n distinct maps without putting any back, or every map when there are fewer, appending
    /// to whatever is already in the list.
    /// </summary>
    public void RenewalRandomMapData(int n)
    {
        List<string> _mapList = new List<string>(_curmapData.mapList);
        // The seed is the current second (0–59), so draws made at the same second of any minute
        // give the same order.
        var random = new System.Random(DateTime.Now.Second);
        int cnt = _curmapData.mapList.Count;
        // For example, with cnt 10 and n 3 the loop runs while more than 7 maps remain, so it
        // draws 3. When n is 9961 the bound is negative, so it draws all 10.
        while (_mapList.Count > 0 && _mapList.Count > cnt - n)
        {
            var idx = random.Next(0, _mapList.Count);
            curMapContextList.Add(_mapList[idx]);
            _mapList.RemoveAt(idx);
        }
    }

    /// <summary>
    /// isStart is true only for a loaded save on launch. Every other entry recomputes the move
    /// budget and counts a new round.
    /// </summary>
    void OnStartStage(bool isStart = false)
    {
        blockList.Clear();
        passblockList.Clear();

        // Returns early only after the success popup, when every stage is finished.
        if (CheckStageData() == false)
            return;

        saveData.clearMoveCount = 0;
        curMapContext = curMapContextList[saveData.curMapIndex].ToCharArray();
        for (int i = 0; i < curMapContext.Length; i++)
        {
            if (curMapContext[i] == 'N' || curMapContext[i] == 'H')
                saveData.clearMoveCount++;
        }
            
        if(isStart == false)
        {
            // The moves left over from the previous map carry forward. With clearMoveCount 6,
            // maxMoveCount 8 and curMoveCount 6, dd is 2 and the new maxMoveCount is 6 - 1 + 2 =
            // 7.
            int dd = saveData.maxMoveCount - saveData.curMoveCount;
            saveData.maxMoveCount = saveData.clearMoveCount - 1  + dd;

            saveData.curMoveCount = 0;

            // 갱신
            saveData.bestRoundCount++;
            GameCenterController.Post_BestRound(saveData.bestRoundCount);
        }

        // The check uses ==, so the popup is offered only on the round that reaches exactly 15.
        if (saveData.bestRoundCount == 15 && SingletonMono_Destroyable<MapManager>.Instance.saveData.isReview == false)
        {
            SingletonMono_Destroyable<PopupManager>.Instance.OpenReviewPopup();
        }

        SaveData();
        SingletonMono_Destroyable<UICharacterController>.Instance.inputQueue.Clear();
        SingletonMono_Destroyable<UIManager>.Instance.OnStart();
    }

    /// <summary>
    /// Replays the current map in place. It skips CheckStageData and leaves the move counts
    /// unchanged. KillAll(true) completes the running tweens before the UI is rebuilt.
    /// </summary>
    public void OnInitStage()
    {
        blockList.Clear();
        passblockList.Clear();

        curMapContext = curMapContextList[saveData.curMapIndex].ToCharArray();

        DOTween.KillAll(true);
        SingletonMono_Destroyable<UICharacterController>.Instance.inputQueue.Clear();
        SingletonMono_Destroyable<UIManager>.Instance.OnStart();
    }

    public bool IsGameEnd()
    {
        return IsFail() == true || IsClear() == true;
    }

    public bool IsClear()
    {
        return passblockList.Count >= saveData.clearMoveCount;
    }

    public bool IsFail()
    {
        return saveData.curMoveCount >= saveData.maxMoveCount;
    }

    /// <summary>
    /// Right and Up add 1 to x and y. The method returns null when no block sits at the target cell
    /// or when that block is an Object.
    /// </summary>
    public Block GetDirectionBlock(Block block, eBlockDirection direction)
    {
        int posX = block.blockData.x;
        int posY = block.blockData.y;

        switch (direction)
        {
            case eBlockDirection.Right:
                posX += 1;
                break;
            case eBlockDirection.Left:
                posX -= 1;
                break;
            case eBlockDirection.Up:
                posY += 1;
                break;
            case eBlockDirection.Down:
                posY -= 1;
                break;
        }

        var subblock = blockList.Find((b) => b.blockData.x == posX && b.blockData.y == posY);
        if (subblock == null)
            return null;

        if (subblock.blockData.blockType == eBlockType.Object)
            return null;

        return subblock;
    }

    public void PushPassBlock(Block block)
    {
        // Ignoring duplicates keeps the path distinct, so its Count can be compared with
        // clearMoveCount.
        if (passblockList.Contains(block) == true)
            return;

        passblockList.Add(block);
    }

    public void PopPassBlock()
    {
        if (Util.IsNullOrEmpty(passblockList) == true)
            return;

        passblockList.RemoveAt(passblockList.Count-1);
    }

    public Block PeekPassBlock()
    {
        if (Util.IsNullOrEmpty(passblockList) == true)
            return null;

        return passblockList[passblockList.Count - 1];
    }

    /// <summary>
    /// Returns the block before the top of the path, or the top itself when only one is present.
    /// The path must hold at least one block.
    /// </summary>
    public Block PrevPassBlock()
    {
        if(passblockList.Count <= 1)
        {
            return passblockList[passblockList.Count - 1];
        }

        return passblockList[passblockList.Count - 2];
    }

    public bool ContainsBlock(Block block)
    {
        return passblockList.Contains(block);
    }

    public int GetPushBlockCount()
    {
        return passblockList.Count;
    }

    /// <summary>
    /// Each non-Object block and the character are replaced by pooled copies that fly to the clear
    /// position. The star icon and particle play next, and endFunc(false) runs 1.8 seconds after
    /// the start.
    /// </summary>
    public IEnumerator OnClearEffect(Method.FunctionBool endFunc)
    {
        Character characterBlock = SingletonMono_Destroyable<UIManager>.Instance.curCharacter;
        foreach (var block in blockList)
        {
            if (block.blockData.blockType == eBlockType.Object)
                continue;

            Transform inst = SingletonMono_Destroyable<UIManager>.Instance._spawnPooll.Spawn(block.transform);
            Block instBlock = inst.GetComponent<Block>();
            instBlock.image.rectTransform.sizeDelta = block.image.rectTransform.sizeDelta;
            instBlock.image.color = block.image.color;
            instBlock.image.rectTransform.position = block.image.rectTransform.position;
            instBlock.image.rectTransform.localScale = Vector3.one;

            FlockEffect(instBlock.image.rectTransform);
            // The 0.3 second despawn delay matches the length of the FlockEffect tweens.
            SingletonMono_Destroyable<UIManager>.Instance._spawnPooll.Despawn(inst, 0.3f);
        }

        Transform characterInst = SingletonMono_Destroyable<UIManager>.Instance._spawnPooll.Spawn(characterBlock.transform);
        Character characterInstBlock = characterInst.GetComponent<Character>();
        characterInstBlock.rectTransform.sizeDelta = characterBlock.rectTransform.sizeDelta;
        characterInstBlock.GetComponent<Image>().color = new Color32(31, 213, 149, 255);
        characterInstBlock.rectTransform.position = characterBlock.rectTransform.position;
        characterInstBlock.rectTransform.localScale = Vector3.one;

        FlockEffect(characterInstBlock.rectTransform);
        // Placed last among its siblings so the character copy draws above the block copies.
        characterInstBlock.transform.SetAsLastSibling();

        SingletonMono_Destroyable<UIManager>.Instance._spawnPooll.Despawn(characterInst, 0.3f);
        yield return new WaitForSeconds(0.3f);

        SoundManager.Instance.OnPlayOneShot("sound_congratulation");

        Transform icon = SingletonMono_Destroyable<UIManager>.Instance._spawnPooll.Spawn("score_star", Vector3.zero, Quaternion.identity);
        if(icon != null)
        {
            Util.TransformIdentityLocal(SingletonMono_Destroyable<UIManager>.Instance.rectTransform_clearPosition, icon, Vector3.back, Quaternion.identity, Vector3.zero);
            Transform particle = SingletonMono_Destroyable<UIManager>.Instance._spawnPooll.Spawn("Endpopup_StarEffect", Vector3.back, Quaternion.Euler(90,180,0));
            particle.position = SingletonMono_Destroyable<UIManager>.Instance.rectTransform_clearPosition.position + Util.GetVector3(0, 1, -1);
            particle.SetAsLastSibling();

            icon.DOScale(Vector3.one * 100f, 0.3f);
            // The icon waits 1 second, moves for 0.3 seconds, then moves to the best icon for 0.2
            // seconds. It finishes 1.5 seconds after spawning, which matches the wait below.
            icon.DOMove(SingletonMono_Destroyable<UIManager>.Instance.rectTransform_clearPosition.position + Util.GetVector3(0, 1, -1), 0.3f).SetDelay(1f).OnComplete(() =>
            {
                icon.DOMove(SingletonMono_Destroyable<UIManager>.Instance.sprite_BestIcon.transform.position, 0.2f).OnComplete(()=> 
                {
                });
            });
        }

        yield return new WaitForSeconds(1.5f);

        if (endFunc != null)
            endFunc(false);
    }

    /// <summary>
    /// Over 0.3 seconds the copy shrinks to 50x50, eases to the clear position and spins one full
    /// turn.
    /// </summary>
    public void FlockEffect(RectTransform rectTrans)
    {
        DOTween.To(() => rectTrans.sizeDelta, value => rectTrans.sizeDelta = value, Util.GetVector2(50, 50), 0.3f);
        rectTrans.DOMove(SingletonMono_Destroyable<UIManager>.Instance.rectTransform_clearPosition.position, 0.3f).SetEase(Ease.OutCubic);
        rectTrans.DORotate(Vector3.forward * 360, 0.3f, RotateMode.FastBeyond360);
    }

    /// <summary>
    /// curTick holds the start of the HP regeneration timer in whole seconds of the local clock,
    /// and 0 means no timer is running. isForce restarts the timer. Otherwise the timer starts only
    /// if it is not already running, and it is cleared at full HP.
    /// </summary>
    public void RenewalHPTimmer(bool isForce = false)
    {
        if(SingletonMono_Destroyable<MapManager>.Instance.saveData.curHPCount < SingletonMono_Destroyable<MapManager>.Instance.maxHPCount)
        {
            if (isForce == true)
            {
                long curTick = DateTime.Now.Ticks / TimeSpan.TicksPerSecond;
                SingletonMono_Destroyable<MapManager>.Instance.saveData.curTick = curTick;
            }
            else if(SingletonMono_Destroyable<MapManager>.Instance.saveData.curTick == 0)
            {
                long curTick = DateTime.Now.Ticks / TimeSpan.TicksPerSecond;
                SingletonMono_Destroyable<MapManager>.Instance.saveData.curTick = curTick;
            }
        }
        else
        {
            SingletonMono_Destroyable<MapManager>.Instance.saveData.curTick = 0;
        }
    }

    /// <summary>
    /// Replaces saveData with the stored JSON and returns whether a save existed, so Start can tell
    /// a resume from a first launch.
    /// </summary>
    bool LoadData()
    {
        if(PlayerPrefs.HasKey("save_data_key"))
        {
            string saveDataJson = PlayerPrefs.GetString("save_data_key");
            saveData = JsonHelper.Deserialize<GameData_Save>(saveDataJson);
            return true;
        }

        return false;
    }


    public void SaveData()
    {
        string saveDataJson = JsonHelper.Serialize(saveData, true);
        PlayerPrefs.SetString("save_data_key", saveDataJson);
    }

    public void OnApplicationQuit()
    {
        SaveData();
    }

    /// <summary>
    /// Saving on pause as well as on quit covers an app that is suspended and never receives the
    /// quit callback.
    /// </summary>
    void OnApplicationPause(bool pauseStatus)
    {
        if(pauseStatus == true)
            SaveData();
    }
}
