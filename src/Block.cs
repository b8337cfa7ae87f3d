/*
 * Draws one grid cell. OnEnter fills BlockData from a map token and coordinates, sizes the image
 * to UIManager's cell spacing minus 2 units, and pops it in from half scale. OnRenewalBlock
 * restyles the cell depending on whether MapManager's passblockList contains it: passed cells turn
 * a lighter red as pushes grow and can flip, other cells return to their data color and unit
 * scale.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
public class Block : MonoBehaviour
{
    public Image image;

    public BlockData blockData = new BlockData();

    bool isStep = false;

    [HideInInspector]
    public Block prevBlock;

    Tween prevTween;

    public void OnEnter( char token, int x, int y )
    {
        if(blockData == null)
        {
            blockData = new BlockData();
        }

        if(token == 'H')
        {
            // An 'H' token is stored as 'N', so it gets the 'N' data and color.
            token = 'N';
        }

        blockData.Init( token, x, y );

        image.color = blockData.GetBlockColor();
        image.rectTransform.sizeDelta = Util.GetVector2( SingletonMono_Destroyable<UIManager>.Instance.width_space - 2f,
            SingletonMono_Destroyable<UIManager>.Instance.height_space - 2f );

        image.rectTransform.localScale = Vector3.one * 0.5f;
        // OutBack overshoots past 1, so OnComplete sets the scale to exactly 1.
        image.rectTransform.DOScale( Vector3.one, 0.2f ).SetEase( Ease.OutBack ).OnComplete( () => { image.rectTransform.localScale = Vector3.one; } );
    }

    public void OnRenewalBlock( eBlockDirection direction, bool isChange )
    {
        // Kill(true) completes the running tweens at once, so new tweens start from final values
        // and don't fight the old ones.
        if(prevTween != null) prevTween.Kill( true );
        image.rectTransform.DOKill( true );
        if(SingletonMono_Destroyable<MapManager>.Instance.passblockList.Contains( this ))
        {
            // This is float division, so a clearMoveCount of zero gives infinity or NaN instead of
            // throwing.
            float percent = ( (float)SingletonMono_Destroyable<MapManager>.Instance.GetPushBlockCount() / (float)SingletonMono_Destroyable<MapManager>.Instance.saveData.clearMoveCount );
            Color changeColor = Util.GetColor32( 245, 74, 84 , 255 );
            percent *= 0.709f;
            // Example: 3 pushes of 10 give 0.3 × 0.709 ≈ 0.213, added to each channel of
            // (245,74,84)/255 ≈ (0.96,0.29,0.33), which gives about (1.17,0.50,0.54). The color
            // moves toward white as more pushes are made.
            changeColor.r += percent;
            changeColor.g += percent;
            changeColor.b += percent;
            prevTween = DOTween.To( () => image.color, value => image.color = value, changeColor, 0.2f );
            if(isChange)
            {
                // The flip target comes from the scale before this tween, so each change mirrors
                // the cell again along the move axis.
                image.rectTransform.DOScale( GetRotateDirection( direction ), 0.3f ).SetEase( Ease.OutQuint ).OnComplete( () =>
                {
                } );
            }
        }
        else
        {
            prevTween = DOTween.To( () => image.color, value => image.color = value, blockData.GetBlockColor(), 0.2f );
            image.rectTransform.DOScale( Util.GetVector3( 1f, 1f, 1f ), 0.3f ).SetEase( Ease.OutQuint ).OnComplete( () =>
            {
            } );
        }
    }

    /// <summary>
    /// Negates the current x scale for horizontal moves and the y scale for vertical ones. For
    /// example, x 1 becomes -1, and the next call turns it back to 1. Any other direction returns
    /// zero, which would shrink the cell to nothing.
    /// </summary>
    public Vector3 GetRotateDirection( eBlockDirection direction )
    {
        switch(direction)
        {
            case eBlockDirection.Left:
            case eBlockDirection.Right:
                return Util.GetVector3( -image.rectTransform.localScale.x, 1, 1 );
            case eBlockDirection.Up:
            case eBlockDirection.Down:
                return Util.GetVector3( 1, -image.rectTransform.localScale.y, 1 );
        }
        return Vector3.zero;
    }
}
