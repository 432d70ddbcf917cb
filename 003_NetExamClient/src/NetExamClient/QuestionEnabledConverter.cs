/*
 * Decides from a question's bound answer list whether its answers still accept input. It returns
 * true when there is no current LessonPage or client info, in ViewErrors mode, when ShowErrors is
 * on, or when the value is not an answer list. Otherwise it returns false as soon as any answer is
 * user-selected.
 */
using Forward.Toolkit.Extensions;
using NetExamClient.NetExamSrvClient;
using NetExamClient.Service;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Data;

namespace NetExamClient
{
    public class QuestionEnabledConverter : IValueConverter
    {
        #region IValueConverter implementation

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (LessonPage.Current == null || SrvClient.ClientInfo == null)
            {
                return true;
            }
            if (LessonPage.Current.LoadQuestionType == LoadQuestionType.ViewErrors || SrvClient.ClientInfo.ShowErrors)
            {
                return true;
            }
            var answers = value as IEnumerable<AnswerContract>;
            if (answers == null)
            {
                return true;
            }
            // For example, three answers with one IsUserSelected give false; with none selected
            // the result is true.
            return !answers.Any(a => a.IsUserSelected);
        }

        /// <summary>
        /// The binding is one-way only; a two-way binding would throw here.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        #endregion

    }
}
