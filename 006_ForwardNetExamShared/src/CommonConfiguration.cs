/*
 * Supplies fixed product settings: the Drive edition, the EmeraldStyle theme, pack URIs for
 * default images inside this assembly, and whether the edition ships official content.
 */
using System.Collections.Generic;
using System.Linq;
using ZalteRia;

namespace Forward.NetExam.Shared
{
  public class CommonConfiguration
  {
    private const string PackagePath = "pack://application:,,,/Forward.NetExam.Shared;component";

    private static readonly HashSet<ProductEdition> s_productsWithoutOfficialContent = new HashSet<ProductEdition>()
    { ProductEdition.Aviatest, ProductEdition.DrivingPromo };

    public static string ThemeStyleName
    {
      get
      {
        return "EmeraldStyle";
      }
    }

    public static ProductEdition ProductEdition => ProductEdition.Drive;

    /// <summary>
    /// Image paths follow Pics/{edition}/{theme}, so the big default picture resolves to
    /// .../component/Pics/Drive/EmeraldStyle/default_pic_big.png.
    /// </summary>
    private static string PicsPath => string.Format("{0}/Pics/{1}/{2}", PackagePath, ProductEdition, ThemeStyleName);

    public static string DefaultImageUri => PicsPath + "/default_pic_big.png";

    public static string DefaultPreviewImageUri => PicsPath + "/default_pic_preview.png";

    public static bool HasOfficialContent => !s_productsWithoutOfficialContent.Contains(ProductEdition);
  }
}
