/*
 * Test procedure kinds, each with a fixed integer code from 0 to 5.
 */
namespace NetExamClient.NetExamSrvClient
{
    public enum e_test_procedures
    {
        p_old = 0,
        p_new = 1,
        p_dopog = 2,
        p_excavator = 3,
        p_crane = 4,
        p_dopog_cistern = 5
    }
}
