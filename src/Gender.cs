/// <summary>
/// Zero is the default for an unset value.
/// </summary>
public enum Gender
{
	UNKNOW = 0, //未知
	MALE = 1, //男
	FEMALE = 2, //女
}
