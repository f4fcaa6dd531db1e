/// <summary>
/// Values are fixed integers, so they must not be renumbered.
/// </summary>
public enum AccountType
{
	ANONYMOUS = 0,
	REGISTERED = 1, //使用帐号登录
	SINA_WEIBO = 2, //使用新浪微博登录
	QQ = 3, //使用手机QQ登录
	QQ_WEIBO = 4, //使用腾讯微博登录
	ND91 = 5, //使用91账号登录
	WEIXIN = 6, //使用微信账号登录
	TYPE1 = 11,
	TYPE2 = 12,
	TYPE3 = 13,
	TYPE4 = 14,
	TYPE5 = 15,
	TYPE6 = 16,
	TYPE7 = 17,
	TYPE8 = 18,
	TYPE9 = 19,
	TYPE10 = 20,
}
