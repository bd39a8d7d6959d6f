/*
 * Serializable data records for game elements, filled through Unity serialization or JsonUtility.
 * Each record keeps two sprite path lists, and a non-empty ListNewPath always takes precedence
 * over ListOldPath. IData carries the shared fields, and the IEnemy, IWall, INpc, IDialog, IDoor
 * and IGoods subclasses add their own.
 */
using UnityEngine;
using System;
using System.Collections.Generic;


#region data
[Serializable]
public class MoveAnimation
{
    public MoveDirecion Direcion;
    public List<String> ListOldPath = new List<String>();
    public List<String> ListNewPath = new List<String>();


    /// <summary>
    /// The old flag tells the caller which list came back. It is false for ListNewPath when that
    /// list has entries, and true for ListOldPath otherwise, even if ListOldPath is empty too.
    /// </summary>
    public List<String> GetPath(ref bool old)
    {
        if (ListNewPath.Count > 0)
        {
            old = false;
            return ListNewPath;
        }

        old = true;
        return ListOldPath;
    }

    public void Dump()
    {
        Debug.Log("Direcion:" + Direcion);
    }
}

[Serializable]
public class IHero
{
    public List<MoveAnimation> ListMoveAnimation;

    /// <summary>
    /// Linear search that returns the first animation for the direction, or null when no entry
    /// matches.
    /// </summary>
    public MoveAnimation GetAnimation(MoveDirecion direction)
    {
        for (int i = 0; i < ListMoveAnimation.Count; i++)
        {
            MoveAnimation animation = ListMoveAnimation[i];
            if (animation.Direcion == direction)
                return animation;
        }

        return null;
    }
}


[Serializable]
public class IData
{
    public String DataName;
    public ElementType elementType;

    public float PlayFrame;
    public ElementData elementData;
    public List<String> ListOldPath = new List<String>();
    public List<String> ListNewPath = new List<String>();

    public int DefaultPlayAnimation = 1;

    /// <summary>
    /// Uses only the first path of the chosen list and passes the same old/new flag that GetPath
    /// gives. If both lists are empty, indexing ListOldPath[0] throws.
    /// </summary>
    public Sprite GetSprite()
    {
        if (ListNewPath.Count > 0)
        {
            return GlobalManager.DefaultCenter.GetSprite(ListNewPath[0], false);
        }
        else
        {
            return GlobalManager.DefaultCenter.GetSprite(ListOldPath[0], true);
        }

    }


    /// <summary>
    /// Round-trips src through JSON using its runtime type, so a subclass such as IEnemy keeps its
    /// own fields. Fields that JsonUtility does not serialize are not copied, and the instance this
    /// is called on plays no part.
    /// </summary>
    public IData DeepCopy(IData src)
    {
        if (src == null)
            return null;

        string json = JsonUtility.ToJson(src);
        return JsonUtility.FromJson(json, src.GetType()) as IData;
    }


    /// <summary>
    /// Marks the slot as holding no element by clearing both the element name and its type.
    /// </summary>
    public void SetElementNameEmpty()
    {
        elementData.element = String.Empty;
        elementType = ElementType.None;

    }

    public void Dump()
    {
        Debug.Log("DataName:" + DataName);
        Debug.Log("elementType:" + elementType);
        Debug.Log("DefaultPlayAnimation:" + DefaultPlayAnimation);
        Debug.Log("PlayFrame:" + PlayFrame);
        // Each path is followed by a space, so ["a", "b"] logs as "a b ".
        string Path = String.Empty;
        for (int i = 0; i < ListOldPath.Count; i++)
        {
            Path = Path + ListOldPath[i] + " ";
        }

        Debug.Log("ListOldPath:" + Path);

        Path = String.Empty;
        for (int i = 0; i < ListNewPath.Count; i++)
        {
            Path = Path + ListNewPath[i] + " ";
        }

        Debug.Log("ListNewPath:" + Path);

    }
}

[Serializable]
public class IEnemy : IData
{
    public String ShowName;
    public int hp;
    public int money;
    public int defense;
    public int attack;
    public int boss;
    public int first;
    public Tools toolsDoubleHarm;
    public String thumbnail;
    public String Speaker;
    /// <summary>
    /// Hides IData.Dump rather than overriding it, so through an IData reference only the base
    /// fields are logged. Here base.Dump runs first.
    /// </summary>
    public void Dump()
    {
        base.Dump();
        Debug.Log("ShowName:" + ShowName);
        Debug.Log("hp:" + hp);
        Debug.Log("money:" + money);
        Debug.Log("defense:" + defense);
        Debug.Log("attack:" + attack);
        Debug.Log("boss:" + boss);
        Debug.Log("first:" + first);
        Debug.Log("toolsDoubleHarm:" + toolsDoubleHarm);
        Debug.Log("thumbnail:" + thumbnail);

    }

}

[Serializable]
public class IWall : IData
{
    public int canToolDestory;
    public int SnowDestory;

}

[Serializable]
public class INpc : IData
{
    [SerializeField]
    public String Speaker;

}

[Serializable]
public class IDialog : IData
{

}

[Serializable]
public class IDoor : IData
{
    public OpenDoor openDoor;

    public void Dump()
    {
        base.Dump();
        Debug.Log("openDoor:" + openDoor);
    }

}


[Serializable]
public class IGoods : IData
{
    public String Message;
    public String Dialogue;
    public int Hp;
    public int Attack;
    public int Defense;
    public Tools ToolID;
    public int KeyYellow;
    public int KeyBlue;
    public int KeyRed;
    public int ToolCount;
    public String GoodsName;
    public int InBag;

    public String UseMessage;
    public String CanUseMessage;

    public void Dump()
    {
        base.Dump();
        Debug.Log("Message:" + Message);
        Debug.Log("Dialogue:" + Dialogue);
        Debug.Log("Hp:" + Hp);
        Debug.Log("Attack:" + Attack);
        Debug.Log("Defense:" + Defense);
        Debug.Log("ToolID:" + ToolID);
        Debug.Log("KeyYellow:" + KeyYellow);
        Debug.Log("KeyBlue:" + KeyBlue);
        Debug.Log("KeyRed:" + KeyRed);

    }
}

[Serializable]
public class SToolData
{
    [SerializeField]
    public Tools ID;

    [SerializeField]
    public int Count;
}
#endregion
