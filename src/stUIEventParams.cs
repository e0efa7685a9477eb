using System;

/// <summary>
/// Parameters of a UI event; each event fills the fields its listeners read.
/// </summary>
public struct stUIEventParams
{
    public int int_param1;
    public int int_param2;
    public long long_param1;
    public long long_param2;
    public bool bool_param1;
    public string str_gameType;
    public GameType gameType;
    public enCoinChangeType enCoinChangeType;
    public DateTime dateTime_param1;
    public DateTime dateTime_param2;
    public bool isGameScene;
}
