/*
 * Returns whether error marking should be visible, from SrvClient.ClientInfo.ShowErrors, the
 * current LessonPage's LoadQuestionType and an integer converter parameter. The checks run in a
 * fixed order, and the first one that returns decides the result.
 */
using System;
using System.Windows.Data;
using Forward.Toolkit.Extensions;
using NetExamClient.Service;
using NetExamClient.NetExamSrvClient;

namespace NetExamClient
{
    public class ShowErrorsConverter : IValueConverter
    {
        #region IValueConverter implementation

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Without client info, errors are never shown.
            if (SrvClient.ClientInfo == null)
            {
                return false;
            }
            if (SrvClient.ClientInfo.ShowErrors)
            {
                // With ShowErrors on, a selected QuestionContract whose AnswerSent is set returns
                // true at once; otherwise the later checks decide.
                if ((LessonPage.Current?.QuestionsView.SelectedItem as QuestionContract)
                    .Return(x => x.AnswerSent, false)) 
                    return true;
            }

            // The parameter must parse as an integer. A value of 1 hides errors on a live page
            // outside ViewErrors mode, even when ShowErrors is on and the answer is not yet sent.
            if (int.Parse(parameter.ToString()) == 1 && LessonPage.Current != null && LessonPage.Current.LoadQuestionType != LoadQuestionType.ViewErrors)
            {
                return false;
            }

            if (LessonPage.Current != null && LessonPage.Current.LoadQuestionType == LoadQuestionType.ViewErrors)
            {
                return true;
            }
            
            // Reached with no current page, or with a parameter other than 1 outside ViewErrors
            // mode.
            return SrvClient.ClientInfo.ShowErrors;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        #endregion

    }
}
