public delegate void CallBackFunction();

public delegate void CallBackContextFunction(string context);

/// <summary>
/// Called when a fight ends, with the beaten unit and the callback to run after it.
/// </summary>
public delegate void FightCallBack(UUnit unit, CallBackFunction callBackFunction);

public delegate void RewardedVideoCallback(bool success, string type, float amount);

public delegate void ServerValidateCallback(bool success, string message);
