/*
 * Holds a product edition and publishes the most recently constructed instance through the static
 * Selector property, which is null until one is built.
 */
using ZalteRia;

namespace Forward.NetExam.Shared
{
  public class ProductEditionSelector
  {
    private static ProductEditionSelector _instance;

    private readonly ProductEdition _productEdition;

    public ProductEditionSelector(ProductEdition productEdition)
    {
      _productEdition = ProductEdition.Business;
      _instance = this;
    }

    public ProductEdition Edition => _productEdition;

    public static ProductEditionSelector Selector => _instance;
  }
}
