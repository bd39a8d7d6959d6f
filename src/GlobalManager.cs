/*
 * Central game-state singleton. Awake publishes the instance through DefaultCenter, resolves the
 * save paths, reads slot flags, RMB and sound from PlayerPrefs, and gathers the IRead config
 * sources. Play runs from the auto folder: StartNewGame fills it with fresh data, LoadGame reads
 * the auto save or copies a slot into it, a coroutine started once calls AutoSave on a timer, and
 * SaveGame copies the folder back into a numbered slot. Map changes wait in a queue until AutoSave
 * writes them. Most other methods forward to CurrentSaveData.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.IO;
using JalvaTia;
using System;

public class GlobalManager : MonoBehaviour
{
    public bool SaveClean = false;
    public string SaveDirectory;
    public string AutoSavePath;
    public int MaxSaveCount = 10;//最大存档数目
    /// <summary>
    /// One digit per save slot, with 0 meaning empty. It is used when PlayerPrefs holds no BitSave
    /// string or when SaveClean is set.
    /// </summary>
    private string DefaultValue = "0000000000";

    [Header("人民币代币")]
    [Space(2)]
    public int RMB = 0;
    /// <summary>
    /// Balance used when PlayerPrefs has no RMB entry. The balance itself is kept in PlayerPrefs,
    /// not in SData, so every slot shares it and a new game keeps it.
    /// </summary>
    public int RMBDefaultValue = 100;
    public int CurrentID = 0;
    public SData CurrentSaveData;
    public float SaveInterval;

    [Space(6)]
    public int Sound = 1;
    [Space(2)]
    public IReadSrcUnit readSrcUnit;
    public IReadSrcMap readSrcMap;
    /// <summary>
    /// Slot flags parsed from BitSave, one entry per slot up to MaxSaveCount. GetSData and
    /// LoadSaveData treat a 0 entry as no save.
    /// </summary>
    public List<int> ListSaveID = new List<int>();
    private List<SMapData> ListWaitSaveData = new List<SMapData>();

    public GameObject PrefabUnit;

    public float GridSize;
    public int MapRow;
    public int MapCol;
    public float MoveTime;

    [Header("角色动画间隔")]
    public float RoleAnimationRate = 1;

    [Header("不允许通过的类别")]
    public List<ElementType> ListBlockElement = new List<ElementType>();
    public static string ConfigDataEncryptKey = "CHANGEME";
    /// <summary>
    /// 存档的加密Key
    /// </summary>
    public static string DataEncryptKey = string.Empty;

    /// <summary>
    /// The key is the device identifier, cached on first use, so save files encrypted on one device
    /// do not decrypt on another; they read as no save.
    /// </summary>
    public static string GetDataEncryptKey()
    {
        if (DataEncryptKey == string.Empty)
        {
            try
            {
                DataEncryptKey = SystemInfo.deviceUniqueIdentifier;
            }
            catch (Exception e)
            {
                DataEncryptKey = "CHANGEME";
            }
        }
        return DataEncryptKey;
    }

    [Header("新配置的读取")]
    public Transform ReadParent;
    public IReadHeroMove readHeroMove;
    public IReadSpecialEvent readSpecialEvent;
    public List<IRead> ListRead = new List<IRead>();

    /// <summary>
    /// Set only in Awake, so DefaultCenter returns null before that runs, and a second
    /// GlobalManager would replace the first.
    /// </summary>
    private static GlobalManager instance;

    public static GlobalManager DefaultCenter
    {
        get
        {
            return instance;
        }
    }

    void Awake()
    {
        instance = this;
        // The inspector value is appended as it stands, with no separator added. AutoSavePath and
        // every slot path are built on the result.
        SaveDirectory = Application.persistentDataPath + SaveDirectory;
        AutoSavePath = SaveDirectory + "/auto";
        // InitSave needs AutoSavePath set first, since it creates that folder.
        InitSave();
        InitReadList();
    }

    void Start()
    {

    }


    public void StartNewGame()
    {
        ListWaitSaveData.Clear();
        // NewSaveData empties the auto folder and builds fresh data at layer 1 before the map
        // source is pointed at it.
        NewSaveData();
        //切换地图文件的储存位置
        readSrcMap.LoadData(CurrentSaveData.saveDirectory);
        IGameManager.DefaultCenter.StartGame();
        // An immediate AutoSave writes the new data to disk. The CorSave guard keeps a single
        // timer loop running however many games are started.
        AutoSave();
        if (CorSave == null)
        {
            CorSave = StartCoroutine(AutoSaveData());
        }
    }

    public void LoadGame(int index, CallBackFunction callBackFunction = null)
    {
        ListWaitSaveData.Clear();
        // A negative index selects the auto save; any other value is a slot number.
        if (index < 0)
        {
            LoadAutoData();
        }
        else
        {
            LoadSaveData(index);
        }
        if (CurrentSaveData == null)
        {
            return;
        }
        //切换地图文件的储存位置
        readSrcMap.LoadData(CurrentSaveData.saveDirectory);
        IGameManager.DefaultCenter.StartGame();
        NotificationDelegateCenter.DefaultCenter.dispatchEvent(MsgEvent.MsgStartGame);
        if (callBackFunction != null)
        {
            callBackFunction();
        }

        if (CorSave == null)
        {
            CorSave = StartCoroutine(AutoSaveData());
        }
    }
    public void SaveGame(int index)
    {

        if (CurrentSaveData == null)
        {
            Debug.Log("无法保存");
            return;
        }
        // Flushes the current data and queued maps into the auto folder first, so the copy below
        // holds the latest state.
        AutoSave();//强制保存一次
        string path = SaveDirectory + "/" + index.ToString();
        Debug.Log("SaveInZone directory:" + path);

        if (!Directory.Exists(path))
        {
            Directory.CreateDirectory(path);
        }
        DeleteFile(path);
        CopyFileFromDirectory(AutoSavePath, path);

        Debug.Log("SaveGame " + index + " 保存成功");
        // Marks the slot as used in BitSave so that GetSData and LoadSaveData will read it.
        SaveInPlayerPrefs(index, 1);
        NotificationDelegateCenter.DefaultCenter.dispatchEvent(MsgEvent.MsgReflashSaveLoad);
    }
    public void DeleteGame(int index)
    {
        string path = SaveDirectory + "/" + index.ToString();
        Debug.Log("DeleteGame directory:" + path);
        DeleteFile(path, true);
        SaveInPlayerPrefs(index, 0);
        NotificationDelegateCenter.DefaultCenter.dispatchEvent(MsgEvent.MsgReflashSaveLoad);
    }

    #region 配置类型
    private void InitReadList()
    {
        // Only direct children are scanned, in hierarchy order, and that order decides which
        // source wins in GetDataWithElementName. A child without an IRead fails the Unity object
        // check and is skipped.
        for (int i = 0; i < ReadParent.childCount; i++)
        {
            IRead iRead = ReadParent.GetChild(i).GetComponent<IRead>();
            if (iRead)
            {
                ListRead.Add(iRead);
            }
        }
    }
    #endregion


    #region 存读档
    private void InitSave()
    {
        CreateAutoSavePath();
        string s = PlayerPrefs.GetString("BitSave", DefaultValue);
        // SaveClean only ignores the stored flags for this run. PlayerPrefs keeps them until
        // SaveInPlayerPrefs rewrites the string.
        if (SaveClean)
        {
            s = DefaultValue;
        }
        // A stored string shorter than MaxSaveCount leaves the extra slots at 0, and characters
        // past MaxSaveCount are ignored. For example, "1010" with ten slots gives 1,0,1,0 followed
        // by six zeros.
        for (int i = 0; i < MaxSaveCount; i++)
        {
            int value = 0;
            if (i < s.Length)
            {
                char c = s[i];
                value = (int)Char.GetNumericValue(c);

            }
            ListSaveID.Add(value);
        }

        RMB = PlayerPrefs.GetInt("RMB", RMBDefaultValue);


        Sound = PlayerPrefs.GetInt("Sound", 1);
        // Passing false applies the stored mute state without flipping or saving it.
        changeSound(false);
    }

    private void SaveInPlayerPrefs(int index, int value)
    {
        // An index past the list is ignored and nothing is written.
        if (index >= ListSaveID.Count)
        {
            return;
        }
        ListSaveID[index] = value;
        // The whole string is rebuilt from every flag. For example, flags 1,0,0 with index 2 set
        // to 1 give "101".
        string s = "";
        for (int i = 0; i < ListSaveID.Count; i++)
        {
            s += ListSaveID[i];
        }
        PlayerPrefs.SetString("BitSave", s);
    }

    public bool HasSaveData()
    {
        // Only numbered slots count; the auto save is not checked. Each slot's file is read and
        // parsed in turn until one succeeds.
        for (int i = 0; i < MaxSaveCount; i++)
        {
            if (GetSData(i) != null)
            {
                return true;
            }
        }
        return false;
    }
    /// <summary>
    /// Returns null for an empty flag or a missing or unreadable file; index must be below
    /// MaxSaveCount unless it is negative.
    /// </summary>
    public SData GetSData(int index)
    {
        // A negative index reads the auto folder and skips the slot flag check.
        if (index < 0)
        {
            string AutoLoadPath = AutoSavePath + "/data.json";
            if (!File.Exists(AutoLoadPath))
            {
                Debug.Log("没有对应的文件夹");
                return null;
            }
            string jsonStr = File.ReadAllText(AutoLoadPath);

            SData sData = null;
            try
            {
                // Decryption is tried first. If its result parses to null, the raw text is parsed
                // as plain JSON.
                sData = JsonUtility.FromJson<SData>(Common.Cryptography.CypherHelper.Decrypt(jsonStr, GetDataEncryptKey()));
                if (sData == null)
                {
                    sData = JsonUtility.FromJson<SData>(jsonStr);
                }
            }
            catch (Exception e)
            {
                // Not this device's cipher: a plain JSON file still reads, anything else is no save.
                try
                {
                    sData = JsonUtility.FromJson<SData>(jsonStr);
                }
                catch (Exception)
                {
                    return null;
                }
            }
            return sData;
        }
        // The BitSave flag is checked before the file, so a file left in a slot whose flag is 0
        // still reads as no save.
        if (ListSaveID[index] == 0)
        {
            return null;
        }

        string path = SaveDirectory + "/" + index.ToString() + "/data.json";
        if (!File.Exists(path))
        {
            return null;
        }

        string jsonStrs = File.ReadAllText(path);
        SData sDatas = null;
        try
        {
            sDatas = JsonUtility.FromJson<SData>(Common.Cryptography.CypherHelper.Decrypt(jsonStrs, GetDataEncryptKey()));
            if (sDatas == null)
            {
                sDatas = JsonUtility.FromJson<SData>(jsonStrs);
            }
        }
        catch (Exception e)
        {
            try
            {
                sDatas = JsonUtility.FromJson<SData>(jsonStrs);
            }
            catch (Exception)
            {
                return null;
            }
        }
        return sDatas;
    }

    void CreateAutoSavePath()
    {
        if (!Directory.Exists(AutoSavePath))
        {
            Directory.CreateDirectory(AutoSavePath);
        }
    }

    public void NewSaveData()
    {
        string directory = AutoSavePath;
        string path = AutoSavePath + "/data.json";
        // Only the files are removed; the auto folder itself stays.
        DeleteFile(AutoSavePath);

        CurrentSaveData = new SData();
        CurrentSaveData.saveDirectory = directory;
        CurrentSaveData.savePath = path;

        // Layer 1 is marked reached before the first Save so the written file holds it. This must
        // follow the assignment above, because ReachLayer forwards to CurrentSaveData.
        ReachLayer(1);
        CurrentSaveData.Save(false);
        CurrentSaveData.ReflashHUD();
    }

    public void LoadSaveData(int index)
    {
        // Each early return below leaves CurrentSaveData as it was.
        if (ListSaveID[index] == 0)
        {
            Debug.Log("没有存储");
            return;
        }
        string path = SaveDirectory + "/" + index.ToString() + "/data.json";
        Debug.Log("LoadSaveData FilePaht :" + path);
        if (!File.Exists(path))
        {
            Debug.Log("没有对应的文件夹");
            return;
        }

        string jsonStr = File.ReadAllText(path);
        try
        {
            CurrentSaveData = JsonUtility.FromJson<SData>(Common.Cryptography.CypherHelper.Decrypt(jsonStr, GetDataEncryptKey()));
            if (CurrentSaveData == null)
            {
                CurrentSaveData = JsonUtility.FromJson<SData>(jsonStr);
            }
        }
        catch (Exception e)
        {
            try
            {
                CurrentSaveData = JsonUtility.FromJson<SData>(jsonStr);
            }
            catch (Exception)
            {
                return;
            }
        }

        // The paths are overwritten after parsing, so any paths stored in the file are ignored.
        CurrentSaveData.saveDirectory = SaveDirectory + "/" + index.ToString();
        CurrentSaveData.savePath = path;
        CurrentSaveData.ReflashHUD();

        // The slot folder is copied over a cleared auto folder. Later auto-saves write there, and
        // the slot itself changes only through SaveGame.
        CopyFileFromDirectory(SaveDirectory + "/" + index.ToString(), AutoSavePath);
    }

    public void LoadAutoData()
    {
        string path = AutoSavePath + "/data.json";
        Debug.Log("LoadAutoData FilePaht :" + path);
        if (!File.Exists(path))
        {
            Debug.Log("没有对应的文件夹");
            return;
        }

        string jsonStr = File.ReadAllText(path);
        try
        {
            CurrentSaveData = JsonUtility.FromJson<SData>(Common.Cryptography.CypherHelper.Decrypt(jsonStr, GetDataEncryptKey()));
            if (CurrentSaveData == null)
            {
                CurrentSaveData = JsonUtility.FromJson<SData>(jsonStr);
            }
        }
        catch (Exception e)
        {
            try
            {
                CurrentSaveData = JsonUtility.FromJson<SData>(jsonStr);
            }
            catch (Exception)
            {
                return;
            }
        }

        CurrentSaveData.saveDirectory = AutoSavePath;
        CurrentSaveData.savePath = path;
        CurrentSaveData.ReflashHUD();
    }

    /// <summary>
    /// Map changes are queued rather than written, and only the latest data per map index is kept
    /// until the next AutoSave; a new game or a load drops them.
    /// </summary>
    public void SaveMapData(int index, SMapData sMapData)
    {
        bool flag = false;
        // A linear scan keeps at most one queued entry per index. A repeat replaces the earlier
        // data in place, keeping its position in the queue.
        for (int i = 0; i < ListWaitSaveData.Count; i++)
        {
            if (ListWaitSaveData[i].index == index)
            {
                flag = true;
                ListWaitSaveData[i] = sMapData;
                break;
            }
        }
        if (!flag)
        {
            sMapData.index = index;
            ListWaitSaveData.Add(sMapData);
        }
    }


    Coroutine CorSave;
    /// <summary>
    /// Saves once every SaveInterval seconds for as long as the coroutine runs. StartNewGame and
    /// LoadGame start it only while CorSave is null.
    /// </summary>
    IEnumerator AutoSaveData()
    {
        while (true)
        {
            yield return new WaitForSeconds(SaveInterval);
            AutoSave();
        }
    }

    public void AutoSave()
    {
        Debug.Log("AutoSaveData");
        // Needs CurrentSaveData to be set. The game data goes to data.json and each queued map to
        // its own file named by map index, so index 3 becomes 3.json.
        CurrentSaveData.Save(true, AutoSavePath + "/data.json");

        for (int i = 0; i < ListWaitSaveData.Count; i++)
        {
            SMapData s = ListWaitSaveData[i];
            string path = AutoSavePath + "/" + s.index + ".json";
            readSrcMap.SaveMapData(path, s);
        }
        // Cleared after the writes, so each queued map is written once per pass.
        ListWaitSaveData.Clear();

    }

    /// <summary>
    /// 清空B文件夹，复制A文件夹到B文件夹
    /// </summary>
    void CopyFileFromDirectory(string DirectoryA, string DirectoryB)
    {
        // A missing source leaves the target untouched.
        if (!Directory.Exists(DirectoryA))
        {
            return;
        }
        if (!Directory.Exists(DirectoryB))
        {
            Directory.CreateDirectory(DirectoryB);
        }

        // The target is emptied first because File.Copy without overwrite throws when the
        // destination file exists. Only top-level files are copied, not subfolders.
        DeleteFile(DirectoryB);

        string[] files = Directory.GetFiles(DirectoryA);
        for (int i = 0; i < files.Length; i++)
        {
            string path = files[i];
            Debug.Log("Path " + path);
            string str = "/" + Path.GetFileName(path);
            str = DirectoryB + str;
            File.Copy(path, str);
        }
    }

    void DeleteFile(string DirectoryPath, bool removeDire = false)
    {
        if (!Directory.Exists(DirectoryPath))
        {
            return;
        }

        // Only top-level files are deleted. With removeDire set, the folder itself is then
        // removed.
        string[] files = Directory.GetFiles((DirectoryPath));
        for (int i = 0; i < files.Length; i++)
        {
            string path = files[i];
            Debug.Log("Path " + path);
            File.Delete(path);
        }

        if (removeDire)
        {
            if (Directory.Exists(DirectoryPath))
            {
                Directory.Delete(DirectoryPath);
            }
        }
    }
    #endregion

    #region  读取配置
    public IData GetDataWithElementName(string ElementName, bool copy = true)
    {
        // The first source that returns data wins. With copy true the caller gets a deep copy it
        // can change without touching the shared config; copy false returns the shared instance.
        for (int i = 0; i < ListRead.Count; i++)
        {
            IData metaData = ListRead[i].GetData(ElementName);
            if (metaData != null)
            {
                if (copy)
                {
                    return metaData.DeepCopy(metaData);
                }
                else
                {
                    return metaData;
                }
            }
        }
        return null;
    }

    //生成角色
    public UUnit GetUUnit(string ElementName)
    {
        // The prefab is always instantiated. New config data is tried first, then the older unit
        // table. If neither knows the name, the unit gets an empty sprite instead of null being
        // returned.
        GameObject unitObject = Instantiate(PrefabUnit);
        UUnit uUnit = unitObject.GetComponent<UUnit>();

        IData data = GetDataWithElementName(ElementName);
        if (data != null)
        {
            uUnit.SetIData(data);
            return uUnit;
        }
        SUnitData unitData = readSrcUnit.GetData(ElementName);
        if (unitData != null)
        {
            uUnit.SetUnit(unitData);
            return uUnit;
        }

        uUnit.SetEmptySprite();
        return uUnit;
    }

    public bool IsBlock(IData data)
    {
        for (int i = 0; i < ListBlockElement.Count; i++)
        {
            if (ListBlockElement[i] == data.elementType)
            {
                return true;
            }
        }
        return false;
    }

    public Sprite GetFirstSpriteWithIData(IData data)
    {
        // New-style paths load through Resources. Otherwise the first old path gets a resource_
        // prefix and goes to readSrcUnit, so old path 12 becomes resource_12.
        if (data.ListNewPath.Count > 0)
        {
            return Resources.Load<Sprite>(data.ListNewPath[0]);
        }

        string id = "resource_" + data.ListOldPath[0];
        return readSrcUnit.GetSprite(id);
    }

    public Sprite GetSprite(string Path, bool old)
    {
        if (old)
        {
            string id = "resource_" + Path;
            return readSrcUnit.GetSprite(id);
        }
        else
        {
            return Resources.Load<Sprite>(Path);
        }
    }

    public bool IsBlock(ElementType elementType)
    {
        for (int i = 0; i < ListBlockElement.Count; i++)
        {
            if (ListBlockElement[i] == elementType)
            {
                return true;
            }
        }
        return false;
    }

    #endregion


    #region 特殊事件
    //获取事件
    public SpecialEventData GetSpecialEventData(int ID)
    {
        // Returns null whenever CurrentSaveData.CanUseEvent rejects the ID, before the event table
        // is asked.
        if (!CanUseEvent(ID))
        {
            return null;
        }
        return readSpecialEvent.GetSpecialEventData(ID);
    }
    #endregion

    #region 数据储存
    /// <summary>
    /// This wrapper and those below read or change CurrentSaveData directly, so they throw
    /// NullReferenceException while it is null.
    /// </summary>
    public void ChangeMoney(int value)
    {
        CurrentSaveData.ChangeMoney(value);
    }
    public bool MoneyEnough(int value)
    {
        return CurrentSaveData.MoneyEnough(value);
    }
    public int GetMoney()
    {
        return CurrentSaveData.GetMoney();
    }
    #endregion

    #region 钥匙
    public bool KeyEnough(OpenDoor keyType, int value)
    {
        return CurrentSaveData.KeyEnough(keyType, value);
    }
    public bool UseKey(OpenDoor keyType)
    {
        return CurrentSaveData.UseKey(keyType);
    }
    public void GetKey(OpenDoor keyType, int value = 1)
    {
        CurrentSaveData.GetKey(keyType, value);
    }

    public int GetKeyCount(OpenDoor keyType)
    {
        return CurrentSaveData.GetKeyCount(keyType);
    }
    #endregion


    #region 道具
    public void GetTools(Tools id, int count)
    {
        CurrentSaveData.GetTools(id, count);
    }
    public int HasTools(Tools id)
    {
        return CurrentSaveData.HasTools(id);
    }
    public void UseTools(Tools id)
    {
        CurrentSaveData.UseTools(id);
    }
    #endregion


    #region 装备
    public void SetSword(string name)
    {
        CurrentSaveData.SetSword(name);
    }
    public void SetShield(string name)
    {
        CurrentSaveData.SetShield(name, true);
    }

    public string GetSwordName()
    {
        // The looked-up data is cast to IGoods, and an unknown name gives an empty string.
        IGoods goods = (IGoods)GetDataWithElementName(CurrentSaveData.sword);
        if (goods != null)
        {
            return goods.GoodsName;
        }
        return string.Empty;
    }
    public string GetShieldName()
    {
        IGoods goods = (IGoods)GetDataWithElementName(CurrentSaveData.shiled);
        if (goods != null)
        {
            return goods.GoodsName;
        }
        return string.Empty;
    }

    #endregion


    #region 属性
    public void SetHeroHp(int value)
    {
        CurrentSaveData.SetHeroHp(value);
    }

    public int GetHeroHp()
    {
        return CurrentSaveData.HeroHp;
    }
    public void ChangeHeroHp(int value)
    {
        CurrentSaveData.ChangeHeroHp(value);
    }

    public void HalfHp()
    {
        CurrentSaveData.HalfHp();
    }

    public void HolyHp()
    {
        CurrentSaveData.HolyHp();
    }

    public void ChangeAttack(int value)
    {
        CurrentSaveData.ChangeAttack(value);
    }
    public void ChangeDefense(int value)
    {
        CurrentSaveData.ChangeDefense(value);
    }

    public int GetAttack()
    {
        return CurrentSaveData.HeroAttack;
    }
    public int GetDefense()
    {
        return CurrentSaveData.HeroDefense;
    }
    public void SetAttack(int value)
    {
        CurrentSaveData.SetAttack(value);
    }
    public void SetDefense(int value)
    {
        CurrentSaveData.SetDefense(value);
    }

    public void MagicLevelUp()
    {
        CurrentSaveData.MagicLevelUp();
    }
    #endregion

    #region 23层墙壁
    //增加23层使用 牢不可破的墙壁
    public void AddFloor23wall()
    {
        CurrentSaveData.AddFloor23wall();
    }

    public bool StShieldState()
    {
        return CurrentSaveData.StShieldState();
    }
    #endregion

    #region 商店
    public int GetShopHp()
    {
        return CurrentSaveData.GetShopHp();
    }
    public void AddShopCount()
    {
        CurrentSaveData.AddShopCount();
    }
    public int GetShopPrice()
    {
        return CurrentSaveData.GetShopPrice();
    }
    #endregion

    #region  短文
    public void NoteSentence(string Sentence)
    {
        CurrentSaveData.NoteSentence(Sentence);
    }
    public List<string> GetSentence()
    {
        return CurrentSaveData.GetSentence();
    }
    #endregion


    public bool floor23wallEnough()
    {
        return CurrentSaveData.floor23wallEnough();
    }

    #region 层数


    public void SetLayer(int Layer)
    {
        CurrentSaveData.SetLayer(Layer);
    }

    public void SetRowCol(int row, int col)
    {
        CurrentSaveData.SetRowCol(row, col);
    }

    public void SetDirection(MoveDirecion move)
    {
        CurrentSaveData.SetDirection(move);
    }

    public int GetLayer()
    {
        return CurrentSaveData.layer;
    }

    public MoveDirecion GetHeroDirection()
    {
        return CurrentSaveData.direction;
    }

    public int GetHeroRow()
    {
        return CurrentSaveData.Row;
    }

    public int GetHeroCol()
    {
        return CurrentSaveData.Col;
    }
    public bool CanUseEvent(int id)
    {
        return CurrentSaveData.CanUseEvent(id);
    }

    public void CompleteEvent(int id)
    {
        CurrentSaveData.CompleteEvent(id);
    }

    public bool IsReachLayer(int index)
    {
        return CurrentSaveData.IsReachLayer(index);
    }

    public void ReachLayer(int index)
    {
        CurrentSaveData.ReachLayer(index);
    }
    #endregion

    #region 人民币代币
    public int GetRMB()
    {
        return RMB;
    }
    public bool IsEnoughRMB(int value)
    {
        return RMB >= value;
    }
    public int ChangeRMB(int value)
    {
        // The balance is clamped at zero, persisted and announced. For example, RMB 5 with value
        // -8 gives -3, which is stored as 0.
        RMB += value;
        if (RMB <= 0)
        {
            RMB = 0;
        }
        PlayerPrefs.SetInt("RMB", RMB);
        NotificationDelegateCenter.DefaultCenter.dispatchEvent(MsgEvent.MsgRMB);
        return RMB;
    }
    public void BuySuccess(int RMBCount)
    {
        // Goes through the singleton, which is this same instance once Awake has run, then posts a
        // message with the amount gained.
        GlobalManager.DefaultCenter.ChangeRMB(RMBCount);
        Hashtable hashtable = new Hashtable();
        hashtable["message"] = "获得" + RMBCount.ToString() + "钱币";
        NotificationDelegateCenter.DefaultCenter.dispatchEvent(MsgEvent.MsgMessage, hashtable);
    }
    #endregion

    public int getSound()
    {
        return Sound;
    }
    public void changeSound(bool change = true)
    {
        if (change)
        {
            // 1 - Sound flips between 1 and 0, and only a real toggle is written to PlayerPrefs.
            Sound = 1 - Sound;
            PlayerPrefs.SetInt("Sound", Sound);
        }
        // Music and sound effects are muted or unmuted together, and listeners learn of the change
        // through MsgSound.
        if (Sound == 0)
        {
            AudioManager.SharedInstance.AllMusicMute(true);
            AudioManager.SharedInstance.AllSoundMute(true);

        }
        else
        {
            AudioManager.SharedInstance.AllMusicMute(false);
            AudioManager.SharedInstance.AllSoundMute(false);
        }
        NotificationDelegateCenter.DefaultCenter.dispatchEvent(MsgEvent.MsgSound);
    }


}
