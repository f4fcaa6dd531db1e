/// <summary>
/// Request payload shapes: a generic one with an ID, a code and two content strings, and a
/// serializable key-generation one adding game, goods, count and length fields.
/// </summary>
public struct MessageRequestFormat
{
    public int REQUEST_ID;
    public string REQUEST_CODE;
    public string REQUEST_CONTENT;
    public string REQUEST_CONTENT2;

}

namespace KeyGenHandler
{

    [System.Serializable]
    public struct KeyGenRequsetFormat
    {
        public int REQUEST_ID;

        public string GAME_ID;

        public string GOODS_ID;

        public string REQUEST_CODE;

        public int COUNT;

        public int LENGTH;
    }
}
