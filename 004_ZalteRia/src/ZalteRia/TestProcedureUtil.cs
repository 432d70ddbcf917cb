/*
 * Maps current test types to legacy test procedures and back. The forward table is keyed by a
 * (test type, flag) tuple. System.Tuple compares its items by value, so a freshly built tuple with
 * the same items finds its entry. All eight type-and-flag pairs are listed, so an indexer lookup
 * on any defined ETestTypes value with either flag succeeds. The flag only changes the result for
 * t_methods and t_inner_exam; t_themes and t_custom reach the same procedure either way.
 */
using System.Collections.Generic;
using ZalteRia.Legacy;
using Forward.Toolkit;

namespace ZalteRia
{
    /// <summary>
    /// Holds only static lookup tables and no methods. Callers index the dictionaries directly, and
    /// both tables are built once, when the type is first initialized.
    /// </summary>
    public static class TestProcedureUtil
    {
        /// <summary>
        /// Словарь, показывающий для какого типа теста, какой класс теста нужно взять.
        /// Key1 = ETestType
        /// Key2 = Bool Метoдика ИМО - Да - true, нет - false
        /// </summary>
        public static Dictionary<System.Tuple<ETestTypes, bool>, Legacy.ETestProcedures> TestTypeAndMethodicToTestProcedureDictionary = new Dictionary<System.Tuple<ETestTypes, bool>, Legacy.ETestProcedures>
                                                                                                                                    {
                                                                                                                                        {new System.Tuple<ETestTypes, bool>(ETestTypes.t_methods, true), Legacy.ETestProcedures.p_new},
                                                                                                                                        {new System.Tuple<ETestTypes, bool>(ETestTypes.t_methods, false), Legacy.ETestProcedures.p_old},
                                                                                                                                        {new System.Tuple<ETestTypes, bool>(ETestTypes.t_themes, true), Legacy.ETestProcedures.p_themes},
                                                                                                                                        {new System.Tuple<ETestTypes, bool>(ETestTypes.t_themes, false), Legacy.ETestProcedures.p_themes},
                                                                                                                                        {new System.Tuple<ETestTypes, bool>(ETestTypes.t_custom, true), Legacy.ETestProcedures.p_custom},
                                                                                                                                        {new System.Tuple<ETestTypes, bool>(ETestTypes.t_custom, false), Legacy.ETestProcedures.p_custom},
                                                                                                                                        {new System.Tuple<ETestTypes, bool>(ETestTypes.t_inner_exam, true), Legacy.ETestProcedures.p_internal_exam_new},
                                                                                                                                        {new System.Tuple<ETestTypes, bool>(ETestTypes.t_inner_exam, false), Legacy.ETestProcedures.p_internal_exam_old}
                                                                                                                                    };

        /// <summary>
        /// The reverse table covers all seven legacy procedures and collapses each one to its test
        /// type. A round trip only restores the original procedure if the flag is kept next to the
        /// type. For example, p_old goes to t_methods, which maps back to p_old with flag false but
        /// to p_new with flag true. p_dopog goes to t_custom, and t_custom maps forward to p_custom
        /// with either flag, so p_dopog comes back as p_custom.
        /// </summary>
        public static Dictionary<Legacy.ETestProcedures, ETestTypes> TestProcedureToTestTypeDictionary = new Dictionary<Legacy.ETestProcedures, ETestTypes>
                                                                                                    {
                                                                                                        {Legacy.ETestProcedures.p_custom, ETestTypes.t_custom},
                                                                                                        {Legacy.ETestProcedures.p_dopog, ETestTypes.t_custom},
                                                                                                        {Legacy.ETestProcedures.p_internal_exam_new, ETestTypes.t_inner_exam},
                                                                                                        {Legacy.ETestProcedures.p_internal_exam_old, ETestTypes.t_inner_exam},
                                                                                                        {Legacy.ETestProcedures.p_new, ETestTypes.t_methods},
                                                                                                        {Legacy.ETestProcedures.p_old, ETestTypes.t_methods},
                                                                                                        {Legacy.ETestProcedures.p_themes, ETestTypes.t_themes}
                                                                                                    };
    }
}
