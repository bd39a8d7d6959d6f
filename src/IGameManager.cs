/*
 * Runs a tile-based tower board. It builds a fixed grid of floor and border sprites, spawns units
 * from each floor's SMapData into a row/column matrix, and handles hero moves that arrive as
 * notifications. CheckMove tests a requested step against the target cell, which can start a
 * fight, open a door, talk to an NPC or block the step. After the move, AfterMover handles
 * pickups, dialogs, stairs and step-in actions on the cell. Scripted CallAction, ConditionAction
 * and queued special events change cells in both the matrix and the floor data, which is saved
 * through GlobalManager. flag_Moving holds off new input until the callback that ends a move or
 * transition clears it.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization;
using Spine.Unity;    
using GracesGames.Common.Scripts;
using DG.Tweening;
using System;
using JalvaTia;

public class IGameManager : MonoBehaviour {
	/// <summary>
	/// Assigned in Awake, so DefaultCenter returns null to any caller that runs before this object
	/// has woken.
	/// </summary>
	private static IGameManager instance = null;
	public static IGameManager DefaultCenter{

	    get {

	        return IGameManager.instance;  

	    }

	}

	public UHero uHero;
    [Header("UI")]
    public DialoguePanel dialoguePanel;
    public FightPanel fightPanel;
    public ShopPanel shopPanel;
    public DarkPanel darkPanel;

    [Space(2)]
	public InputField TextMapLayer; 

    /// <summary>
    /// ListMap holds one SMapData per floor, indexed by CurrentMapIndex; NextMap, LastMap and
    /// gotMap wrap the index around its Count.
    /// </summary>
    public IReadSrcMap readSrcMap;
    /// <summary>
    /// Sprites indexed by the numbers in MapFloor.ListRes; SpawnMap gives the i-th interior floor
    /// renderer the sprite ListFloor[ListRes[i]].
    /// </summary>
    public List<Sprite> ListFloor = new List<Sprite>();   
    /// <summary>
    /// GridSize, MapRow and MapCol are overwritten from GlobalManager in InitMap, so values set in
    /// the inspector are replaced at Start.
    /// </summary>
    public float GridSize;
    public int MapRow;
    public int MapCol;    
    public Transform BoundyLayer;
    public Transform FloorLayer;
    public Transform WallLayer;
    public Transform UnitLayer;

    [Header ("边框")]
    public Sprite BoundUp;
    public Sprite BoundLeft;
    public Sprite BoundRight;
    public Sprite BoundDown;


    [Header("地板")]
    public string FloorConfigurePath;
    /// <summary>
    /// One renderer per interior cell, added row by row from (1,1) to (MapRow-2, MapCol-2); this
    /// order is what MapFloor.ListRes entries are matched against.
    /// </summary>
    private List<SpriteRenderer> ListFloorInMap = new List<SpriteRenderer>();    
    /// <summary>
    /// Local position of cell (0,0); GetPos offsets every cell from this corner.
    /// </summary>
    private float MapStartX ;
    private float MapStartY ;


    /// <summary>
    /// Live board indexed [row,col], including the border ring, so row 0 and row MapRow-1 are
    /// border rows. Its size is fixed at 13 by 13, while the loops that scan it run to MapRow and
    /// MapCol taken from GlobalManager.
    /// </summary>
    private UUnit[,] MatrixUnit = new UUnit[13,13];
    
    

    [Header("特效")]
    public SkeletonAnimation skeletonMazeFlyBack;
    public SkeletonAnimation skeletonMazeFlySrc;

    /// <summary>
    /// One table is reused for every MsgMessage dispatch; the "message" entry is overwritten each
    /// time, so a listener sees only the latest text.
    /// </summary>
    private Hashtable hashtable = new Hashtable();

    /// <summary>
    /// Floor data of the current floor; cell edits write element names into its mapData list, and
    /// SaveMapData persists the whole object.
    /// </summary>
    private SMapData _MapData;

    /// <summary>
    /// Reused by GetEnemyList, which clears it on every call, so a list a caller got earlier
    /// changes on the next call.
    /// </summary>
    private List<UUnit> ListEnemy = new List<UUnit>();

    private int CurrentMapIndex = 0;



    private List<MapFloor> ListMapFloor = new List<MapFloor>();

    private bool Flag_Lock=false;
    /// <summary>
    /// While true, MoveHero ignores move requests. MoveHero, the stair handlers, MazeFlyBack and
    /// special events set it; AfterMover and the completion callbacks of those actions clear it.
    /// </summary>
    private bool flag_Moving = false;

    /// <summary>
    /// Last direction received from a move notification; MoveHero and the handlers it reaches read
    /// it.
    /// </summary>
    private MoveDirecion Direction;
    
    
    /// <summary>
    /// Registrations are kept so that OnDestroy can remove exactly the listeners that
    /// InitNotificationData added.
    /// </summary>
    private List<NotificationData> ListNotificationData = new List<NotificationData>();



    /// <summary>
    /// Unit whose scenario started the running special event; its scenario is cleared when the
    /// event's queue runs out, so stepping there again does not repeat it.
    /// </summary>
    private UUnit EventUnit;

    /// <summary>
    /// Private copy of the event's steps, consumed from the front by doEventSequeue.
    /// </summary>
    private List<EventSequeue> ListEventSequeue;
    /// <summary>
    /// Events of the current step that have not yet reported completion; EventComplete counts it
    /// down.
    /// </summary>
    private int EventCount = 0;
    /// <summary>
    /// Event id handed to CompleteEvent when the whole sequence has finished.
    /// </summary>
    private int SpecialID = 0;



    /// <summary>
    /// Removing the listeners here stops the notification center from calling into a destroyed
    /// object.
    /// </summary>
    void OnDestroy()
    {
        for (int i =0;i < ListNotificationData.Count;i++)
        {
            NotificationData nd = ListNotificationData[i];
            NotificationDelegateCenter.DefaultCenter.removeEventListener(nd.MsgName,nd.Listener);
        }
    }
	void Awake()
	{
		// Set in Awake rather than Start so other scripts' Start methods can already reach
		// DefaultCenter.
		instance = this;   
	}
    // Use this for initialization
    void Start () {
        // Listeners are registered and the grid is built here, but no floor is spawned; StartGame
        // spawns the first floor.
        InitNotificationData();


	    InitMap();

        // Seeds the key that EventGoods and ShowMessage overwrite before every dispatch.
        hashtable.Add("message",string.Empty);



        IReadHeroMove readHeroMove = GlobalManager.DefaultCenter.readHeroMove;
        IHero tmpHero = new IHero ();
        // The hero's move animations come from GlobalManager's readHeroMove data, not from this
        // object.
        tmpHero.ListMoveAnimation = readHeroMove.ListData;
        uHero.SetHeroData (tmpHero);
        // Both teleport effects stay hidden until MazeFlyBack shows them.
        skeletonMazeFlyBack.gameObject.SetActive(false);
        skeletonMazeFlySrc.gameObject.SetActive(false);
    }

    private void InitNotificationData()
    {
        ListNotificationData.Add(new NotificationData(MsgEvent.MsgMoveHero,doEventMoveHero));   /*绑定移动信号*/        
        // Every entry added to ListNotificationData before this loop is registered here and
        // removed again in OnDestroy.
        for (int i = 0; i < ListNotificationData.Count; i++)
        {
            NotificationData nd = ListNotificationData[i];
            NotificationDelegateCenter.DefaultCenter.addEventListener(nd.MsgName,nd.Listener);            
        }
    }

    /// <summary>
    /// One step: takes the lock, asks CheckMove whether the target cell can be entered, and either
    /// only turns the hero or animates the step with AfterMover as the finishing callback.
    /// </summary>
    private void MoveHero()
    {

        if (flag_Moving)
            return;

        // The lock is taken before CheckMove because its handlers may start work that ends later
        // (a door animation, a fight panel), and AfterMover, passed down as their callback, is
        // what releases it.
        flag_Moving = true;


        // Each blocking path in the handlers reached from CheckMove calls AfterMover, at once or
        // after its animation, which clears the lock and then handles the cell the hero still
        // stands on.
        if (!CheckMove(Direction,AfterMover))
        {
            // The facing is changed even when blocked, so the hero turns toward the obstacle;
            // GetFaceUnit, used by the hoe tool, depends on this direction.
            uHero.SetHeroDirection(Direction);             /*仅仅修改方向*/
            SaveHeroAndLayer();                                 /*保持方向*/
            return;
        }



        // Step distance and duration are read from GlobalManager on each move.
        float gridSize = GlobalManager.DefaultCenter.GridSize;
        float moveTime = GlobalManager.DefaultCenter.MoveTime;
        uHero.MovePath(Direction,gridSize,moveTime,AfterMover);    
    }
    /// <returns>不能移动 返回 false</returns>
    bool CheckMove(MoveDirecion moveDirecion,CallBackFunction callBackFunction)
    {        
        // Returns true only when the hero may step onto the target cell. The target is the hero
        // cell shifted by one; for example, (5,5) moving Up gives (4,5), and moving Right gives
        // (5,6).
        int row= uHero.row;
        int col = uHero.col;                

        int tmpRow=row;
        int tmpCol = col;         

        switch (moveDirecion)
        {
            case MoveDirecion.Up:
                tmpRow--;
                break;
            case MoveDirecion.Down:
                tmpRow++;
                break;
            case MoveDirecion.Left:
                tmpCol--;
                break;
            case MoveDirecion.Right:
                tmpCol ++;
                break;
        }

        /*不能动*/
        if (tmpRow <= 0 || tmpRow >= (MapRow-1) || tmpCol<=0 || tmpCol >= (MapCol-1))
        {
            // The border ring blocks: with MapRow 13, only target rows 1 to 11 pass. The callback
            // is still called so the lock taken in MoveHero is released.
            callBackFunction();
            return false;
        }

        // An empty cell, or a unit without data, lets the step go ahead.
        UUnit unit = MatrixUnit[tmpRow,tmpCol];
        if (unit == null || unit.iData == null)
            return true;       


        // Only enemies, walls, NPCs and doors are handled before the step; other types such as
        // goods, dialogs and stairs fall through to true and are handled by AfterMover once the
        // hero stands on them.
        IData data = unit.iData;
        /*计算触发条件*/
        if (data.elementType == ElementType.enemy)
            return EventEnemy(tmpRow,tmpCol,callBackFunction);
        if (data.elementType == ElementType.wall)
            return EventWall(tmpRow,tmpCol,callBackFunction);
        if (data.elementType == ElementType.npc)
            return EventNPc(tmpRow,tmpCol,callBackFunction);
        if (data.elementType == ElementType.door)
            return EventDoor(tmpRow,tmpCol,callBackFunction);
        return true;
    }

    /// <summary>
    /// Handles the cell the hero now stands on. At most one of goods, dialog, stair-up, stair-down
    /// or stair runs; the InAction list and the position save run only when the unit matches none
    /// of them.
    /// </summary>
    void AfterMover()
    {
        // Cleared first so that handlers below that take the lock again, such as the stairs or a
        // special event, keep it.
        flag_Moving = false;

        UUnit unit =MatrixUnit[uHero.row,uHero.col];
        // Returning here skips SaveHeroAndLayer, so an empty cell does not save the position.
        if (unit == null || unit.iData == null)
            return;

        IData data = unit.iData;
        if (data.elementType == ElementType.goods)
        {
            EventGoods(uHero.row,uHero.col);
            return;
        }
        if (data.elementType == ElementType.dialog)
        {
			EventDialog(uHero.row,uHero.col);
			return;
        }
        if (data.elementType == ElementType.stairUp)
        {
			// StairUp takes the lock again and keeps it until the next floor has spawned.
			StairUp(); 
			return;
        }
        if (data.elementType == ElementType.stairDown)
        {
			StairDown(); 
			return;
        }
        if (data.elementType == ElementType.stair)
        {
            // The plain stair type reads its destination floor from the element data instead of
            // moving one floor up or down.
            StairUnknown(unit);
            return;
        }
         /*InAction*/
        if (data.elementData.ListInAction.Count > 0)
        {
            
            // Conditions run in list order; an earlier one can change cells that a later one
            // tests.
            for (int i =0; i < data.elementData.ListInAction.Count;i++)
            {
                doCallCondition(data.elementData.ListInAction[i]);
            }
        }

        SaveHeroAndLayer();
        
    }

    void doEventMoveHero(Notification notification)
    {
        // The notification data must hold a MoveDirecion under this key; unboxing throws if the
        // entry is missing or has another type.
        Direction = (MoveDirecion) notification.data["MoveDirecion"];

        MoveHero();        
    }

    void EventDialog(int row ,int col)
    {
        // Order is call actions, then dialog, then special event, so cells changed by the call
        // actions are already changed while the dialog is open.
        UUnit unit = MatrixUnit[row,col];
        ElementData data= unit.iData.elementData;
        List<DialogData> Dialog = data.dialog;


        if (data.ListCallAction.Count > 0 )
        {
            doCallAction(data.ListCallAction);
        }

        
        if (Dialog.Count > 0)
        {
            // Without a chosen entry, doDialog starts at the first DialogData of the list.
            doDialog(unit,Dialog);
        }

        /*测试对话*/
        if (unit.iData.elementData.scenario != null && unit.iData.elementData.scenario.Contains("Event"))
        {
            doSpecialEvent(unit);
        }
    }

    void EventGoods(int row,int col)
    {   
        UUnit unit =MatrixUnit[row,col];
        // The cast relies on goods cells carrying IGoods data.
        IGoods goods =(IGoods) unit.iData;
        
        // The pickup message is broadcast before any stat changes.
        hashtable["message"]= goods.Message;        
        NotificationDelegateCenter.DefaultCenter.dispatchEvent(MsgEvent.MsgMessage,hashtable);


        // Each stat and key type is applied only when positive, so zero or negative values in the
        // goods data are ignored.
        if (goods.Hp > 0)
        {
            GlobalManager.DefaultCenter.ChangeHeroHp(goods.Hp);
        }
        if (goods.Attack > 0)
        {   
            GlobalManager.DefaultCenter.ChangeAttack(goods.Attack);            
        }
        if (goods.Defense > 0)
        {
            GlobalManager.DefaultCenter.ChangeDefense(goods.Defense);            
        }

        if (goods.KeyYellow > 0)
        {
            GlobalManager.DefaultCenter.GetKey(OpenDoor.KeyYellow,goods.KeyYellow);
        }
        if (goods.KeyBlue >0)
        {
            GlobalManager.DefaultCenter.GetKey(OpenDoor.KeyBlue,goods.KeyBlue);
        }
        if (goods.KeyRed > 0)
        {
            GlobalManager.DefaultCenter.GetKey(OpenDoor.KeyRed,goods.KeyRed);
        }

        /*武器和盾牌*/
        if ( goods.DataName.Contains("sword") )
        {
            // Matching is by substring, so any DataName containing "sword" sets the sword, and a
            // name containing both words would set both items.
            GlobalManager.DefaultCenter.SetSword(goods.DataName);
        }
        if ( goods.DataName.Contains("shield") )
        {
            GlobalManager.DefaultCenter.SetShield(goods.DataName);            
        }
        if ( goods.ToolID != Tools.none)
        {
            // A tool is granted whenever ToolID is not none, with ToolCount passed as the amount.
            GlobalManager.DefaultCenter.GetTools(goods.ToolID,goods.ToolCount);
        }


        
        
        // After the element is cleared, the unit leaves the matrix and is destroyed only when its
        // element data reports empty; otherwise it stays in the cell with its remaining data.
        unit.SetElementEmpty();        
        if (unit.iData.elementData.IsEmpty())
        {
            MatrixUnit[row,col] = null;
            unit.DestroyUUnit(true);
        }

        AudioManager.SharedInstance.PlaySound("sound_good");
    }

    bool EventShop(UUnit unit)
    {
        // Opens the shop panel with the unit's shop data; the caller ignores the returned value.
        shopPanel.SetShop(unit.iData.elementData.shop);            
        return false;
    }

    bool EventNPc(int row,int col,CallBackFunction callBackFunction)
    {
        UUnit unit = MatrixUnit[row,col];
        INpc npc = (INpc) unit.iData;

        // A dialog takes precedence over a shop; a unit with neither does nothing but block.
        if (unit.HasDialog())
        {
            unit.CallDialog();
        }
        else if (unit.iData.elementData.shop != null && !unit.iData.elementData.shop.isEmpty())
        {
            EventShop(unit);            
        }
        // The lock is released right away rather than when the dialog or shop panel closes, and
        // the hero never steps onto the NPC cell.
        callBackFunction();
        
        return false;
    }


    void StairUp()
    {
        // The lock stays held until SpawnMap runs the callback, which happens after the dark panel
        // transition.
        flag_Moving = true;
        NextMap(()=>{flag_Moving = false;});
        // NextMap changes CurrentMapIndex before SpawnMap is called, so ReachLayer receives the
        // new floor even if the spawn itself waits on the dark panel.
        GlobalManager.DefaultCenter.ReachLayer(CurrentMapIndex);
    }
    void StairDown()
    {
        flag_Moving = true;
        LastMap(()=>{flag_Moving = false;});
        
        GlobalManager.DefaultCenter.ReachLayer(CurrentMapIndex);
    }
    void StairUnknown(UUnit unit)
    {
        ElementData elementData = unit.iData.elementData;
        Debug.Log("StairUpDown  " + elementData.element);
        // goMap returns at once when this layer is already the current floor; this handler does
        // not take the lock itself.
        int layer = elementData.Layer;
        goMap(layer);
        GlobalManager.DefaultCenter.ReachLayer(CurrentMapIndex);        
    }


    /// <summary>
    /// Door outcomes: None blocks; a key door uses a matching key and opens, or blocks if UseKey
    /// fails; Auto opens without a key. Any other OpenDoor value returns true, and the hero walks
    /// onto the door cell.
    /// </summary>
    bool EventDoor(int row,int col,CallBackFunction callBackFunction)
    {
        UUnit unit = MatrixUnit[row,col];
        IDoor door = (IDoor) unit.iData;        
        if (door.openDoor  == OpenDoor.None)
        {   
            callBackFunction();
            return false;
        }
        if (door.openDoor == OpenDoor.KeyRed || door.openDoor == OpenDoor.KeyYellow || door.openDoor == OpenDoor.KeyBlue)
        {  
            if ( GlobalManager.DefaultCenter.UseKey(door.openDoor))
            {
                // The callback is handed on, so the hero stays locked until the open animation has
                // finished.
                OpenDoorUnit(unit,callBackFunction);

            }
            else
            {                                
                Debug.Log("没有足够的钥匙");      
                callBackFunction();
            }

            // Even an opened door blocks this step; the hero must step again to enter the cell.
            return false;


        }
        
        if (door.openDoor == OpenDoor.Auto)
        {            
            OpenDoorUnit(unit,callBackFunction);
            return false;
        }
                
       return true;
    }
    void OpenDoorUnit(UUnit unit,CallBackFunction callBackFunction)
    {
        // Row and column are captured before the animation so the matrix cell is cleared at the
        // door's original position.
        int originRow = unit.row;
        int originCol = unit.col;

        AudioManager.SharedInstance.PlaySound("sound_door");
        // Inside the callback the steps run in order: clear the element, show its dialog, run its
        // action conditions, remove the unit if empty, release the caller, then reshade walls.
        unit.OPenDoor (()=>{   /*动画完了*/
                                    unit.SetElementEmpty();
                                    if (unit.HasDialog())                                    
                                    {
                                        unit.CallDialog();
                                    }    
                                    // These conditions run after SetElementEmpty, so a condition
                                    // that inspects the door's own cell sees the cleared element.
                                    if (unit.iData.elementData.ListAction.Count > 0)
                                    {                                         
                                        for (int i = 0;i < unit.iData.elementData.ListAction.Count;i++)
                                        {
                                            doCallCondition(unit.iData.elementData.ListAction[i]);
                                        }
                                        
                                    }   
                                    if (unit.iData.elementData.IsEmpty())
                                    {
                                        MatrixUnit[originRow,originCol] = null;                                        
                                        // The matrix cell is freed before the fade starts, so the
                                        // cell is walkable while the unit is still fading.
                                        unit.FadeOut(()=>{unit.DestroyUUnit(true);});
                                    }           
                                    if  (callBackFunction != null)
                                    {
                                        callBackFunction();
                                    }                                                                                                                         
                                    // Removing a door changes what lies below nearby walls, so
                                    // their high or low shape is recomputed.
                                    AdjustWall();                                   
                                });
    }


    /// <summary>
    /// Scans the whole matrix for door units that open with the given type; yellow_big_key uses it
    /// to open every yellow door on the floor.
    /// </summary>
    List<UUnit> GetLayerDoor(OpenDoor doorType)
    {
        List<UUnit> ListDoor = new List<UUnit>();
        for (int i =0; i < MapRow;i++)
        {
            for (int j =0; j < MapCol;j++)
            {
                UUnit unit = MatrixUnit[i,j];
                if (unit == null)
                    continue;
                IData tmpData = unit.iData;
                if (tmpData.elementType == ElementType.door)
                {
                    IDoor door =(IDoor) tmpData;
                    if (door.openDoor == doorType)
                    {
                        ListDoor.Add(unit);
                    }
                }
            }
        }
        return ListDoor;
    }


    bool EventWall(int row,int col,CallBackFunction callBackFunction)
    {
        UUnit unit = MatrixUnit[row,col];
        IWall wall = (IWall) unit.iData;

        // A wall only differs by its exact DataName; every other wall blocks the step and releases
        // the lock at once.
        if (wall.DataName == "fakewall")
        {
            // A fake wall blocks this step. Once its open animation ends the hero is unlocked and
            // the unit runs its call actions.
            unit.OpenFakeWall(()=>{ 
                                        callBackFunction();
                                        AdjustWall();
                                  });
            return false;
        }

        callBackFunction();
        return false;
                
    }
    /// <summary>
    /// Used by tools. Unlike OpenDoorUnit, the unit is faded and destroyed whatever its data holds;
    /// only the matrix clearing depends on the data being empty. Walls are not reshaded here.
    /// </summary>
    void OpenWall(UUnit unit)
    {
        int originRow = unit.row;
        int originCol = unit.col;
        unit.OpenWall(()=>{ /*动画完成*/
            unit.SetElementEmpty();
            if (unit.iData.elementData.IsEmpty())
            {
                MatrixUnit[originRow,originCol] = null;
            }
            unit.FadeOut(()=>{
                unit.DestroyUUnit(true);
            });
        });    
    }


    /// <summary>
    /// Collects every unit whose data type is wall, in row-major order.
    /// </summary>
    List<UUnit> GetAllWall()
    {
        List<UUnit> ListWall = new List<UUnit>();
        for (int i =0; i < MapRow;i++)
        {
            for (int j =0; j < MapCol;j++)
            {
                UUnit unit = MatrixUnit[i,j];
                if (unit == null)
                    continue;
                IData tmpData = unit.iData;
                if (tmpData.elementType == ElementType.wall)
                {   
                    ListWall.Add(unit);                    
                }
            }
        }
        return ListWall;
    }    


    /// <summary>
    /// Returns the unit in the cell the hero faces, or null for an empty cell; a direction other
    /// than the four leaves the hero's own cell.
    /// </summary>
    UUnit GetFaceUnit()
    {
        int row = uHero.row;
        int col = uHero.col;
        MoveDirecion direction = uHero.HeroDirection;

        if (direction == MoveDirecion.Left)
            col--;
        else if (direction == MoveDirecion.Right)
            col++;
        else if(direction == MoveDirecion.Up)
            row--;
        else if (direction == MoveDirecion.Down)
            row++;

        if (col < 0 || row < 0 || col > MapCol || row> MapRow)
            return null;

        return MatrixUnit[row,col];

    }   
    /// <summary>
    /// Checks the four orthogonal neighbours in the order down, up, right, left and returns only
    /// the occupied ones.
    /// </summary>
    List<UUnit> GetRoundUnit(int row,int col)
    {
        List<UUnit> ListRoundUnit = new List<UUnit>();
        UUnit unit = GetUnitByRowCol(row+1,col);
        if (unit != null)
        {
            ListRoundUnit.Add(unit);
        }
        unit = GetUnitByRowCol(row-1,col);
        if (unit != null)
        {
            ListRoundUnit.Add(unit);
        }
        unit = GetUnitByRowCol(row,col+1);
        if (unit != null)
        {
            ListRoundUnit.Add(unit);
        }
        unit = GetUnitByRowCol(row,col-1);
        if (unit != null)
        {
            ListRoundUnit.Add(unit);
        }

        return ListRoundUnit;
    }

    UUnit GetUnitByRowCol(int row,int col)
    {
        if (col < 0 || row < 0 || col > MapCol || row>MapRow)
            return null;
        return MatrixUnit[row,col];
    }

    /// <summary>
    /// Teleports the hero to a flat map index. The back effect plays at the hero; after 0.2 s the
    /// hero moves, faces right and is hidden while the source effect plays at the destination;
    /// after another 0.2 s the hero reappears and the lock is released.
    /// </summary>
    void MazeFlyBack(int index)
    {
        int row = 0;
        int col = 0;
        // For example, index 12 gives row 2, col 2.
        ConvertToRowCol(index,ref row,ref col);

        flag_Moving = true;

        AudioManager.SharedInstance.PlaySound("sound_good");
        skeletonMazeFlyBack.transform.localPosition = uHero.transform.localPosition;
        skeletonMazeFlyBack.gameObject.SetActive(true);

        skeletonMazeFlyBack.AnimationState.SetAnimation(0, "play", false);
        Sequence sequence = DOTween.Sequence();
        sequence.AppendInterval(0.2f);  
        sequence.AppendCallback(()=>{
            Vector3 destPos = GetPos(row,col);  /*位置切换*/
            uHero.transform.localPosition = destPos;
            uHero.SetRowCol (row, col);
            uHero.SetHeroDirection(MoveDirecion.Right);

            uHero.spriteRenderer.enabled = false;   /*显示传送物体*/

            skeletonMazeFlySrc.transform.localPosition = uHero.transform.localPosition;
            skeletonMazeFlySrc.gameObject.SetActive(true);
            skeletonMazeFlySrc.AnimationState.SetAnimation(0, "play", false);

            Sequence sequence1 = DOTween.Sequence();
            sequence1.AppendInterval(0.2f);  
            sequence1.AppendCallback(()=>{
                uHero.spriteRenderer.enabled = true;
                flag_Moving = false;
            });

        });
    }

    /// <summary>
    /// Turns matching interior cells into lava. A cell matches when its element is empty and it has
    /// InAction entries; if the first entry's yes list is non-empty, its first Msg must be "maze",
    /// while an empty yes list also matches.
    /// </summary>
    void ResolveMaze()
    {
        Debug.Log("ResolveMaze");
        string targetName = "lava";        
        for (int i =1;i<MapRow-1;i++)
        {
            for (int j = 1;j<MapCol -1;j++)
            {                
                UUnit unit = MatrixUnit[i,j];
                if (unit == null)
                    continue;

                if (unit.iData.elementData.element == string.Empty && unit.iData.elementData.ListInAction.Count > 0)
                {
                    ConditionAction condition =unit.iData.elementData.ListInAction[0];
                    if (condition.ListCallActionYes.Count != 0)
                    {
                        Debug.Log("condition.ListCallActionYes[0].Msg " + condition.ListCallActionYes[0].Msg);    
                        if (condition.ListCallActionYes[0].Msg != "maze")
                            continue;                        
                    }
                    

                    // For example, cell (2,2) maps back to flat index 12 in the floor data.
                    int index = ConvertRowColToSrcMap(i,j);
                    ElementData target = _MapData.mapData[index];
                    target.element = targetName;
                    // If no lava data is found the unit keeps its old data, but its element data
                    // is still replaced by the lava entry.
                    IData data=GlobalManager.DefaultCenter.GetDataWithElementName ("lava",true);
                    if (data != null)
                    {
                        unit.SetIData (data);                        
                    }
                    unit.SetSrcElementData(target);

                    // Each converted cell saves the whole floor once.
                    SaveToMap(unit);
                }
            }
        }

    }

    /// <summary>
    /// For each action, the target cell is edited when TargetIndex is non-negative, then Msg is
    /// handled as a command. Walls are reshaded once after the whole list.
    /// </summary>
    public void doCallAction(List<CallAction> ListCallAction)
    {
        if (ListCallAction == null)
            return;

        for (int i =0 ;i <ListCallAction.Count ; i++)
        {
            CallAction action = ListCallAction[i];
            // A negative TargetIndex skips the cell edits, leaving the index free for Msg
            // commands: "maze" negates it into a map index, and "-hp" passes it unchanged to
            // ChangeHeroHp and into the shown text.
            if (action.TargetIndex >= 0)
            {
                int index = action.TargetIndex;
                int row=0,col=0;
                ConvertToRowCol(index,ref row,ref col);
                string Msg = action.Msg;

                // Actions for another floor edit only that floor's saved data, and continue skips
                // the Msg handling below for them.
                if (Msg.Contains("otherlayer"))
                {   
                    doActionOtherLayer(action);
                    continue;
                }

                UUnit unit =MatrixUnit[row,col];

                


                // Each of these flags, when false, clears one part of the target unit; true leaves
                // that part as it is. They are applied before any element change below.
                if (action.TargetAction == false)               /*覆盖action*/
                {
                    if (unit != null)
                        unit.SetCallAction(action);
                }
                if (action.Dialog == false)                     /*清空dialog*/
                {
                    if (unit != null)
                        unit.iData.elementData.SetDialogEmpty();
                }
                if (action.AfterDialog == false)                /*清空afterdialog*/
                {
                    if (unit != null)
                        unit.iData.elementData.SetDialogAfterEmpty();
                }
                if (action.AfterAction == false)
                {
                    if (unit != null)
                        unit.iData.elementData.SetAfterActionEmpty();
                }
                /*空值判断*/       
                if ((action.TargetElement == null || action.TargetElement == string.Empty) 
                      && (action.Msg == null || action.Msg == string.Empty))
                    continue;
                
               
                // The literal text "null" means remove the element; a null or empty TargetElement
                // means no replacement at all.
                if (action.TargetElement == "null")
                {                                
                    if (unit != null)
                    {
                        unit.SetElementEmpty();                    
                        if (unit.iData.elementData.IsEmpty())
                        {
                            MatrixUnit[row,col] = null;
                            unit.FadeOut(()=>{unit.DestroyUUnit(true);});
                        }
                    }                                                
                }
                else if (action.TargetElement != null && action.TargetElement != string.Empty)
                {
                    
                    // Replacement writes the new name into the floor data, destroys the old unit,
                    // spawns a unit for the name and places it as SpawnMap does.
                    ElementData target = _MapData.mapData[index];
                    target.element = action.TargetElement;
                   
                    if (unit != null)
                    {
                        MatrixUnit[row,col] = null;
                        unit.DestroyUUnit(false);                    
                    }
                    UUnit destUUnit = GlobalManager.DefaultCenter.GetUUnit (target.element);
                    if (destUUnit)
                    {
                        destUUnit.SetSrcElementData (target);
                        destUUnit.transform.SetParent (UnitLayer);
                        destUUnit.transform.localScale = Vector3.one;                        
                        destUUnit.transform.localPosition = GetPos(row,col);
                        
                        destUUnit.SetRowCol(row,col);                        
                        // Units are named by their flat index, matching the names SpawnMap gives.
                        destUUnit.name = index.ToString();
                    }                
                    MatrixUnit[row,col] =  destUUnit;
                    SaveToMap(destUUnit);                                
                }            
            }
            
            
            // Msg commands are compared by exact text, so at most one of the branches below
            // matches an action.
            if (action.Msg != null && action.Msg != string.Empty)
            {
                string MsgTmp = action.Msg;

                if (MsgTmp == "ItemHelp")
                {
                    GlobalManager.DefaultCenter.GetTools(Tools.help_book, -1);
                }
                if (MsgTmp == "holy_bottle") /*获得圣经*/
                {
                    GlobalManager.DefaultCenter.GetTools(Tools.holy_bottle, 1);
                }
                if (MsgTmp == "floor_23_wall")
                {
                    GlobalManager.DefaultCenter.AddFloor23wall();
                }
                if (MsgTmp == ("-hp"))
                {
                    GlobalManager.DefaultCenter.ChangeHeroHp(action.TargetIndex);
                    ShowMessage("受到巫师的攻击，扣除了" +action.TargetIndex + "的血量");
                }
                if (MsgTmp == ("halfhp"))
                {
                    GlobalManager.DefaultCenter.HalfHp();
                    ShowMessage("魔法警卫的伤害，扣除了一半的血量");
                }
                if (MsgTmp == "maze")
                {
                    // For example, TargetIndex -12 sends the hero to index 12, which is row 2, col
                    // 2.
                    int mazeIndex = -action.TargetIndex;
                    MazeFlyBack(mazeIndex);
                }
                if (MsgTmp == "resolvemaze")
                {
                    ResolveMaze();
                }
            }            
        }

        // Walls are reshaded once after all actions, so changes made by several actions are seen
        // together.
        AdjustWall();
    }


    public void doCallCondition(ConditionAction condition)
    {        
        // Conditions are combined with AND: the flag starts true, the first failing condition sets
        // it false and breaks, and then the yes or no action list runs. An empty or null condition
        // list runs the yes list.
        bool flag_check = true;
        if (condition.ListCondition != null)
        {        
            for (int i =0;i <condition.ListCondition.Count;i++)
            {
                Condition checkCondition = condition.ListCondition[i];
                // A condition with this Msg is skipped, so it never fails the check.
                if (checkCondition.Msg == "hoe_senior")
                    continue;
                if (checkCondition.Msg=="st_shield_state")
                {
                    // This condition passes only when StShieldState returns false; when it returns
                    // true the check fails.
                    flag_check = GlobalManager.DefaultCenter.StShieldState();
                    if (flag_check == true)
                    {                        
                        flag_check = false;     /*这个是为真  跳出*/
                        break;
                    }
                    else
                    {                        
                        flag_check = true;  /*这个是为假 跳出*/
                    }

                }
                else
                {
                    // Cell conditions test the unit at the flat index. "!" fails only when the
                    // cell's element equals TargetElement, so an empty cell always passes. "="
                    // passes when the cell is empty and TargetElement is empty, or when the
                    // element matches. Any other symbol passes.
                    int index = checkCondition.TargetIndex;
                    int row=0,col=0;
                    ConvertToRowCol(index,ref row,ref col);
                    UUnit unit = MatrixUnit[row,col];

                    
                    
                    IData tmpData = null;
                    if (unit != null)                
                        tmpData = unit.iData;                    

                    if (checkCondition.Symbol == "!")
                    {

                        
                        if (tmpData == null && checkCondition.TargetElement == string.Empty)
                        {
                            
                        }
                        else if (tmpData != null)
                        {
                            if (tmpData.elementData.element != checkCondition.TargetElement)
                            {                                
                            }
                            else
                            {
                                flag_check = false; 
                                break;
                            }
                        }                        
                    }
                    else if (checkCondition.Symbol == "=")
                    {
                        if (tmpData == null && checkCondition.TargetElement == string.Empty)
                        {

                        }
                        else if (tmpData != null && (tmpData.elementData.element == checkCondition.TargetElement))
                        {                        
                            
                        }
                        else
                        {
                            flag_check = false;                            
                            break;
                        }
                    }
                }
            }
        }

        if (flag_check)
        {
            
            doCallAction(condition.ListCallActionYes);
        }
        else
        {
                        
            doCallAction(condition.ListCallActionNo);
        }
    }

    public void doActionOtherLayer(CallAction action)
    {
        // For example, Msg "otherlayer5" leaves "5", so floor 5 is edited.
        string wantLayerStr= StringExtention.RemoveString(action.Msg,new string[]{"otherlayer",});
        int wantLayer = wantLayerStr.ToInt();
        Debug.Log("doActionOtherLayer   " + wantLayer );
        SMapData mapData = GetMapData(wantLayer);
        int index = action.TargetIndex;

        // The live matrix is not touched, so the change shows only when that floor is next spawned
        // from its data.
        ElementData data = mapData.mapData[index];

        // The literal "null" clears the cell to an empty element; any other value is written as
        // the new element name.
        if ( action.TargetElement == "null")
        {            
            if (data !=null)
                data.element = string.Empty;
        }
        else
        {
            data.element = action.TargetElement;
        }
        
        GlobalManager.DefaultCenter.SaveMapData(wantLayer,mapData);      

    }


    void doSpecialEvent(UUnit uUnit)
    {
        // The lock is held for the whole event and released either here, when no event data
        // exists, or when the queue runs out.
        flag_Moving = true;
        EventUnit = uUnit;
        ElementData data = uUnit.iData.elementData;
        string scenario= data.scenario;
        // The id is what follows "Event" in the scenario; for example, "Event7" gives 7.
        string eventStr = StringExtention.RemoveString(scenario,new string[]{"Event",});
        int ID = eventStr.ToInt();
        SpecialID = ID;
        SpecialEventData specialEvent = GlobalManager.DefaultCenter.GetSpecialEventData(ID);

        if (specialEvent == null)
        {
            flag_Moving = false;
            return;
        }

        ListEventSequeue = specialEvent.ListEventSequeue;

        #region "对于后面的修改不想影响源文件的需要深拷贝"
        using (Stream objectStream = new MemoryStream()) 
        {
            // BinaryFormatter needs every type in the step list to be serializable, or Serialize
            // throws.
            IFormatter formatter = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
            formatter.Serialize(objectStream, specialEvent.ListEventSequeue);
            objectStream.Seek(0, System.IO.SeekOrigin.Begin);
            ListEventSequeue = formatter.Deserialize(objectStream) as List<EventSequeue>;
            
        }
        #endregion


        // Consuming steps with RemoveAt later affects only this copy.
        doEventSequeue();        
        
        
    }
    void doEventSequeue()
    {
        // When no steps are left the event ends: the lock is released, the scenario is cleared,
        // the position and floor are saved and the event id is reported as complete.
        if (ListEventSequeue.Count == 0)
        {
            
            flag_Moving = false;
            EventUnit.iData.elementData.scenario= string.Empty;

            //产生的事情必须保存层数，方便更新            
            SaveHeroAndLayer();
            GlobalManager.DefaultCenter.CompleteEvent(SpecialID);
            
            GlobalManager.DefaultCenter.SaveMapData(CurrentMapIndex,_MapData);

            return;
        }
        // Steps are taken from the front; every event of a step starts in the loop below, and the
        // next step begins only when all of them have called EventComplete.
        EventSequeue eventSequeue = ListEventSequeue[0];
        ListEventSequeue.RemoveAt(0);
                
        // The count is set before any event starts. For a step with two events that finish at
        // once, the first brings it to 1 and the second to 0, which starts the next step during
        // this loop.
        EventCount = eventSequeue.ListEvent.Count;
        if (EventCount == 0)
            doEventSequeue();
        for (int i = 0 ;i < eventSequeue.ListEvent.Count ;i++)
        {
            SpecialEvent mSpecialEvent = eventSequeue.ListEvent[i];            
            doPerEvent(mSpecialEvent,EventComplete);
        }
    }
    /// <summary>
    /// A step with no events never calls this method; doEventSequeue goes on to the next step itself.
    /// </summary>
    void EventComplete()
    {
        // For example, with three events in the step, the third call brings the count to 0 and the
        // next step starts.
        EventCount--;
        if (EventCount == 0)
            doEventSequeue();
    }


    void doPerEvent(SpecialEvent special,CallBackFunction callBackFunction)
    {
        // A floor switch inside an event spawns with load=true, so the hero position comes from
        // saved state, not from the stairs. The step ends once the floor has spawned, and the lock
        // that the landing's AfterMover released is taken again.
        if (special.targetlayer != null && special.targetlayer != string.Empty)
        {
            int layer =special.targetlayer.ToInt();
            goMap(layer,true,()=>{flag_Moving = true; callBackFunction();});
            return;
        }

        // The stat branches set absolute values with Set methods, unlike goods pickups, which use
        // Change methods.
        if (special.special == "sword")
        {
            string sword = special.targetElement;
            Debug.Log("sword " + sword);
            GlobalManager.DefaultCenter.SetSword(sword);
            callBackFunction();
            return;        
        }
        else if (special.special == "shield")
        {   
            string shield = special.targetElement;
            Debug.Log("shield " + shield);
            GlobalManager.DefaultCenter.SetShield(shield);               
            callBackFunction();
            return;        
        }
        else if (special.special == "attack")
        {   
            int attack = special.targetIndex;
            Debug.Log("attack " + attack);
            GlobalManager.DefaultCenter.SetAttack(attack);
            callBackFunction();
            return;        
        }


        else if (special.special == "defense")
        {              
            int defense = special.targetIndex;
            Debug.Log("defense " + defense);
            GlobalManager.DefaultCenter.SetDefense(defense);
            callBackFunction();
            return;        
        }
        else if (special.special == "hp")
        {
            int hp = special.targetIndex;
            Debug.Log("hp " + hp);
            GlobalManager.DefaultCenter.SetHeroHp(hp);         
            callBackFunction();
            return;     
        }

        // The delay is checked before dark, light, sound and dialog, so an event with a positive
        // delay only waits and its other fields are ignored.
        if (special.delay > 0 )            
        {
            StartCoroutine(DelayCall(callBackFunction,special.delay));
            return;         
        }

        if (special.special == "dark")
        {        
            Dark(callBackFunction);
            return;        
        }
        else if ( special.special == "light")
        {        
            Light(callBackFunction);
            return;        
        }

        if (special.Sound != string.Empty)
        {
            AudioManager.SharedInstance.PlaySound(special.Sound);
            callBackFunction();
            return;
        }
        if (special.dialog != null && special.dialog.Count>0)
        {
            // Only the first DialogData is shown, and the panel calls the callback when it
            // finishes.
            dialoguePanel.ShowDialogueData(special.dialog[0],callBackFunction);
            return;
        }

        int index = special.targetIndex;
        int row=0,col=0;

        // For example, index 12 gives row 2, col 2; the branches below act on that cell.
        ConvertToRowCol(index,ref row,ref col);        
        UUnit unit = MatrixUnit[row,col];
                

        if (special.targetElement != null)
        {            
            if (special.targetElement == "hero")
            {                  
                // Moves the hero to the cell at once, without animation, and saves the new
                // position.
                uHero.transform.localPosition = GetPos(row,col);
                uHero.SetRowCol (row, col);
                SaveHeroAndLayer();
                callBackFunction();
                return;             
            }
            else if (special.targetElement == "null")
            {
                // An empty cell has nothing to remove.
                if (unit != null)
                {
                    // The floor data is not changed in this branch; only the live unit and the
                    // matrix cell are cleared.
                    unit.SetElementEmpty();
                    MatrixUnit[row,col] = null;                
                    unit.FadeOut(()=>{unit.DestroyUUnit(false);});
                }
            }
            else
            {
                // Unlike the same replacement in doCallAction, the new unit fades in and the floor
                // is not saved here; doEventSequeue saves _MapData when the sequence ends.
                ElementData target = _MapData.mapData[index];
                target.element = special.targetElement;

                if (unit != null)
                {
                    MatrixUnit[row,col] = null;
                    unit.DestroyUUnit(false);                    
                }
                UUnit destUUnit = GlobalManager.DefaultCenter.GetUUnit (target.element);
                if (destUUnit)
                {
                    destUUnit.SetSrcElementData (target);
                    destUUnit.transform.SetParent (UnitLayer);
                    destUUnit.transform.localScale = Vector3.one;                        
                    destUUnit.transform.localPosition = GetPos(row,col);
                    destUUnit.SetRowCol(row,col);                        
                    destUUnit.name = index.ToString();
                    destUUnit.FadeIn();
                }                
                MatrixUnit[row,col] =  destUUnit;
            }                     
            
            callBackFunction();
            return; 
        }
        else if (special.remove == true)
        {
            // The matrix cell is cleared even when empty, and the floor data is left unchanged.
            MatrixUnit[row,col] = null;
            if (unit != null)
            {
                unit.SetElementEmpty();
                unit.FadeOut(()=>{unit.DestroyUUnit(false);});

            }
            callBackFunction();
            return;
        }

        // MovetoIndex -1 means no move. Otherwise the source entry becomes a new empty
        // ElementData, and on arrival the unit is either removed or placed at the target with its
        // old data.
        if (special.MovetoIndex != -1)
        {
            ElementData OldElementData = _MapData.mapData[index];
            _MapData.mapData[index] = new ElementData(){element = string.Empty};

            MatrixUnit[row,col] = null;
            int targetRow = 0;
            int targetCol = 0;
            ConvertToRowCol(special.MovetoIndex,ref targetRow,ref targetCol );
            Vector3 destPos = GetPos(targetRow,targetCol);
            
            // Row and column change before the tween, so the unit reports its target while still
            // moving, while the matrix target cell is filled only on arrival.
            unit.SetRowCol(targetRow,targetCol);


            // The unit moves at constant speed over special.time seconds.
            Sequence sequenceMove = DOTween.Sequence().Append (unit.transform.DOLocalMove (destPos,special.time).SetEase(Ease.Linear));            
            sequenceMove.AppendCallback(()=>{
                if (special.moveCallBackRemove)
                {
                    unit.SetElementEmpty();
                    unit.FadeOut(()=>{unit.DestroyUUnit(false);});
                }
                else
                {
                    MatrixUnit[targetRow,targetCol] = unit;
                    _MapData.mapData[special.MovetoIndex] = OldElementData;
                }
                

                callBackFunction();
            });
        }
    }

    IEnumerator DelayCall(CallBackFunction callBackFunction,float delay)
    {
        // WaitForSeconds uses scaled game time, so a changed timeScale stretches or shortens the
        // delay.
        yield return new WaitForSeconds(delay);
        callBackFunction();
    }

    public void doDialog(UUnit unit,List<DialogData> ListDialog,DialogData data = null,CallBackFunction callBackFunction = null)
    {
        
        DialogData dialogData;
        // With no entry given, the dialog starts at the list's first DialogData; CompleteFight
        // instead passes a null list with an explicit entry.
        if (data == null)
        {
            dialogData = ListDialog[0];
        }    
        else
        {
            dialogData = data;
        }
        
        // The panel is told which unit is speaking before the dialog is set.
        dialoguePanel.TargetUnit = unit;
        dialoguePanel.SetDialogue(ListDialog,dialogData,callBackFunction);
        
    }

    public void doConditionDialog(ConditionDialog conditionDialog)
    {
        Debug.Log("doConditionDialog ~~~~~~");
        bool flag_check = false;
        // Only the "floor_23_wall" condition can be true; any other condition text shows the No
        // branch. Each branch starts at its list's first entry.
        if (conditionDialog.Condition == "floor_23_wall" && GlobalManager.DefaultCenter.floor23wallEnough())
        {
            flag_check = true;
        }

        if (flag_check)
        {
            Debug.Log("true####");
            dialoguePanel.SetDialogue(conditionDialog.ListCallActionYes, conditionDialog.ListCallActionYes[0]);
        }
        else
        {
            Debug.Log("false####");
            dialoguePanel.SetDialogue(conditionDialog.ListCallActionNo, conditionDialog.ListCallActionNo[0]);
        }
    }
    
    bool EventEnemy(int row,int col,CallBackFunction callBackFunction)
    {
        UUnit unit = MatrixUnit[row,col];
        IEnemy enemy=(IEnemy) unit.iData;
        

        // A unit with a dialog talks instead of fighting, and the step is blocked.
        if (unit.HasDialog())
        {
            unit.CallDialog();
            callBackFunction();
            return false;
        }  
        
        int harm=0;
        // FightResult also reports the expected damage in harm, which this handler does not use.
        if (!FightResult(enemy,ref harm))
        {
            ShowMessage("无法打败");
            callBackFunction();
            return false;
        }

        // The fight panel receives both CompleteFight and the lock-releasing callback; the hero
        // never steps onto the enemy cell, even after winning.
        fightPanel.SetFight(unit,CompleteFight,callBackFunction);
        
         
        return false;
    }

    void CompleteFight(UUnit unit,CallBackFunction callBackFunction)
    {                
        ElementData data = unit.iData.elementData;
        IEnemy enemy = (IEnemy)unit.iData;
        // DirectKill skips both the after-actions and the after-dialog.
        if (data.DirectKill())
        {   
         
        }
        else
        {
            if (data.afterAction != null && !data.afterAction.IsEmpty())
            {                                
                doCallAction(data.afterAction.ListCallAction);                
                if (data.afterAction != null && data.afterAction.ListConditionAction.Count > 0)
                {                     
                    for (int i =0;i < data.afterAction.ListConditionAction.Count;i++)
                    {                        
                        doCallCondition(data.afterAction.ListConditionAction[i]);
                        // The loop stops if an action run above has set afterAction to null.
                        if (data.afterAction == null)
                            break;
                    }
                }
            }

            if (data.dialogAfter!=null && !data.dialogAfter.IsEmpty())
            {                
                // With an after-dialog, the kill and the caller's callback wait until the dialog
                // closes.
                doDialog(unit,null,data.dialogAfter,()=>{
                                                            Kill(unit);
                                                            if (callBackFunction != null)
                                                                callBackFunction();
                                                        });
                
                return;
            }
        }

        // Null callbacks are allowed, as the explosive tool passes one.
        Kill(unit);
        if (callBackFunction != null)
            callBackFunction();
        
        
    }

    /*重新抽出来 为了给激活后的死亡重新走程序*/
    void Kill(UUnit unit)
    {
        // Removes a defeated enemy and pays its money. It is reached from CompleteFight, either at
        // once or after the after-dialog.
        IEnemy enemy=(IEnemy) unit.iData;
        
        unit.SetElementEmpty();
        if (unit.iData.elementData.IsEmpty())
        {
            MatrixUnit[unit.row,unit.col] = null;
        }

        // Emptiness is tested again when the fade ends, so a unit whose element was refilled
        // during the fade is not destroyed.
        unit.FadeOut(()=>{if (unit.iData.elementData.IsEmpty()){unit.DestroyUUnit(true);}});

        if (enemy.money > 0)
        {
            int AddMoney = enemy.money;
            string Message = "获得金币" + enemy.money.ToString();
            // Any value other than -1000 means the gold tool is held, which doubles the reward;
            // for example, money 10 pays 20.
            if (GlobalManager.DefaultCenter.HasTools(Tools.gold) != -1000)
            {
                AddMoney *=2;
                Message = "获得金币" + AddMoney + " 幸运币双倍金币";
            }
           
            ShowMessage(Message);
                    
            GlobalManager.DefaultCenter.ChangeMoney(AddMoney);        
        }
    }



    void InitMap()
    {
        MapCol= GlobalManager.DefaultCenter.MapCol;
        MapRow = GlobalManager.DefaultCenter.MapRow;
        GridSize = GlobalManager.DefaultCenter.GridSize;
        
        // The division is integer division before the multiply. With MapCol 13, MapRow 13 and
        // GridSize 0.5, cell (0,0) is at (-3,3) and cell (6,6) is at the origin.
        MapStartX = - MapCol / 2 *GridSize ;
        MapStartY =   MapRow / 2 * GridSize ;

        // Floor configs are loaded before any floor sprite is placed.
        InitFloor();
        
        // Each interior tile starts with the default floor sprite from Resources; SpawnMap swaps
        // the sprites per floor.
        for (int i =1;i< MapRow-1;i++)
        {
            for (int j =1 ;j< MapCol-1;j++)
            {
                GameObject go = new GameObject();
                SpriteRenderer spriteRenderer = go.AddComponent<SpriteRenderer>();
                spriteRenderer.sprite = Resources.Load<Sprite>("MapResources/floor");
                ListFloorInMap.Add(spriteRenderer);
                go.transform.SetParent(FloorLayer);                
                go.transform.localPosition = GetPos(i,j);
                go.transform.localScale = Vector3.one;
            }
        }
        /*边界*/
        for (int i =1; i< MapRow-1;i++)
        {            
            // Left and right edges cover only the interior rows, while the top and bottom rows
            // below span every column, so corner cells get the up or down sprite.
            GameObject go = new GameObject();
            SpriteRenderer spriteRenderer = go.AddComponent<SpriteRenderer>();
            spriteRenderer.sprite = BoundLeft;

            go.transform.SetParent(BoundyLayer);                
            go.transform.localPosition = GetPos(i,0);
            go.transform.localScale = Vector3.one;
        }
        for (int i =1; i < MapRow-1;i++)
        {
            GameObject go = new GameObject();
            SpriteRenderer spriteRenderer = go.AddComponent<SpriteRenderer>();
            spriteRenderer.sprite = BoundRight;
            
            go.transform.SetParent(BoundyLayer);                
            go.transform.localPosition = GetPos(i,MapCol-1);
            go.transform.localScale = Vector3.one;
        }
        for (int i =0; i< MapCol;i++)
        {
            GameObject go = new GameObject();
            SpriteRenderer spriteRenderer = go.AddComponent<SpriteRenderer>();
            spriteRenderer.sprite = BoundUp;
            
            go.transform.SetParent(BoundyLayer);                
            go.transform.localPosition = GetPos(0,i);
            go.transform.localScale = Vector3.one;
        }
        for (int i =0; i< MapCol;i++)
        {
            GameObject go = new GameObject();
            SpriteRenderer spriteRenderer = go.AddComponent<SpriteRenderer>();
            spriteRenderer.sprite = BoundDown;
            
            go.transform.SetParent(BoundyLayer);                
            go.transform.localPosition = GetPos(MapRow-1,i);
            go.transform.localScale = Vector3.one;
        }
            
        
        
    }    


    void InitFloor()
    {
        string ConfigurePath = FloorConfigurePath;
        // Floor configs must exist for indices 0 to 50, or the load throws. Floor index
        // CurrentMapIndex selects one of them.
        for (int i =0; i <= 50; i++)
        {
            // The path is FloorConfigurePath followed by the index, and each list position equals
            // its floor index.
            string readPath = ConfigurePath + i.ToString();
            TextAsset configure =  Resources.Load(readPath) as TextAsset;
            string json = configure.text;

            MapFloor data = JsonUtility.FromJson<MapFloor>(json);
            ListMapFloor.Add(data);
        }

    }

    Vector3 GetPos(int row,int col)
    {
        // Columns grow to the right and rows grow downward. For example, with start (-3,3) and
        // size 0.5, cell (2,3) is at (-1.5, 2, 0).
        return new Vector3(MapStartX+col*GridSize,
                            MapStartY-row*GridSize,
                            0) ;
    } 

    void ConvertToRowCol(int index,ref int row,ref int col)
    {
        // Flat indices cover the interior only, and +1 skips the border. For example, index 0
        // gives (1,1), 11 gives (2,1) and 120 gives (11,11).
        row = index/11 + 1;
        col = index%11 + 1;
        
    }


    /// <summary>
    /// This is the inverse of ConvertToRowCol. It strips the border offset before flattening, so
    /// (2,2) gives (1*11)+1 = 12. It only holds for interior cells.
    /// </summary>
    int ConvertRowColToSrcMap(int row,int col)
    {
        row--;
        col--;
        return row * 11 + col;
    }

    public void StartGame()
    {
        // The saved floor is spawned with Load true, so the hero's position and facing come from
        // saved state, and the HUD is told to refresh.
        CurrentMapIndex = GlobalManager.DefaultCenter.GetLayer();
        SpawnMap(readSrcMap.ListMap[CurrentMapIndex],StairType.UpStair,true);    
        NotificationDelegateCenter.DefaultCenter.dispatchEvent(MsgEvent.MsgReflashHUD);
    }

    IEnumerator TestSpawnMap()
    {
        yield return new WaitForSeconds(0.1f);
        // This does the same as StartGame after 0.1 s, without the HUD refresh.
        CurrentMapIndex = GlobalManager.DefaultCenter.GetLayer();
        SpawnMap(readSrcMap.ListMap[CurrentMapIndex],StairType.UpStair,true);    
    }
    public void NextMap(CallBackFunction callBackFunction)
    {
        CurrentMapIndex ++ ;
        // Wraps past the last floor; with 51 maps, going up from 50 gives floor 0.
        CurrentMapIndex %=readSrcMap.ListMap.Count;
        SpawnMap(readSrcMap.ListMap[CurrentMapIndex],StairType.UpStair,false,callBackFunction);
    }

    public void LastMap(CallBackFunction callBackFunction)
    {
        CurrentMapIndex--;
        if (CurrentMapIndex < 0)
        {
            // Going down from floor 0 wraps to the last floor.
            CurrentMapIndex = readSrcMap.ListMap.Count - 1;
        }
        SpawnMap(readSrcMap.ListMap[CurrentMapIndex],StairType.DownStair,false,callBackFunction);
    }

	public void gotMap()
	{
		CurrentMapIndex = TextMapLayer.text.ToInt();
		// A negative modulo result is shifted up; with 51 maps, "-1" gives -1 and then 50.
		CurrentMapIndex%=readSrcMap.ListMap.Count;
		if (CurrentMapIndex < 0)
			CurrentMapIndex += readSrcMap.ListMap.Count;
		SpawnMap(readSrcMap.ListMap[CurrentMapIndex],StairType.UpStair,false);    
	}
    public void goMap(int layer,bool load = false,CallBackFunction callBackFunction = null)
    {
        // When layer equals the current floor it returns at once, and callBackFunction is not
        // called.
        if (CurrentMapIndex == layer)
            return;
        
        StairType stairType;
        // Going to a lower index places the hero at the down-stair position, and a higher index
        // uses the up-stair position.
        if (CurrentMapIndex > layer)             
        {
            stairType = StairType.DownStair;
        }
        else
        {
            stairType = StairType.UpStair;
        }
        
                
        CurrentMapIndex = layer;
        CurrentMapIndex%=readSrcMap.ListMap.Count;
        SpawnMap(readSrcMap.ListMap[CurrentMapIndex],stairType,load,callBackFunction);
    }

    public int GetMapLayer()
    {
        return CurrentMapIndex;
    }

    SMapData GetMapData(int Layer)
    {
        return readSrcMap.ListMap[Layer];
    }

    void SpawnMap(SMapData MapData,StairType stairType,bool Load = false,CallBackFunction callBackFunction = null)
    {   
        // The text field shows the new index at once, before the dark panel transition finishes.
        TextMapLayer.text = CurrentMapIndex.ToString();
        // Everything below runs in the dark panel's callback, in this order: swap data, clean, set
        // floor sprites, spawn units, reshade walls, place the hero, call back, then change music.
        DarkLayer(Load,CurrentMapIndex,()=>
        {
            _MapData = MapData;        

            
            CleanMap();
                
            
            // Only 51 floor configs are loaded, so CurrentMapIndex selects one of entries 0 to 50;
            // ListRes must have an entry for every interior renderer.
            MapFloor tmpFloor = ListMapFloor[CurrentMapIndex];
            for (int i =0; i < ListFloorInMap.Count; i++)
            {   
                SpriteRenderer spriteRenderer = ListFloorInMap[i];
                int index = tmpFloor.ListRes[i];
                spriteRenderer.sprite = ListFloor[index];
                
            }
            
            for (int i =0; i < MapData.mapData.Count; i ++)
            {
                

                ElementData data =MapData.mapData[i];          
                
                int row = 0;
                int col = 0;

                // Empty entries are skipped, so their cells stay null after CleanMap.
                if (data.IsEmpty())
                    continue;
                ConvertToRowCol(i,ref row,ref col);

                UUnit uUnit = GlobalManager.DefaultCenter.GetUUnit (data.element);
                if (uUnit)
                {
                    uUnit.SetSrcElementData (data);
                    uUnit.transform.SetParent (UnitLayer);                
                    uUnit.transform.localScale = Vector3.one;                        
                    uUnit.transform.localPosition = GetPos(row,col);
                    uUnit.SetRowCol(row,col);                    
                    uUnit.name = i.ToString();
                }                
                // The matrix receives whatever GetUUnit returned for the element name.
                MatrixUnit[row,col] = uUnit;
            }
            AdjustWall();
            

            


            // Arriving by stairs places the hero on the stair position and saves the floor and
            // cell. Loading restores the saved cell and facing, then runs AfterMover as if the
            // hero had just stepped there.
            if (Load == false)
            {
                int stairRow = 0;
                int stairCol = 0;
                if (stairType == StairType.UpStair)
                {   
                    GetUpPos(ref stairRow,ref stairCol);              
                }
                else
                {
                    GetDownPos(ref stairRow,ref stairCol);                
                }
                Vector3 destPos = GetPos(stairRow,stairCol);
                uHero.transform.localPosition = destPos;
                uHero.SetRowCol(stairRow,stairCol);
                GlobalManager.DefaultCenter.SetLayer(CurrentMapIndex);
                GlobalManager.DefaultCenter.SetRowCol(stairRow,stairCol);
            }
            else
            {
                int row = GlobalManager.DefaultCenter.GetHeroRow();
                int col = GlobalManager.DefaultCenter.GetHeroCol();
                MoveDirecion moveDirecion = GlobalManager.DefaultCenter.GetHeroDirection();

                Vector3 destPos = GetPos(row,col);

                uHero.transform.localPosition = destPos;
                uHero.SetRowCol(row,col);
                uHero.SetHeroDirection(moveDirecion);
                AfterMover();

            }



            if (callBackFunction!=null)
            {
                // The caller's callback runs before the music change.
                callBackFunction();
            }
            string bgMusic = _MapData.bgMusic;
            // Only the file name without its folder and ".mp3" is kept; for example,
            // "music/theme.mp3" gives "theme". The track restarts only when that name differs from
            // the one playing.
            bgMusic = bgMusic.Substring(bgMusic.LastIndexOf("/") + 1 );
            bgMusic = StringExtention.RemoveString(bgMusic,new string[]{".mp3"});
            Debug.Log("bgMusic" + bgMusic);
            if (bgMusic != AudioManager.SharedInstance.BGName)
                AudioManager.SharedInstance.PlayMusic(bgMusic,true,AudioManager.BGMVolume);

        });
        
    }    


    public void AdjustWall()
    {
        Debug.Log("AdjustWall");  
        // A wall whose cell below holds a wall or a door gets the high shape, and otherwise the
        // low shape. For example, a wall at (3,4) above a wall at (4,4) becomes high.
        for (int i =0; i < MapRow;i++)
        {                        
            for (int j =0; j < MapCol;j++)
            {                
                UUnit tmpUnit = MatrixUnit[i,j];
                if (tmpUnit == null)
                    continue;
                if (!IsWall(tmpUnit))
                    continue;
                // Walls whose lower neighbour would be in the bottom border row or beyond are
                // skipped and keep their current shape.
                if (i+1 >= MapRow - 1)
                    continue;

                {
                    UUnit bottomUnit = MatrixUnit[i+1,j];
                    if (IsWall(bottomUnit))
                    {                                                                   
                        tmpUnit.SetHighWall();
                    }              
                    else    
                    {
                        if (IsDoor(bottomUnit))
                        {
                            tmpUnit.SetHighWall();
                        }                                                       
                        else
                        {
                            tmpUnit.SetLowWall();
                        }
                    } 
                }
            }
        }
    }

    bool IsWall(UUnit unit)
    {
        if (unit == null)
            return false;
        // Only the element named "wall" counts among wall-type units, plus the door-type
        // "brown_fake_wall"; other wall elements count as not a wall here.
        if (unit.iData.elementType == ElementType.wall && unit.iData.elementData.element == "wall")
            return true;        
        if (unit.iData.elementType == ElementType.door && unit.iData.elementData.element == "brown_fake_wall")
            return true;        
        return false;
        
    }
    bool IsDoor(UUnit unit)
    {
        if (unit == null)
            return false;
        if (unit.iData.elementType == ElementType.door)
            return true;
        return false;

    }

    public void SaveHeroAndLayer()
    {
        // Stores the floor, cell and facing in GlobalManager; SpawnMap with Load true restores
        // them from there.
        GlobalManager.DefaultCenter.SetLayer(CurrentMapIndex);
        GlobalManager.DefaultCenter.SetRowCol(uHero.row,uHero.col);        
        GlobalManager.DefaultCenter.SetDirection(uHero.HeroDirection);            
    }

    public void SaveToMap(UUnit uUnit)
    {
        // The unit's element data is written back at its flat index, and the whole floor is saved;
        // for example, a unit at (2,2) writes index 12.
        int index = ConvertRowColToSrcMap(uUnit.row,uUnit.col);        
        _MapData.mapData[index] = uUnit.iData.elementData; 
        GlobalManager.DefaultCenter.SaveMapData(CurrentMapIndex,_MapData);
    }

    void CleanMap()
    {
        // Only unit and wall layers are cleared; the floor tiles and border built in InitMap are
        // kept.
        CleanLayer(UnitLayer);
        CleanLayer(WallLayer);
        for (int i=0;i < MapRow;i ++)
        {
            for (int j =0;j < MapCol;j ++)
            {
                MatrixUnit[i,j] = null;
            }
        }
    }    
    void CleanLayer(Transform layer)
    {
        for (int i = layer.childCount - 1; i >=0  ; i--) 
        {            
            Transform tmp = layer.GetChild(i);            
            // Detaching first empties the layer at once, because Destroy only removes the object
            // at the end of the frame, so units spawned in the same frame are not mixed with dying
            // ones.
            tmp.SetParent(null);
            UnityEngine.Object.Destroy(tmp.gameObject);            
        }
    }

	void GetDownPos(ref int row,ref int col)
	{
        // With no floor data, row and col are left as the caller set them.
        if (_MapData == null)
            return;

        StairsData tmp = _MapData.downPosition;
        tmp.Dump();
        // Stair data is zero-based over the interior, with x as column and y as row; +1 adds the
        // border. For example, x 0 and y 10 give row 11, col 1.
        row = tmp.y;
        col = tmp.x;
        row = row +1;
        col = col +1;
	}
    void GetUpPos(ref int row,ref int col)
    {      
        if (_MapData == null)
            return;  
        StairsData tmp = _MapData.upPosition;     
        tmp.Dump();
        row = tmp.y;
        col = tmp.x;
        row = row +1;
        col = col +1;        

    }

    public bool IsSideStair()
    {             
        // True when any of the four orthogonal neighbours is one of the three stair types; the
        // swing up and swing down tools require this.
        int row =uHero.row;
        int col = uHero.col;
        if (isSideStair(row+1,col))
            return true;
        if (isSideStair(row-1,col))
            return true;        
        if (isSideStair(row,col+1))
            return true;        
        if (isSideStair(row,col-1))            
            return true;        
        return false;
        
    }
    bool isSideStair(int row,int col)
    {        
        if (row<0 || row >= MapRow || col<0 || col >= MapCol)
            return false;
        UUnit unit = MatrixUnit[row,col];
        if (unit == null)
            return false;
        if (unit.iData.elementType == ElementType.stair || 
            unit.iData.elementType == ElementType.stairUp ||
            unit.iData.elementType == ElementType.stairDown)
            return true;
        
        return false;
    } 


    public UUnit GetSymmetryUnit()
    {
        int row = uHero.row;
        int col = uHero.col;
        // Reflects the hero through the centre of the board. With MapRow 13, (2,3) maps to (10,9);
        // MapRow is used for the column as well.
        row = MapRow -row - 1;
        col = MapRow - col - 1;
        
        return MatrixUnit[row,col];

    }

    public List<UUnit> GetEnemyList()
    {   
        // Keeps one unit per enemy kind, the first in row-major order, and the list is rebuilt
        // from scratch on each call.
        ListEnemy.Clear();
        for (int i =0; i < MapRow; i ++)
        {
            for (int j = 0; j < MapCol; j++)
            {
                UUnit unit = MatrixUnit[i,j];
                if (unit == null)
                    continue;
                if (unit.iData == null)
                    continue;
                if (unit.iData.elementType == ElementType.enemy)
                {
                    if (HasEnemy(unit.iData.elementData.element))
                    {
                        
                        continue;
                    }
                    else
                        ListEnemy.Add(unit);
                }
            }
        }
        return ListEnemy;
    }

    bool HasEnemy(string EnemyName)
    {   
        bool flagContain = false;

        // Names containing "magic_dragon" or "big_squid" are grouped, so two different names that
        // both contain "big_squid" count as one kind.
        if (EnemyName.Contains("magic_dragon"))
        {
            EnemyName = "magic_dragon";
            flagContain=true;
        } 
        if (EnemyName.Contains("big_squid"))
        {
            EnemyName = "big_squid";
            flagContain = true;
        } 


        for (int i=0;i<ListEnemy.Count;i++)
        {
            UUnit unit = ListEnemy[i];            
            if (unit.iData.elementData.element == EnemyName)
                return true;
            
            if (flagContain&&unit.iData.elementData.element.Contains(EnemyName))
                return true;
        }
        return false;
    }
    

    void Dark(CallBackFunction callBack)
    {
        // The panel is activated and faded to black; Light fades it to full transparency without
        // activating it.
        darkPanel.gameObject.SetActive(true);
        darkPanel.ChangeColor(Color.black,callBack,false);
    }
    void Light(CallBackFunction callBack)
    {   
        Color destColor = new Color(0,0,0,0);
        darkPanel.ChangeColor(destColor,callBack,true);
    }
    void DarkLayer(bool first,int layerIndex,CallBackFunction callBackFunction)
    {
        
        // The panel runs the floor transition and calls back when it is time to build the floor;
        // first is SpawnMap's Load flag.
        darkPanel.DarkLayer(first,layerIndex,callBackFunction);            
        
    }


    public void ShowMessage(string Message)
    {
        // Uses the shared table, so a message replaces any earlier one in the same dispatch slot.
        hashtable["message"]= Message; 
        NotificationDelegateCenter.DefaultCenter.dispatchEvent(MsgEvent.MsgMessage,hashtable);
    }

    /*计算战斗结果 true 为胜利*/
    public bool FightResult(IEnemy enemy, ref int Harm)
    {   
        // Hero attack is doubled when the enemy names a tool and HasTools returns anything but
        // -1000.
        int attackMultiplier = 1;
        if (enemy.toolsDoubleHarm != Tools.none)
        {
            int count = GlobalManager.DefaultCenter.HasTools(enemy.toolsDoubleHarm);            
            if (count != -1000)
            {
                attackMultiplier = 2;
            }
        }
        
        int heroHp = GlobalManager.DefaultCenter.GetHeroHp();
        // Damage per hit is attack minus the other side's defense, and enemy damage is clamped at
        // 0. For example, hero attack 20, defense 5, hp 100 against enemy hp 50, attack 15,
        // defense 10 gives 10 each way.
        int HeroHarm = GlobalManager.DefaultCenter.GetAttack()*attackMultiplier - enemy.defense;
        
        /*破防*/
        int EnemyHarm = enemy.attack - GlobalManager.DefaultCenter.GetDefense();

        // A hero who cannot pass the enemy's defense always loses.
        if (HeroHarm <=0 )
            return false;
        if (EnemyHarm <= 0)
            EnemyHarm = 0;
        
        
        // Hits needed, rounded up. In the example, the hero needs 50/10 = 5 hits and the enemy
        // needs 100/10 = 10.
        int HeroHit = GetUpInt((enemy.hp*1.0f) / HeroHarm);        
        int EnemyHit;
        if (EnemyHarm > 0)
        {
            EnemyHit = GetUpInt((heroHp*1.0f)/EnemyHarm);
        }
        else
        {
            // An enemy that cannot hurt the hero means a win with zero damage.
            EnemyHit = -1;              /*最后一刀不减血*/
            
            Harm = 0;
            return true;
            
        }
        
        
        
        if (enemy.first == 1)
        {
            // When the enemy strikes first, the hero takes HeroHit hits: in the example 5 <= 11,
            // so Harm is 50.
            if (HeroHit <= EnemyHit + 1)
            {
                Harm = HeroHit * EnemyHarm; 
                return true;
            }
            return false;
        }

        // Otherwise the hero takes HeroHit-1 hits: in the example 5 <= 10, so Harm is 40.
        if ((HeroHit <= EnemyHit))
        {
            Harm = (HeroHit-1)*EnemyHarm;               
            return true;                    
        }
        return false;
    }

    public int GetUpInt(float value)
    {        
        // A ceiling with a 0.0001 tolerance: 5.0 gives 5, 5.2 gives 6 and 5.00005 gives 5.
        if (Mathf.Abs(value - (int) value) >0.0001f)
            return (int) value + 1;
        return (int) value;
    }


    public void UseTools(Tools toolID,string Message,string CanUseMessage)
    {   
        // Branches that cannot act show CanUseMessage and return before the tool is consumed.
        // snow, holy_bottle, yellow_big_key and kraft always reach consumption, even if nothing
        // was affected.
        if (toolID == Tools.snow)
        {
            List<UUnit> ListWall = GetAllWall();
            for (int i =0;i < ListWall.Count;i++)
            {
                UUnit unit=  ListWall[i];
                IWall wall =(IWall) unit.iData;
                // Snow opens only walls whose SnowDestory is 1, each through the fade-and-destroy
                // path of OpenWall.
                if (wall.SnowDestory == 1)
                {
                    OpenWall(unit);
                }
            }
        }
        if (toolID == Tools.holy_bottle)/*圣瓶*/
        {
            GlobalManager.DefaultCenter.HolyHp();
        }

        if (toolID == Tools.hoe_senior)
        {
            // The senior hoe acts only on the cell the hero faces, and only on a wall whose
            // canToolDestory is 1.
            UUnit unit = GetFaceUnit();
            if (unit == null)
            {
                ShowMessage(CanUseMessage);
                return;
            }
            bool flagOpen = false;
            IData data=unit.iData;
            if (data.elementType == ElementType.wall)
            {
                IWall wall =(IWall) data;
                if (wall.canToolDestory == 1) 
                {
                    OpenWall(unit);
                    flagOpen = true;
                }
            }
            
            if (!flagOpen)
            {
                ShowMessage(CanUseMessage);
                return;
            }
        }
        

        if (toolID == Tools.explosive)
        {
            int row = uHero.row;
            int col = uHero.col;
            bool flagOpen = false;
            // Every non-boss enemy among the four neighbours goes through CompleteFight with no
            // callback, so after-actions and after-dialogs still run for each.
            List<UUnit> ListRoundUnit = GetRoundUnit(row,col);

            for (int i =0;i < ListRoundUnit.Count;i ++)
            {
                UUnit unit= ListRoundUnit[i];
                IData data = unit.iData;
                if (data.elementType == ElementType.enemy)
                {
                    IEnemy enemy = (IEnemy) data;
                    if (enemy.boss == 0)
                    {
                        CompleteFight(unit,null);
                        flagOpen = true;
                    }
                }
            }

            if (!flagOpen)
            {
                ShowMessage(CanUseMessage);
                return;
            }
        }
        if (toolID == Tools.swing)
        {
            // The hero moves to the mirrored cell only when that cell is empty, and is placed
            // there without animation or saving.
            UUnit symmetryUnit = GetSymmetryUnit();
            if (symmetryUnit != null)
            {                
                /*不为空*/                
                ShowMessage(CanUseMessage);
                return;
            }   
            else
            {                
                int row = uHero.row;
                int col= uHero.col;
                row = MapRow - row -1;
                col = MapRow - col - 1;
                uHero.SetRowCol(row,col);
                uHero.transform.localPosition = GetPos(row,col);

            }              
        }   
        if (toolID == Tools.swing_down)
        {
            if (IsSideStair())
            {                       
                // This path does not take the lock; the callback clears it after the new floor
                // spawns.
                LastMap(()=>{flag_Moving = false;});
            }
            else
            {            
                ShowMessage(CanUseMessage);
                return;
            } 
        }
        if (toolID == Tools.swing_up)
        {
            if (IsSideStair())
            {                                   
                NextMap(()=>{flag_Moving = false;});
            }
            else
            {            
                ShowMessage(CanUseMessage);
                return;
            }
        }
        if (toolID == Tools.yellow_big_key)
        {
            // Opens every yellow-key door on the floor without using keys, and with no callback.
            List<UUnit> ListDoor = GetLayerDoor(OpenDoor.KeyYellow);
            for (int i =0 ; i < ListDoor.Count;i++)
            {
                UUnit doorUnit = ListDoor[i];
                OpenDoorUnit(doorUnit,null);                
            }
        }   
        if (toolID == Tools.kraft)
        {
            List<UUnit> ListWall = GetAllWall();
            for (int i =0;i < ListWall.Count;i++)
            {
                UUnit unit=  ListWall[i];
                IWall wall =(IWall) unit.iData;
                // Kraft opens every wall whose canToolDestory is non-zero.
                if (wall.canToolDestory == 0) 
                {
                    continue;
                }
                OpenWall(unit);
                
            }
        }

        // The tool is consumed only after its effect has applied, then the success message is
        // shown.
        GlobalManager.DefaultCenter.UseTools(toolID);
        ShowMessage(Message);
    }
}
