/*
 * Internal enum of six redemption kinds numbered zero to five.
 */
namespace KeyGenHandler
{
    internal enum RedemptionType
    {
        B1 = 0,
        B2 = 1,
        B3 = 2,
        B4 = 3,
        B5 = 4,
        B6 = 5,
    }
}
