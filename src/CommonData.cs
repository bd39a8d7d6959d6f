/*
 * Keeps the player's saved progress and drives the hero sprite on the grid. SData holds stats,
 * keys, money, tools, finished events and reached floors. Most of its mutators end by calling Save
 * and ReflashHUD, and ReflashHUD posts MsgReflashHUD so HUD listeners redraw; Save writes only
 * when its flag is true. UHero tracks its own row and column, tweens one cell per MovePath call,
 * and then pushes the new cell and facing to GlobalManager. Frame lists come from IHero animations
 * in two formats, old resource ids read through readSrcUnit and new Resources paths, and the old
 * flag set by GetPath picks the renderer.
 */
using System.Collections.Generic;
using IngameDebugConsole;
using JalvaTia;
using JalvaTia.Utility;
using UnityEngine;
using UnityEngine.Rendering;
using Gravity.Net;
using Gravity;
using System.Collections;
using System.IO;
using DG.Tweening;
using Common.Cryptography;
using System;

/// <summary>
/// Serializable save record. Save passes the whole object to JsonUtility, so every public field,
/// savePath and saveDirectory included, ends up in the file.
/// </summary>
[System.Serializable]
public class SData
{

    public string saveDirectory;
    public string savePath;
    /// <summary>
    /// Current floor. SetLayer changes it without saving.
    /// </summary>
    [SerializeField] public int layer = 1;
    [SerializeField] public int money;
    [SerializeField] public int KeyYellow;
    [SerializeField] public int KeyBlue;
    [SerializeField] public int KeyRed;
    /// <summary>
    /// Counter advanced by AddFloor23wall and compared against 43 by floor23wallEnough.
    /// </summary>
    [SerializeField] public int follor23wall;
    [SerializeField] public bool ItemHelp;
    [SerializeField] public int ShopCount;
    /// <summary>
    /// Hero grid cell, written by SetRowCol. A new game starts at row 11, column 6.
    /// </summary>
    [SerializeField] public int Row = 11;
    [SerializeField] public int Col = 6;
    [SerializeField] public MoveDirecion direction = MoveDirecion.Up;
    [SerializeField] public int HeroHp = 1000;
    [SerializeField] public int HeroAttack = 100;
    [SerializeField] public int HeroDefense = 100;
    [SerializeField] public List<string> ListNote = new List<string>();
    /// <summary>
    /// Raised by SetShield while the shield is still the default shield_5 and flag is true. Nothing
    /// in SData lowers it again.
    /// </summary>
    [SerializeField] public bool shiledst;
    [SerializeField] public string shiled = "shield_5";
    [SerializeField] public string sword = "sword_5";
    /// <summary>
    /// Base of the shop price. AddShopCount folds the current increment into it, so each purchase
    /// raises the price by more than the last.
    /// </summary>
    [SerializeField] public int ShopPrice = 20;
    [SerializeField] public List<SToolData> ListTools = new List<SToolData>();
    /// <summary>
    /// Ids of finished events. When an id is present, CanUseEvent returns false for it.
    /// </summary>
    [SerializeField] public List<int> ListEvent = new List<int>();
    /// <summary>
    /// Floors visited. ReachLayer adds each floor at most once.
    /// </summary>
    [SerializeField] public List<int> ListReachLayer = new List<int>();

    public SData()
    {

    }

    public bool IsReachLayer(int index)
    {
        for (int i = 0; i < ListReachLayer.Count; i++)
        {
            if (ListReachLayer[i] == index)
                return true;
        }
        return false;
    }

    /// <summary>
    /// A floor that is already recorded is ignored, so the event fires once per floor. Otherwise it
    /// sends an event named with the floor number zero-padded to three digits (7 gives Level:007),
    /// appends the index and refreshes the HUD, without saving.
    /// </summary>
    public void ReachLayer(int index)
    {
        if (IsReachLayer(index))
            return;

        string TelName = "Level:" + index.ToString("D3");
        Dictionary<string, System.Object> Dict = new Dictionary<string, object>();
        Dict.Add("level", "1");
        TalkingGASDK.Instance.OnEvent(TelName, Dict);
        ListReachLayer.Add(index);
        ReflashHUD();
    }

