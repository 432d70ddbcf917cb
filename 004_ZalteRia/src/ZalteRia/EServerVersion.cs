/*
 * Server variant selector with two values, Default and GIMS.
 */
namespace ZalteRia
{
    public enum EServerVersion
    {
        Default,
        GIMS
    }
}
