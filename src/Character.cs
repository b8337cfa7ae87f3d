using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class Character : MonoBehaviour
{
    public RectTransform rectTransform;
    #region private
    private Block curBlock;//현재 옮겨진 블록의 위치
    private Block prevBlock;//이전 블록의 위치
    #endregion

    /// <summary>
    /// Places the piece on its starting tile, which becomes the first entry of the passed-tile
    /// trail and has no step to undo.
    /// </summary>
    public void OnEnter(Block curBlock)
    {
        this.curBlock = curBlock;//현재 블록 위치
        this.curBlock.prevBlock = null;
        prevBlock = null;
        SingletonMono_Destroyable<MapManager>.Instance.PushPassBlock(curBlock);//밟은 블록 리스트에 저장
        curBlock.OnRenewalBlock(eBlockDirection.Right, false);//나무 블록 활성화
        // The skin is 2 units smaller than one grid cell on each axis, so a 100 x 80 spacing gives
        // a 98 x 78 skin.
        rectTransform.sizeDelta = Util.GetVector2(SingletonMono_Destroyable<UIManager>.Instance.width_space - 2f, SingletonMono_Destroyable<UIManager>.Instance.height_space - 2f);//스킨의 크기를 설정한 다름 사이즈에 맞게 조정(미적임유)
        rectTransform.localScale = Vector3.one * 0.5f;//스킨의 크기를 0.5에서 시작하여
        // OnComplete sets the scale to exactly one so the skin keeps its full size however the
        // OutBack overshoot settles.
        rectTransform.DOScale(Vector3.one, 0.2f).SetEase(Ease.OutBack).OnComplete(() => { rectTransform.localScale = Vector3.one; });//0.2초에 걸려 원래크기로 돌아오도록 한다.
    }

    public bool isMove;//움직일수 있는 상태 체크
    public void Update()
    {
        // While a step's tween runs, keys wait like swipes do.
        if (SingletonMono_Destroyable<UIManager>.Instance.isStop || isMove)
            return;

        // Each key checks the limit before moving, so once curMoveCount reaches maxMoveCount every
        // direction is refused, including a step back onto the previous tile.
        if (Input.GetKeyDown(KeyCode.RightArrow))//방향키 오른쪽을 눌렀을때
        {
            if (SingletonMono_Destroyable<MapManager>.Instance.saveData.curMoveCount >= SingletonMono_Destroyable<MapManager>.Instance.saveData.maxMoveCount)
            {
                SingletonMono_Destroyable<UIManager>.Instance.OnMoveLimitEffect();
                // Returning here also skips any other arrow key pressed in the same frame.
                return;
            }
            OnMove(eBlockDirection.Right);
        }
        if (Input.GetKeyDown(KeyCode.LeftArrow))//방향키 왼쪽을 눌렀을때
        {
            if (SingletonMono_Destroyable<MapManager>.Instance.saveData.curMoveCount >= SingletonMono_Destroyable<MapManager>.Instance.saveData.maxMoveCount)
            {
                SingletonMono_Destroyable<UIManager>.Instance.OnMoveLimitEffect();
                return;
            }
            OnMove(eBlockDirection.Left);
        }
        if (Input.GetKeyDown(KeyCode.UpArrow))//방향키 위를 눌렀을때
        {
            if (SingletonMono_Destroyable<MapManager>.Instance.saveData.curMoveCount >= SingletonMono_Destroyable<MapManager>.Instance.saveData.maxMoveCount)
            {
                SingletonMono_Destroyable<UIManager>.Instance.OnMoveLimitEffect();
                return;
            }
            OnMove(eBlockDirection.Up);
        }
        if (Input.GetKeyDown(KeyCode.DownArrow))//방향키 아래를 눌렀을때
        {
            if (SingletonMono_Destroyable<MapManager>.Instance.saveData.curMoveCount >= SingletonMono_Destroyable<MapManager>.Instance.saveData.maxMoveCount)
            {
                SingletonMono_Destroyable<UIManager>.Instance.OnMoveLimitEffect();
                return;
            }
            OnMove(eBlockDirection.Down);
        }
    }
    public void OnMove(eBlockDirection direction)//스킨 움직임
    {
        // The last sibling is drawn on top, so the skin is not hidden behind the tiles.
        transform.SetAsLastSibling();//제일 우선순위로 처리
        isMove = true;//잠금

        Block tBlock = SingletonMono_Destroyable<MapManager>.Instance.GetDirectionBlock(curBlock, direction);//이동할 블록 설정
        // A tile already in the trail can only be entered if it is the one just left, which undoes
        // that step. Any other revisit is refused, and the clear and fail checks are skipped.
        if (SingletonMono_Destroyable<MapManager>.Instance.ContainsBlock(tBlock) && tBlock!=prevBlock)//이동할 블럭의 대한 목록이 존재할때
        {
            isMove = false;//잠금 해제
            return;
        }

        if (tBlock != null)//이동할 블록이 존재할때
        {
            // Stepping back does not change curMoveCount and plays no move sound.
            if (SingletonMono_Destroyable<MapManager>.Instance.ContainsBlock(tBlock))//밟은 블록 목록에 존재할때
            {               
                SingletonMono_Destroyable<MapManager>.Instance.PopPassBlock();//밟은 블록에서 이동할 블록을 제거
                curBlock.OnRenewalBlock(direction, true);//뒤집기 역방향 처리

                curBlock = tBlock;//새로운 블록 지정
                curBlock.OnRenewalBlock(direction, false);//블록 뒤집기 활성화

                // Read after the pop and before the push, so prevBlock points at the tile before
                // the new one and a further step back stays possible.
                prevBlock = SingletonMono_Destroyable<MapManager>.Instance.PrevPassBlock();//이전 방향을 체크하여 되묻는 행동 불가능하게 한다.
                SingletonMono_Destroyable<MapManager>.Instance.PushPassBlock(curBlock);//밟은 블록에 추가


                transform.DOMove(tBlock.transform.position, 0.2f).SetEase(Ease.OutQuart).OnComplete(() =>
                {
                    isMove = false;//잠금 해제
                });//스킨 이동
            }
            else//밟은 블록 목록에 존재 하지 않을때
            {
                // Remembering the tile just left lets the next move return to it as an undo.
                prevBlock = curBlock;//이전 블록 위치 지정

                curBlock = tBlock;//새로운 블록 지정
                SingletonMono_Destroyable<MapManager>.Instance.PushPassBlock(curBlock);//밟은 블록에 추가
                curBlock.OnRenewalBlock(direction, true);//블록 뒤집기 활성화

                transform.DOMove(tBlock.transform.position, 0.2f).SetEase(Ease.OutQuart).OnComplete(() =>
                {
                    isMove = false;//잠금 해제
                });//스킨 이동

                SingletonMono_Destroyable<MapManager>.Instance.saveData.curMoveCount++;//이동 횟수 갱신
                SoundManager.Instance.OnPlayOneShot("sound_move");//률 사운드 재생
                SingletonMono_Destroyable<UIManager>.Instance.RenewalMoveCount();//이동 횟수 갱신
            }
        }
        else
        {
            isMove = false;//잠금 해제
        }

        // This check also runs when no tile lies in that direction.
        if(SingletonMono_Destroyable<MapManager>.Instance.IsClear())//스테이지 클리어 상황시
        {
            SingletonMono_Destroyable<UIManager>.Instance.isStop = true;//화면 잠금
            // OnNextStage is called by its name, so renaming that method stops the stage change
            // without any error.
            SingletonMono_Destroyable<MapManager>.Instance.Invoke("OnNextStage", 0.5f); //다음 스테이지
        }
        else if(SingletonMono_Destroyable<MapManager>.Instance.IsFail())//스테이지 실패 상황시
        {
            SingletonMono_Destroyable<MapManager>.Instance.saveData.curHPCount--;//실패시 hp 감소
            SingletonMono_Destroyable<UIManager>.Instance.hp.RenewalHP(SingletonMono_Destroyable<MapManager>.Instance.saveData.curHPCount, Cor_EndDecreaseHP);
            SingletonMono_Destroyable<MapManager>.Instance.RenewalHPTimmer(false);   
        }
    }

    /// <summary>
    /// Runs as the callback after the HP display update. If HP is 1, the first failure leaves 0 and
    /// gives moves back, and the next failure reaches -1, which is clamped to 0 and opens the
    /// continue popup.
    /// </summary>
    public IEnumerator Cor_EndDecreaseHP()//체력 처리 관리
    {
        yield return null;
        if(SingletonMono_Destroyable<MapManager>.Instance.saveData.curHPCount<0)//모든 체력 감소시
        {
            SingletonMono_Destroyable<MapManager>.Instance.saveData.curHPCount = 0;
            SingletonMono_Destroyable<PopupManager>.Instance.OpenContinuePopup();//팝업 연장 알림창 출력
        }
        else//체력이 남아 있을시
        {
            SoundManager.Instance.OnPlayOneShot("sound_block_decrease");//체력 감소 사운드 재생
            // Because the limit is curMoveCount >= maxMoveCount, this gives back 15 moves. A count
            // of 30 of 30 drops to 15.
            SingletonMono_Destroyable<MapManager>.Instance.saveData.curMoveCount -= 15;//실패시 이동횟수 감소
            SingletonMono_Destroyable<UIManager>.Instance.RenewalMoveCount();//이동횟수 갱신
            SingletonMono_Destroyable<UIManager>.Instance.hp.RenewalHP(SingletonMono_Destroyable<MapManager>.Instance.saveData.curHPCount,null);//체력 갱신
        }
    }
}