    public bool StShieldState()
    {
        return shiledst;
    }

    public bool floor23wallEnough()
    {
        // True only at exactly 43; every AddFloor23wall call moves the count past it again.
        return follor23wall == 43;
    }

    public void SetSword(string name)
    {
        sword = name;
        Save();
        ReflashHUD();
    }

    /// <summary>
    /// The state flag is set only while the current shield is still shield_5 and flag is true, so
    /// it marks leaving the starting shield. Passing flag false swaps the name and leaves the flag
    /// alone.
    /// </summary>
    public void SetShield(string name, bool flag = true)
    {
        if (shiled == "shield_5" && flag)
            shiledst = true;

        shiled = name;
        Save();
        ReflashHUD();
    }

    /// <summary>
    /// Adds a tool only when no entry with that ID exists. A repeat call returns early and leaves
    /// the stored count as it was instead of adding to it.
    /// </summary>
    public void GetTools(Tools id, int count)
    {
        for (int i = 0; i < ListTools.Count; i++)
        {
            SToolData data = ListTools[i];
            if (data.ID == id)
                return;
        }
        SToolData toolData = new SToolData();
        toolData.ID = id;
        toolData.Count = count;
        ListTools.Add(toolData);
        NotificationDelegateCenter.DefaultCenter.dispatchEvent(MsgEvent.MsgReflashHUD, null);
        Save();
    }

    /// <summary>
    /// -1000 marks a tool never obtained, which keeps it apart from a count of 0 after the tool is
    /// used up.
    /// </summary>
    public int HasTools(Tools id)
    {
        for (int i = 0; i < ListTools.Count; i++)
        {
            SToolData data = ListTools[i];
            if (data.ID == id)
                return data.Count;
        }
        return -1000;
    }

    /// <summary>
    /// Decrements every entry with the ID whose count is positive, so counts never go below 0. It
    /// neither saves nor refreshes the HUD.
    /// </summary>
    public void UseTools(Tools id)
    {
        for (int i = 0; i < ListTools.Count; i++)
        {
            SToolData data = ListTools[i];
            if (data.ID == id && data.Count > 0)
                data.Count--;
        }
    }

    /// <summary>
    /// A negative value spends money. The total is clamped at 0, e.g. 30 - 50 gives 0.
    /// </summary>
    public void ChangeMoney(int value)
    {
        money = money + value;
        if (money < 0)
            money = 0;
        Save();
        ReflashHUD();
    }

    public bool MoneyEnough(int value)
    {
        return money >= value;
    }

    public int GetMoney()
    {
        return money;
    }

    /// <summary>
    /// True when at least value keys of the type are held.
    /// </summary>
    public bool KeyEnough(OpenDoor keyType, int value)
    {
        if (keyType == OpenDoor.KeyYellow && KeyYellow >= value)
        {
            return true;
        }
        else if (keyType == OpenDoor.KeyBlue && KeyBlue >= value)
        {
            return true;
        }
        else if (keyType == OpenDoor.KeyRed && KeyRed >= value)
        {
            return true;
        }
        // Any door type other than the three key colours never has enough keys.
        return false;
    }
    /// <summary>
    /// Spends one key of the type when at least one is held and returns true. With none held, or
    /// with any other type, nothing changes and it returns false.
    /// </summary>
    public bool UseKey(OpenDoor keyType)
    {
        if (keyType == OpenDoor.KeyYellow && KeyYellow > 0)
        {
            KeyYellow--;
            Save();
            ReflashHUD();
            return true;
        }
        else if (keyType == OpenDoor.KeyBlue && KeyBlue > 0)
        {
            KeyBlue--;
            Save();
            ReflashHUD();
            return true;
        }
        else if (keyType == OpenDoor.KeyRed && KeyRed > 0)
        {
            KeyRed--;
            Save();
            ReflashHUD();
            return true;
        }
        return false;
    }

