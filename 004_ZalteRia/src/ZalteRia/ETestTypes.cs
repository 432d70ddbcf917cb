/*
 * Current test types, which TestProcedureUtil pairs with a flag to pick a procedure.
 */
namespace ZalteRia
{
    public enum ETestTypes
    {
        t_methods,
        t_themes,
        t_custom,
        t_inner_exam
    }
}
