/// <summary>
/// A serializable record of one dialog line: ID, text and type.
/// </summary>
[System.Serializable]
public class DialogInfo
{
    public int ID;
    public string Text;
    public string Type;

    public DialogInfo()
    {
    }

    public DialogInfo(int _id, string _text, string _type)
    {
        ID = _id;
        Text = _text;
        Type = _type;
    }
}
