/// <summary>
/// Kinds of gift: an extra level, a key, or anything else.
/// </summary>
public enum GiftType
{
    ExtraLevel,
    Key,
    Other,
}