    /// <summary>
    /// value is added as given, with no clamp. Any other type still saves and refreshes the HUD.
    /// </summary>
    public void GetKey(OpenDoor keyType, int value = 1)
    {
        if (keyType == OpenDoor.KeyYellow)
        {
            KeyYellow = KeyYellow + value;

        }
        else if (keyType == OpenDoor.KeyBlue)
        {
            KeyBlue = KeyBlue + value;
        }
        else if (keyType == OpenDoor.KeyRed)
        {
            KeyRed = KeyRed + value;
        }
        Save();
        ReflashHUD();
    }

    public int GetKeyCount(OpenDoor keyType)
    {
        if (keyType == OpenDoor.KeyYellow)
        {
            return KeyYellow;

        }
        else if (keyType == OpenDoor.KeyBlue)
        {
            return KeyBlue;
        }
        else if (keyType == OpenDoor.KeyRed)
        {
            return KeyRed;
        }
        // Types other than the three key colours report 0.
        return 0;
    }

    public void SetHeroHp(int value)
    {
        HeroHp = value;
        Save();
        ReflashHUD();
    }

    /// <summary>
    /// HP is floored at 1 here, so a change can never bring it to 0, e.g. 50 - 80 gives 1.
    /// </summary>
    public void ChangeHeroHp(int value)
    {
        Debug.Log("ChangeHeroHp " + value);
        HeroHp = HeroHp + value;
        if (HeroHp <= 1)
            HeroHp = 1;
        Save();
        ReflashHUD();
    }

    /// <summary>
    /// Integer halving rounds down, e.g. 7 becomes 3. A value of 1 halves to 0, so it is raised
    /// back to 1.
    /// </summary>
    public void HalfHp()
    {
        HeroHp = HeroHp / 2;
        if (HeroHp <= 0)
            HeroHp = 1;
        Debug.Log("HalfHp");
        Save();
        ReflashHUD();
    }

    /// <summary>
    /// Heals by attack plus defense, e.g. 100 + 100 adds 200.
    /// </summary>
    public void HolyHp()
    {
        HeroHp = HeroHp + HeroAttack + HeroDefense;
        Save();
        ReflashHUD();
    }

    /// <summary>
    /// The HP amount grows by 10 per purchase: 100 at first, 110 after one.
    /// </summary>
    public int GetShopHp()
    {
        return 100 + ShopCount * 10;
    }

    /// <summary>
    /// Stores the price GetShopPrice reports now as the new base, then counts one purchase.
    /// Starting from ShopPrice 20 and ShopCount 0, successive prices are 20, 40, 80 and 140,
    /// because each base gains 20 times the count. It does not save.
    /// </summary>
    public void AddShopCount()
    {
        ShopPrice = GetShopPrice();
        ShopCount++;
    }

    public int GetShopPrice()
    {
        return ShopPrice + 20 * ShopCount;
    }

    public void SetAttack(int value)
    {
        HeroAttack = value;
        Save();
        ReflashHUD();
    }
    public void SetDefense(int value)
    {
        HeroDefense = value;
        Save();
        ReflashHUD();
    }
    public void ChangeAttack(int value)
    {
        HeroAttack = HeroAttack + value;
        Save();
        ReflashHUD();
    }
    public void ChangeDefense(int value)
    {
        HeroDefense = HeroDefense + value;
        Save();
        ReflashHUD();
    }

    /// <summary>
    /// Raises attack and defense by 3 percent, truncating the result, e.g. 150 becomes 154. Values
    /// below 34 do not grow at all, since 20 * 1.03 truncates to 20.
    /// </summary>
    public void MagicLevelUp()
    {
        Debug.Log("!!!!!!! MagicLevelUp !!!!!");
        HeroAttack = (int)(HeroAttack * 1.03f);
        HeroDefense = (int)(HeroDefense * 1.03f);
        Save();
        ReflashHUD();
    }

