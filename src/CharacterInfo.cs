/// <summary>
/// A serializable record of one character: ID, name, speed, grade, price and type. It has an empty
/// constructor and one that sets every field.
/// </summary>
[System.Serializable]
public class CharacterInfo
{
    public int ID;
    public string Name;
    public float Speed;
    public string Grade;
    public float Price;
    public string Type;

    public CharacterInfo()
    {
    }

    public CharacterInfo(int _id, string _name, float _speed, string _grade, float _price, string _type)
    {
        ID = _id;
        Name = _name;
        Speed = _speed;
        Grade = _grade;
        Price = _price;
        Type = _type;
    }
}
