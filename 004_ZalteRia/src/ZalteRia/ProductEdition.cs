/*
 * Lists the product editions; Main is 0, the default value.
 */
namespace ZalteRia
{
    public enum ProductEdition
    {
        Main, Dopog, Excavator, Crane, Tractor, Agricultural, BridgeCrane, Slinger, Drive, Business, Aviatest, DrivingPromo
    }

}
