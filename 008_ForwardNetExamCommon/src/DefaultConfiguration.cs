using System.Configuration;
using ZalteRia;

namespace Forward.NetExam.Common
{
    /// <summary>
    /// Settings of the exam service that the examiner's program does not override.
    /// </summary>
    public static class DefaultConfiguration
    {
        /// <summary>Workstation seats are numbered 1..MaxConnections.</summary>
        public static int MaxConnections => SrvParams.MAX_CONNECTIONS;

        /// <summary>What GetFutureId reports: the appSettings key "Feature", 0 when absent.</summary>
        public static int Feature
        {
            get
            {
                int feature;
                return int.TryParse(ConfigurationManager.AppSettings["Feature"], out feature) ? feature : 0;
            }
        }
    }
}
