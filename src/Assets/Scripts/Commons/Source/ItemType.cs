/// <summary>
/// アイテムの種類 (配列の添字として使用)
/// </summary>
public enum ItemType
{
    Head = 0,
    Face = 1,
    Body = 2,
    Glove = 3,
    Accessory = 4,
    Shoes = 5,
    Ball = 6,
    //キャラクターパーツ(Head/Face/Body)の先頭
    Charactor = Head,
}
