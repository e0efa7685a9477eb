/// <summary>
/// A dialog that DialogLogic may show over Home or a game: NeedShow tells whether it is due, Show
/// opens it and tells whether it did.
/// </summary>
public interface IDiaplayDialog
{
    bool NeedShow();
    bool Show();
}
