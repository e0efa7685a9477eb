/// <summary>
/// The puzzle games. The names are the "type" strings of the game config and the keys of saved
/// data, which parse them with Enum.Parse, and the saved numbers follow this order.
/// </summary>
public enum GameType
{
    UNKNOW,
    FLOW,
    TANGRAM,
    ESCAPE,
    PLUMBER,
    UNROLLBALL,
    BLOCKS,
    FILL,
    SUDOKU,
    ONESTROKE,
    NUMBERLINK,
    DOTLINE,
    KAMI,
    BLENDOKU,
}
