/*
 * Legacy test procedures, which TestProcedureUtil converts to and from ETestTypes.
 */
namespace ZalteRia.Legacy
{
    public enum ETestProcedures
    {
        p_old,
        p_new,
        p_dopog,
        p_themes,
        p_custom,
        p_internal_exam_old,
        p_internal_exam_new
    }
}