    public void AddFloor23wall()
    {
        follor23wall++;
        Debug.Log("AddFloor23wall " + follor23wall);
        Save();
    }

    public void NoteSentence(string Sentence)
    {
        ListNote.Add(Sentence);
    }

    public List<string> GetSentence()
    {
        return ListNote;
    }

    /// <summary>
    /// Refreshes the HUD only when the floor actually changes. It never saves.
    /// </summary>
    public void SetLayer(int Layer)
    {
        if (layer != Layer)
        {
            layer = Layer;
            ReflashHUD();
        }
    }

    public void SetRowCol(int row, int col)
    {
        Row = row;
        Col = col;
        Save();
    }

    public void SetDirection(MoveDirecion move)
    {
        this.direction = move;
        Save();
    }

    /// <summary>
    /// Linear scan: returns true when the id is not yet in ListEvent.
    /// </summary>
    public bool CanUseEvent(int id)
    {
        for (int i = 0; i < ListEvent.Count; i++)
        {
            if (ListEvent[i] == id)
                return false;
        }
        return true;
    }

    /// <summary>
    /// Appends without checking for duplicates. A repeated id changes nothing CanUseEvent reports.
    /// </summary>
    public void CompleteEvent(int id)
    {
        ListEvent.Add(id);
        Save();
    }

    /// <summary>
    /// Starts from 1, so an empty list, or one holding only values below 1, yields 1.
    /// </summary>
    public int GetMaxLayer()
    {
        int value = 1;
        for (int i = 0; i < ListReachLayer.Count; i++)
        {
            if (value < ListReachLayer[i])
                value = ListReachLayer[i];
        }
        return value;
    }

    public void ReflashHUD()
    {
        NotificationDelegateCenter.DefaultCenter.dispatchEvent(MsgEvent.MsgReflashHUD, null);
    }

    /// <summary>
    /// Writes only when flag is true; the argument-free calls used by the setters return before
    /// serializing. When it writes, the object becomes JSON, is encrypted with the key from
    /// GlobalManager, and replaces the file at path, or at savePath when path is empty.
    /// </summary>
    public void Save(bool flag = false, string path = "")
    {
        if (!flag)
            return;
        string json = JsonUtility.ToJson(this);
        json = CypherHelper.Encrypt(json, GlobalManager.GetDataEncryptKey());

        if (path == string.Empty)
        {
            File.WriteAllText(savePath, json);
        }
        else
        {
            File.WriteAllText(path, json);
        }
    }

    public void Dump()
    {
        Debug.Log("money:" + money);
        Debug.Log("HeroHp:" + HeroHp);
        Debug.Log("HeroAttack:" + HeroAttack);
        Debug.Log("HeroDefense:" + HeroDefense);
        Debug.Log("KeyYellow:" + KeyYellow);
        Debug.Log("KeyBlue:" + KeyBlue);
        Debug.Log("KeyRed:" + KeyRed);
        Debug.Log("follor23wall:" + follor23wall);
        Debug.Log("ItemHelp:" + ItemHelp);
        Debug.Log("shiled:" + shiled);
        Debug.Log("shiled:" + shiled);
        Debug.Log("sword:" + sword);
        Debug.Log("ShopCount:" + ShopCount);

        for (int i = 0; i < ListNote.Count; i++)
        {
            Debug.Log("ListNote :" + ListNote[i]);
        }

    }

}


/// <summary>
/// Remembers, for one facing, which new-format walk frame was shown last, so UpdateNewRender
/// continues the cycle across moves.
/// </summary>
class MoveFrame
{

    public MoveDirecion Direcion;
    public int Index;
}

public class UHero : MonoBehaviour
{

    public int HeroHp;
    public int HeroAttack;
    public int HeroDefense;
    public int KeyYellow;
    public int KeyBlue;
    public int KeyRed;

    public float MoveTime;
    public SpriteRenderer spriteRenderer;
    private IHero heroData;
    public int row;
    public int col;

