/// <summary>
/// What a map cell holds; each IRead table sets the type of its own elements.
/// </summary>
public enum ElementType
{
    None,
    enemy,
    wall,
    npc,
    door,
    goods,
    dialog,
    stairUp,
    stairDown,
    stair,
}

public enum MoveDirecion
{
    Up,
    Down,
    Left,
    Right,
}

/// <summary>
/// The key a door needs; Auto doors open without one. Names match the door table's OpenKey text.
/// </summary>
public enum OpenDoor
{
    None,
    KeyYellow,
    KeyBlue,
    KeyRed,
    Auto,
}

/// <summary>
/// Tool IDs, named as in the goods and enemy tables. none (the default) means no tool; None is
/// the bag's "nothing selected".
/// </summary>
public enum Tools
{
    none,
    None,
    gold,
    snow,
    holy_bottle,
    hoe_senior,
    explosive,
    swing,
    swing_down,
    swing_up,
    yellow_big_key,
    kraft,
    help_book,
}

/// <summary>
/// The stair the hero arrives by when a floor is spawned.
/// </summary>
public enum StairType
{
    UpStair,
    DownStair,
}

public enum LoadSaveMode
{
    None,
    Load,
    SaveCover,
    SaveBlank,
}

/// <summary>
/// Kept contiguous: callers loop from Coin to PurchasePozion6 and index sprites by value, and the
/// first four show as "+count".
/// </summary>
public enum PromotionType
{
    Coin,
    Attack,
    Defense,
    Money,
    YellowKey,
    BlueKey,
    RedKey,
    PurchasePozion6,
}

public enum ShopGoodsType
{
    Attack,
    Defense,
    YellowKey,
    BlueKey,
    RedKey,
}

public enum AdsType
{
    Banner,
    Interstitial,
    RewardedVideo,
}

/// <summary>
/// Weight always starts from the lightest ready adapter (the list is sorted by ascending Weight); Turn
/// moves the start one step per show.
/// </summary>
public enum AdsShowType
{
    Weight,
    Turn,
}
