/*
 * Renders one grid cell's element and plays its opening and dialog behaviour. SetIData installs
 * the element data and either shows the first frame or starts a looping coroutine. Old-format data
 * has no new paths and resolves resource_ plus an id through readSrcUnit at OldScale; new-format
 * data loads Resources paths at scale 1. OPenDoor and OpenFakeWall play the frames once, then run
 * the caller's callback followed by the element's call actions through IGameManager. Changes meant
 * to persist go back through IGameManager.SaveToMap.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Rendering;
using DG.Tweening;

public class UUnit : MonoBehaviour
{
    public SpriteRenderer spriteRenderer;
    public SortingGroup sortingGroup;
    public float FadeInTime;
    public float FadeOutTime;
    public int row;
    public int col;
    public IData iData;
    /// <summary>
    /// The sprite SetLowWall swaps in. SetHighWall checks for it to decide whether to restore the
    /// wall.
    /// </summary>
    public Sprite LoweWall;
    /// <summary>
    /// Frame index shared by both render coroutines. CorUpdateRender holds only the looping
    /// coroutine started by SetIData.
    /// </summary>
    private int RenderIndex;
    private Coroutine CorUpdateRender;
    public float OldScale = 2.0625f;

    void Start()
    {
    }

    /// <summary>
    /// Units sort at row * 10, five below a hero on the same row.
    /// </summary>
    public void SetRowCol(int _Row, int _Col)
    {
        this.row = _Row;
        this.col = _Col;
        sortingGroup.sortingOrder = row * 10;
    }

    /// <summary>
    /// Records the unit in the map before destroying it, unless SaveToMap is false.
    /// </summary>
    public void DestroyUUnit(bool SaveToMap = true)
    {
        if (SaveToMap)
            IGameManager.DefaultCenter.SaveToMap(this);
        Destroy(gameObject);
    }

    /// <summary>
    /// Scale follows the format, OldScale for old and 1 for new, and flipx negates x, e.g.
    /// (-2.0625, 2.0625, 1) for a flipped old sprite. The sprite itself is not redrawn.
    /// </summary>
    public void SetSrcElementData(ElementData elementData)
    {
        iData.elementData = elementData;
        if (iData.elementData != null)
        {
            float size = iData.ListNewPath.Count == 0 ? OldScale : 1;
            if (iData.elementData.flipx)
            {
                Vector3 scale = new Vector3(size, size, 1);
                scale.x *= -1;
                spriteRenderer.transform.localScale = scale;
            }
            else
            {
                spriteRenderer.transform.localScale = new Vector3(size, size, 1);
            }
        }
    }

    /// <summary>
    /// Marks the cell empty and stops the loop started by SetIData. The current sprite stays until
    /// SetEmptySprite clears it.
    /// </summary>
    public void SetElementEmpty()
    {
        iData.elementData.element = string.Empty;
        iData.elementType = ElementType.None;
        if (CorUpdateRender != null)
            StopCoroutine(CorUpdateRender);
    }

    public void SetEmptySprite()
    {
        spriteRenderer.sprite = null;
        Debug.Log("SetEmptySprite    ");
    }

    /// <summary>
    /// DefaultPlayAnimation 0 means a static first frame. Any other value starts an endless loop,
    /// and its handle is kept so SetElementEmpty can stop it.
    /// </summary>
    public void SetIData(IData data)
    {
        iData = data;
        if (iData.DefaultPlayAnimation == 0)
        {
            SetSprite(0);
        }
        else if (iData.ListNewPath.Count == 0)
        {
            spriteRenderer.transform.localScale = new Vector3(OldScale, OldScale, 1);
            CorUpdateRender = StartCoroutine(UpdateOldRender(iData.ListOldPath, true, null));
        }
        else
        {
            CorUpdateRender = StartCoroutine(UpdateNewRender(iData.ListNewPath, true, null));
        }
    }

    /// <summary>
    /// Only the first id is drawn, at OldScale.
    /// </summary>
    public void SetUnit(SUnitData unitData)
    {
        int id = unitData.ids[0];
        string imagePath = "resource_" + id;
        Sprite _sprite = GlobalManager.DefaultCenter.readSrcUnit.GetSprite(imagePath);
        if (_sprite != null)
            spriteRenderer.sprite = _sprite;
        spriteRenderer.transform.localScale = new Vector3(OldScale, OldScale, 1);
    }

    /// <summary>
    /// Also resets the local position, undoing the bottom alignment set by UpdateNewRender.
    /// </summary>
    public void SetLowWall()
    {
        spriteRenderer.sprite = LoweWall;
        spriteRenderer.transform.localPosition = Vector3.zero;
    }

    /// <summary>
    /// Acts only while the low-wall sprite is showing, restoring the first new-format frame. It
    /// reads ListNewPath[0], so it relies on new-format data.
    /// </summary>
    public void SetHighWall()
    {
        if (spriteRenderer.sprite == LoweWall)
        {
            string imagePath = iData.ListNewPath[0];
            spriteRenderer.sprite = Resources.Load<Sprite>(imagePath);
            spriteRenderer.transform.localPosition = Vector3.zero;
        }
    }

    void SetSprite(int index)
    {
        if (iData.ListNewPath.Count == 0)
        {
            string imagePath = "resource_" + iData.ListOldPath[index];
            Sprite _sprite = GlobalManager.DefaultCenter.readSrcUnit.GetSprite(imagePath);
            if (_sprite != null)
                spriteRenderer.sprite = _sprite;
            else
                spriteRenderer.sprite = null;
            spriteRenderer.transform.localScale = new Vector3(OldScale, OldScale, 1);
        }
        else
        {
            string imagePath = iData.ListNewPath[index];
            spriteRenderer.sprite = Resources.Load<Sprite>(imagePath);
        }

        // Flip data mirrors the scale set above, OldScale for old-resource sprites.
        if (iData.elementData != null)
        {
            float size = iData.ListNewPath.Count == 0 ? OldScale : 1;
            if (iData.elementData.flipx)
            {
                Vector3 scale = new Vector3(size, size, 1);
                scale.x *= -1;
                spriteRenderer.transform.localScale = scale;
            }
            else
            {
                spriteRenderer.transform.localScale = new Vector3(size, size, 1);
            }
        }
    }

    /// <summary>
    /// Each frame is held for PlayFrame seconds, or RoleAnimationRate when PlayFrame is about zero.
    /// A single frame is shown once and the routine ends even when loop is set. Without loop,
    /// frames 0 to Count - 1 play once and the callback runs after the last frame's wait. With
    /// loop, the index wraps by modulo and the callback is never reached.
    /// </summary>
    IEnumerator UpdateNewRender(List<string> ListAnimation, bool loop = true, CallBackFunction callBackFunction = null)
    {
        RenderIndex = 0;
        float interval = iData.PlayFrame;
        if (Mathf.Abs(interval) < 0.001f)
            interval = GlobalManager.DefaultCenter.RoleAnimationRate;

        float size = GlobalManager.DefaultCenter.GridSize;
        string firstPath = iData.ListNewPath[0];
        spriteRenderer.sprite = Resources.Load<Sprite>(firstPath);

        float height = spriteRenderer.bounds.size.y;
        // Bottom-aligns the sprite with the cell. With GridSize 1 and a sprite 1.5 tall, offsetY
        // is -0.5 + 0.75 = 0.25, which puts its lower edge at -0.5.
        float offsetY = -size * 0.5f + height * 0.5f;
        spriteRenderer.transform.localPosition = new Vector3(0, offsetY, 0);

        while (true)
        {
            string imagePath = iData.ListNewPath[RenderIndex];
            spriteRenderer.sprite = Resources.Load<Sprite>(imagePath);
            yield return new WaitForSeconds(interval);
            if (ListAnimation.Count == 1)
                break;
            RenderIndex++;
            if (!loop && RenderIndex == ListAnimation.Count)
                break;
            RenderIndex = RenderIndex % ListAnimation.Count;
        }

        if (callBackFunction != null)
            callBackFunction();
    }

    /// <summary>
    /// Follows the same timing and loop rules as UpdateNewRender. Frames are ids looked up as
    /// resource_ plus the id, a missing sprite is assigned as null, and no vertical offset is
    /// applied.
    /// </summary>
    IEnumerator UpdateOldRender(List<string> ListAnimation, bool loop = true, CallBackFunction callBackFunction = null)
    {
        float interval = iData.PlayFrame;
        if (Mathf.Abs(interval) < 0.001f)
            interval = GlobalManager.DefaultCenter.RoleAnimationRate;

        RenderIndex = 0;
        while (true)
        {
            string imagePath = "resource_" + ListAnimation[RenderIndex];
            Sprite _sprite = GlobalManager.DefaultCenter.readSrcUnit.GetSprite(imagePath);
            spriteRenderer.sprite = _sprite;
            yield return new WaitForSeconds(interval);
            if (ListAnimation.Count == 1)
                break;
            RenderIndex++;
            if (!loop && RenderIndex == ListAnimation.Count)
                break;
            RenderIndex = RenderIndex % ListAnimation.Count;
        }

        if (callBackFunction != null)
            callBackFunction();
    }

    /// <summary>
    /// Scales uniformly to 0.8 and back to 1, two seconds each way, repeating forever (-1 loops).
    /// The uniform value replaces any OldScale or flip set earlier.
    /// </summary>
    public void GoodsDrift()
    {
        var drift_seq = DOTween.Sequence();
        drift_seq.Append(spriteRenderer.transform.DOScale(0.8f, 2f));
        drift_seq.Append(spriteRenderer.transform.DOScale(1f, 2f));
        drift_seq.SetLoops(-1);
    }

    public void FadeIn()
    {
        // Alpha starts at 0 so the tween to white fades the sprite in.
        spriteRenderer.color = new Color(1, 1, 1, 0);
        var fade_seq = DOTween.Sequence();
        fade_seq.Append(spriteRenderer.DOColor(Color.white, FadeInTime));
    }

    public void FadeOut(CallBackFunction callBackFunction)
    {
        var fade_seq = DOTween.Sequence();
        fade_seq.Append(spriteRenderer.DOColor(new Color(1, 1, 1, 0), FadeOutTime));
        fade_seq.AppendCallback(() =>
        {
            if (callBackFunction != null)
                callBackFunction();
        });
    }

    /// <summary>
    /// Runs the element's follow-up actions. It returns without doing anything when the data or
    /// element data is null, or the action list is empty.
    /// </summary>
    void CallAction()
    {
        if (iData == null)
            return;
        if (iData.elementData == null)
            return;
        if (iData.elementData.ListCallAction.Count == 0)
            return;
        IGameManager.DefaultCenter.doCallAction(iData.elementData.ListCallAction);
    }

    /// <summary>
    /// When the action is not a target action, the element's actions are cleared.
    /// </summary>
    public void SetCallAction(CallAction callAction)
    {
        if (!callAction.TargetAction)
            iData.elementData.SetActionEmpty();
    }

    public void OPenDoor(CallBackFunction callBackFunction)
    {
        // A combined delegate calls the caller's callback first and then CallAction. If
        // callBackFunction is null, the combination is CallAction alone.
        CallBackFunction finish = callBackFunction + new CallBackFunction(CallAction);
        if (iData.ListNewPath.Count == 0)
            StartCoroutine(UpdateOldRender(iData.ListOldPath, false, finish));
        else
            StartCoroutine(UpdateNewRender(iData.ListNewPath, false, finish));
    }

    /// <summary>
    /// Turns the cell into a wall and saves it to the map before animating. It then takes the
    /// wall's frames when that data exists, plays them once, and finishes with the same callback
    /// chain as OPenDoor.
    /// </summary>
    public void OpenFakeWall(CallBackFunction callBackFunction)
    {
        iData.DataName = "wall";
        iData.elementData.element = "wall";
        IGameManager.DefaultCenter.SaveToMap(this);
        IData wallData = GlobalManager.DefaultCenter.GetDataWithElementName(iData.DataName, true);
        if (wallData != null)
        {
            iData.ListNewPath = wallData.ListNewPath;
            iData.ListOldPath = wallData.ListOldPath;
        }

        CallBackFunction finish = callBackFunction + new CallBackFunction(CallAction);
        if (iData.ListNewPath.Count == 0)
            StartCoroutine(UpdateOldRender(iData.ListOldPath, false, finish));
        else
            StartCoroutine(UpdateNewRender(iData.ListNewPath, false, finish));
    }

    /// <summary>
    /// No animation: the callback runs at once.
    /// </summary>
    public void OpenWall(CallBackFunction callBackFunction)
    {
        callBackFunction();
    }

    /// <summary>
    /// True when the element has plain dialog entries or a non-empty condition dialog.
    /// </summary>
    public bool HasDialog()
    {
        ElementData elementData = iData.elementData;
        List<DialogData> dialog = elementData.dialog;
        if (dialog.Count > 0)
            return true;
        if (elementData.conditionDialog != null && !elementData.conditionDialog.IsEmpty())
            return true;
        return false;
    }

    /// <summary>
    /// Plain dialog wins. The condition dialog runs only when the list is null or empty.
    /// </summary>
    public void CallDialog()
    {
        ElementData elementData = iData.elementData;
        List<DialogData> dialog = elementData.dialog;
        if (dialog != null && dialog.Count > 0)
        {
            IGameManager.DefaultCenter.doDialog(this, dialog, null, null);
            return;
        }
        if (elementData.conditionDialog != null && !elementData.conditionDialog.IsEmpty())
        {
            IGameManager.DefaultCenter.doConditionDialog(elementData.conditionDialog);
        }
    }
}
