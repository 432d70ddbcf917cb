/*
 * Compile-time section-name strings, inlined into any code that references them.
 */
namespace ZalteRia
{
    public static class GimsConstants
    {
        public const string ShipTypeSectionName = "Тип судна";
        public const string ShipRegionSectionName = "Район плавания";
    }
}
