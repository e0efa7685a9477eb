/// <summary>
/// A platform's clipboard, as UniClipboard reaches it: EditorBoard in the editor, AndroidBoard on
/// the device.
/// </summary>
interface IBoard
{
    void SetText(string str);

    string GetText();
}
