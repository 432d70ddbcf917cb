/*
 * Enumerates two test procedure identifiers, numbered zero and one by declaration order.
 */
namespace ZalteRia
{
    public enum ETestProcedures
    {
        p_old,
        p_internal_exam_old,
    }
}
