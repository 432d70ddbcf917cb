using ZalteRia.WCF;
using System;
using System.Collections.Generic;

namespace NetExamService
{
    /// <summary>
    /// Представляет промежуточный слой/кэш для раздачи картинок клиентам.
    /// </summary>
    public interface IImageAccessService
    {
        /// <summary>
        /// Callers in NetExamService skip this call when no image ids were gathered, except
        /// GetImagesByHash, which always calls it.
        /// </summary>
        List<ImageContract> GetImages(Guid sectionId, Guid[] images);
    }
}
