/*
 * Enumerations for question loading, result page outcomes, lesson preview mode and message window
 * kind.
 */
namespace NetExamClient
{
    public enum LoadQuestionType
    {
        Ticket, TicketBonus, ViewErrors, Theory, Debug,
    }

    public enum ResultPageType
    {
        TimeOut, AnswerErrors, AnswersCorrect, TheoryCompleted
    }

    public enum LessonQuestionPreviewMode
    {
        Testing, Preview
    }

    public enum MsgWindowType
    {
        Informaton, Question,
    }
}
