using System.Collections.Generic;
using ZalteRia.Legacy;
using Forward.Toolkit;

namespace ZalteRia
{
    /// <summary>
    /// Forward lookup from (test type, IMO method flag) to procedure. Tuple keys compare by value,
    /// so a newly built tuple finds its entry. Themes and custom give the same procedure for either
    /// flag. Methods and inner exam split into new and old procedures. Every type has both flag
    /// entries, so a full lookup always hits. A pair with no entry makes the indexer throw
    /// KeyNotFoundException.
    /// </summary>
    public static class TestProcedureUtil
    {
        /// <summary>
        /// Словарь, показывающий для какого типа теста, какой класс теста нужно взять.
        /// Key1 = ETestType
        /// Key2 = Bool Метoдика ИМО - Да - true, нет - false
        /// </summary>
        public static Dictionary<System.Tuple<ETestTypes, bool>, ETestProcedures> TestTypeAndMethodicToTestProcedureDictionary = new Dictionary<System.Tuple<ETestTypes, bool>, ETestProcedures>
                                                                                                                                    {
                                                                                                                                        {new System.Tuple<ETestTypes, bool>(ETestTypes.t_methods, true), ETestProcedures.p_new},
                                                                                                                                        {new System.Tuple<ETestTypes, bool>(ETestTypes.t_methods, false), ETestProcedures.p_old},
                                                                                                                                        {new System.Tuple<ETestTypes, bool>(ETestTypes.t_themes, true), ETestProcedures.p_themes},
                                                                                                                                        {new System.Tuple<ETestTypes, bool>(ETestTypes.t_themes, false), ETestProcedures.p_themes},
                                                                                                                                        {new System.Tuple<ETestTypes, bool>(ETestTypes.t_custom, true), ETestProcedures.p_custom},
                                                                                                                                        {new System.Tuple<ETestTypes, bool>(ETestTypes.t_custom, false), ETestProcedures.p_custom},
                                                                                                                                        {new System.Tuple<ETestTypes, bool>(ETestTypes.t_inner_exam, true), ETestProcedures.p_internal_exam_new},
                                                                                                                                        {new System.Tuple<ETestTypes, bool>(ETestTypes.t_inner_exam, false), ETestProcedures.p_internal_exam_old}
                                                                                                                                    };

        /// <summary>
        /// Reverse lookup, which is not an exact inverse. p_dopog appears only here and maps to
        /// t_custom. So a round trip through both maps turns p_dopog into p_custom, because the IMO
        /// flag is lost. A new procedure needs an entry here, or the reverse lookup throws.
        /// </summary>
        public static Dictionary<ETestProcedures, ETestTypes> TestProcedureToTestTypeDictionary = new Dictionary<ETestProcedures, ETestTypes>
                                                                                                    {
                                                                                                        {ETestProcedures.p_custom, ETestTypes.t_custom},
                                                                                                        {ETestProcedures.p_dopog, ETestTypes.t_custom},
                                                                                                        {ETestProcedures.p_internal_exam_new, ETestTypes.t_inner_exam},
                                                                                                        {ETestProcedures.p_internal_exam_old, ETestTypes.t_inner_exam},
                                                                                                        {ETestProcedures.p_new, ETestTypes.t_methods},
                                                                                                        {ETestProcedures.p_old, ETestTypes.t_methods},
                                                                                                        {ETestProcedures.p_themes, ETestTypes.t_themes}
                                                                                                    };
    }
}