    private SortingGroup sortingGroup;
    /// <summary>
    /// Set by each GetPath call that passes this field by ref. SetIdle and the sprite getters read
    /// it to choose between old and new sprite lookup.
    /// </summary>
    private bool old = false;

    public MoveDirecion HeroDirection = MoveDirecion.Up;
    /// <summary>
    /// Number of new-format frames shown during one MovePath step.
    /// </summary>
    public int NewMoveFrameInterval = 2;
    /// <summary>
    /// Scale applied to old-format sprites.
    /// </summary>
    public float OldScale = 2.0625f;

    private List<MoveFrame> ListMoveFrame = new List<MoveFrame>();

    /// <summary>
    /// Builds one MoveFrame per direction. sortingGroup is also fetched here, so SetRowCol and
    /// MovePath depend on Start having run.
    /// </summary>
    void Start()
    {
        sortingGroup = this.GetComponent<SortingGroup>();
        MoveFrame upFrame = new MoveFrame();
        upFrame.Direcion = MoveDirecion.Up;
        ListMoveFrame.Add(upFrame);
        MoveFrame downFrame = new MoveFrame();
        downFrame.Direcion = MoveDirecion.Down;
        ListMoveFrame.Add(downFrame);
        MoveFrame leftFrame = new MoveFrame();
        leftFrame.Direcion = MoveDirecion.Left;
        ListMoveFrame.Add(leftFrame);
        MoveFrame rightFrame = new MoveFrame();
        rightFrame.Direcion = MoveDirecion.Right;
        ListMoveFrame.Add(rightFrame);
    }

    /// <summary>
    /// The hero sorts at row * 10 + 5, e.g. 35 on row 3. That is above units on row 3 (30) and
    /// below units on row 4 (40).
    /// </summary>
    public void SetRowCol(int Row, int Col)
    {
        this.row = Row;
        this.col = Col;
        sortingGroup.sortingOrder = row * 10 + 5;
    }

    public void SetHeroData(IHero hero)
    {
        heroData = hero;
        SetIdle();
    }

    public void SetHeroDirection(MoveDirecion move)
    {
        HeroDirection = move;
        spriteRenderer.sprite = GetDirectionSprite();
    }

    /// <summary>
    /// Shows the first frame for the current facing. If that direction has no animation, the sprite
    /// is left as it is. OldScale is applied only for old-format frames.
    /// </summary>
    public void SetIdle()
    {
        MoveAnimation move = heroData.GetAnimation(HeroDirection);
        if (move == null)
            return;
        List<string> ListFrame = move.GetPath(ref old);
        string src = ListFrame[0];



        if (old)
        {
            spriteRenderer.transform.localScale = new Vector3(OldScale, OldScale, 1);
        }

        spriteRenderer.sprite = GlobalManager.DefaultCenter.GetSprite(src, old);
    }

    /// <summary>
    /// row and col change before the tween starts, so they already name the target cell while the
    /// hero is moving. Up decreases row, so rows count downward on screen. GlobalManager receives
    /// the new cell and facing, and the callback runs, only after the linear move finishes. When
    /// the direction has no animation, it returns without moving or calling back.
    /// </summary>
    public void MovePath(MoveDirecion direction, float MoveSize, float MoveTime, CallBackFunction callBackFunction)
    {
        HeroDirection = direction;
        MoveAnimation move = heroData.GetAnimation(direction);
        if (move == null)
            return;

        Vector3 MovePosition = this.transform.localPosition;
        switch (direction)
        {
            case MoveDirecion.Up:
                MovePosition.y = MovePosition.y + MoveSize;
                this.row -= 1;
                break;
            case MoveDirecion.Down:
                MovePosition.y = MovePosition.y - MoveSize;
                this.row += 1;
                break;
            case MoveDirecion.Left:
                MovePosition.x = MovePosition.x - MoveSize;
                this.col -= 1;
                break;
            case MoveDirecion.Right:
                MovePosition.x = MovePosition.x + MoveSize;
                this.col += 1;
                break;
        }
        // Re-sorting straight away keeps the hero drawn above the units of its target row.
        sortingGroup.sortingOrder = row * 10 + 5;
        var move_seq = DOTween.Sequence();
        move_seq.Append(transform.DOLocalMove(MovePosition, MoveTime).SetEase(Ease.Linear));
        move_seq.AppendCallback(() =>
        {
            GlobalManager.DefaultCenter.SetRowCol(row, col);
            GlobalManager.DefaultCenter.SetDirection(direction);
            if (callBackFunction != null)
                callBackFunction();
        });

        // A local flag, separate from the field, so a walk does not change what SetIdle and the
        // getters read.
        bool old = false;
        List<string> ListFrame = move.GetPath(ref old);

        if (old)
            StartCoroutine(UpdateOldRender(ListFrame, MoveTime));
        else
            StartCoroutine(UpdateNewRender(ListFrame, MoveTime));
    }

