/*
 * Holds one shared image access service that any caller can set or read.
 */
namespace NetExamService
{
  public static class ImageAccessServiceManager
  {
    /// <summary>
    /// Null until some caller assigns it.
    /// </summary>
    public static IImageAccessService ImageAccessService { get; set; }
  }
}