    /// <summary>
    /// Plays the frames forward and then back, spread evenly over TotalTime. With 3 frames,
    /// TotalFrame is 5 and the indices shown are 0, 1, 2, 1, 0, each held for TotalTime / 5. A
    /// single frame is shown once; an empty list shows nothing.
    /// </summary>
    IEnumerator UpdateOldRender(List<string> ListAnimation, float TotalTime)
    {
        int RenderIndex = 0;
        int TotalFrame = ListAnimation.Count * 2 - 1;
        float interval = TotalTime / TotalFrame;
        for (int index = 0; index < TotalFrame; index++)
        {
            var imagePath = "resource_" + ListAnimation[RenderIndex];
            Sprite _sprite = GlobalManager.DefaultCenter.readSrcUnit.GetSprite(imagePath);
            if (_sprite != null)
            {
                spriteRenderer.sprite = _sprite;

            }

            yield return new WaitForSeconds(interval);
            if (index + 1 < ListAnimation.Count)
                RenderIndex++;
            else
                RenderIndex--;
        }
    }

    /// <summary>
    /// Advances before drawing and wraps to 0 after the last frame, continuing from the index
    /// stored for this facing. With 4 frames and a stored index of 0, one move shows frames 1 and 2
    /// and the next move shows 3 and 0.
    /// </summary>
    IEnumerator UpdateNewRender(List<string> ListAnimation, float TotalTime)
    {
        MoveFrame moveFrame = GetMoveFrame();
        float interval = TotalTime / NewMoveFrameInterval;

        for (int index = 0; index < NewMoveFrameInterval; index++)
        {

            if (moveFrame.Index < ListAnimation.Count - 1)
                moveFrame.Index++;
            else
                moveFrame.Index = 0;

            var imagePath = ListAnimation[moveFrame.Index];
            spriteRenderer.sprite = Resources.Load<Sprite>(imagePath);
            yield return new WaitForSeconds(interval);
        }
    }

    /// <summary>
    /// Returns the entry built in Start for the current facing, or null when none matches.
    /// </summary>
    MoveFrame GetMoveFrame()
    {
        for (int i = 0; i < ListMoveFrame.Count; i++)
        {
            if (ListMoveFrame[i].Direcion == HeroDirection)
                return ListMoveFrame[i];
        }
        return null;
    }

    /// <summary>
    /// First frame of the current facing, resolved through GlobalManager with the format flag from
    /// GetPath.
    /// </summary>
    public Sprite GetDirectionSprite()
    {

        MoveAnimation move = heroData.GetAnimation(HeroDirection);
        List<string> ListFrame = move.GetPath(ref old);
        string imagePath = ListFrame[0];
        return GlobalManager.DefaultCenter.GetSprite(imagePath, old);
    }

    /// <summary>
    /// Always uses the down-facing first frame, whatever the current facing.
    /// </summary>
    public Sprite GetFightSprite()
    {
        MoveAnimation move = heroData.GetAnimation(MoveDirecion.Down);
        List<string> ListFrame = move.GetPath(ref old);
        string imagePath = ListFrame[0];
        return GlobalManager.DefaultCenter.GetSprite(imagePath, old);
    }

}
